/*
 * Grasshopper component that builds a sphere mesh from a subdivided icosahedron, centred on a
 * plane, with a radius and an approximate face count. SolveInstance reads the three inputs with
 * fallbacks, corrects the radius, caps the face count and passes them to the external icosahedron
 * sphere builder.
 */
using System;
using Grasshopper.Kernel;
using Rhino.Geometry;

namespace Nautilus
{
	public class MeshSphereIcosahedronComponent : GH_Component
	{

		public MeshSphereIcosahedronComponent() : base("Icosahedron Mesh", "IcoMesh", "Make a mesh sphere based on subdivided Icosahedron", "Nautilus", "Mesh") { }
		public override GH_Exposure Exposure => GH_Exposure.primary;
		protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
		{
			pManager.AddPlaneParameter("Plane", "P", "Plane used for the center of the sphere", GH_ParamAccess.item, Plane.WorldXY);
			pManager.AddNumberParameter("Radius", "R", "Main radius of sphere", GH_ParamAccess.item, 10);
			pManager.AddIntegerParameter("Number of faces", "N", "Approximate number of faces [20, 5 242 880]", GH_ParamAccess.item, 100);
		}

		protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
		{
			pManager.AddMeshParameter("Sphere", "S", "Subdivided Icosahedron Sphere", GH_ParamAccess.item);
		}

		protected override void SolveInstance(IGH_DataAccess DA)
		{
			var plane = Plane.WorldXY;
			DA.GetData(0, ref plane);
			double radius = 10;
			DA.GetData(1, ref radius);
			// A zero radius becomes 1 and a negative one is made positive, so -5 gives 5. The
			// builder never receives a radius at or below zero.
			if (radius == 0) radius = 1;
			if (radius < 0) radius = Math.Abs(radius);
			int NumberofFaces = 100;
			DA.GetData(2, ref NumberofFaces);

			// Counts above 5 242 881 are capped there with a remark. Counts below 20, including
			// zero or negative ones, go to the builder unchanged.
			if (NumberofFaces > 5242881)
			{
				NumberofFaces = 5242881;
				AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "number of faces limited to 5 242 880 faces");
			}

			// The int overload of the builder takes a face count.
			var Mesh = ELDEREX.MeshTools.IcosahedronSphere(plane, radius, NumberofFaces);

			DA.SetData(0, Mesh);
		}
		protected override System.Drawing.Bitmap Icon
		{
			get
			{
				return Properties.Resources.MeshSphereIcosahedronComponent;
			}
		}

		public override Guid ComponentGuid
		{
			get
			{
				return new Guid("36771607-D49F-4B01-BF47-1C2E128225E6");
			}
		}
	}




}
