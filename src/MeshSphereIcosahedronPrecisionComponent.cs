/*
 * Grasshopper component that builds a subdivided-icosahedron sphere mesh from a plane, a radius
 * and a tolerance instead of a face count. SolveInstance reads the inputs, corrects the radius,
 * and raises the tolerance to a floor tied to the radius. It then calls the double overload of the
 * external sphere builder.
 */
using System;
using Grasshopper.Kernel;
using Rhino.Geometry;

namespace Nautilus
{
	public class MeshSphereIcosahedronPrecisionComponent : GH_Component
	{

		public MeshSphereIcosahedronPrecisionComponent() : base("Icosahedron Mesh Precision", "IcoMesh", "Make a mesh sphere based on subdivided Icosahedron with a specified precision, no less than the 1e-5/radius", "Nautilus", "Mesh") { }
		public override GH_Exposure Exposure => GH_Exposure.primary;
		protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
		{
			pManager.AddPlaneParameter("Plane", "P", "Plane used for the center of the sphere", GH_ParamAccess.item, Plane.WorldXY);
			pManager.AddNumberParameter("Radius", "R", "Main radius of sphere", GH_ParamAccess.item, 10);
			pManager.AddNumberParameter("Tolerance", "T", "Tolerance or precision accepted fr the spehre", GH_ParamAccess.item, 0.01);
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
			// A zero radius becomes 1 and a negative one its absolute value, so the tolerance
			// check below never divides by zero.
			if (radius == 0) radius = 1;
			if (radius < 0) radius = Math.Abs(radius);
			double Tolerance = 0.01;
			DA.GetData(2, ref Tolerance);
			// The tolerance must be at least radius × 1e-5. With radius 10 and tolerance 0.00005,
			// the ratio is 5e-6, so the tolerance is set to 0.0001 and a remark reports it. A
			// negative tolerance gives a negative ratio and is replaced the same way.
			if (Tolerance == 0 || ((Tolerance / radius) < 0.00001))
			{
				Tolerance = radius * 0.00001;
				AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "Precision/Tolerance is too low, set to :" + Tolerance.ToString());
			}


			// The double argument selects the tolerance-based builder rather than the face-count
			// one.
			var Mesh = ELDEREX.MeshTools.IcosahedronSphere(plane, radius, Tolerance);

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
				return new Guid("8BCDA137-43FD-4B7E-931C-A1920DC485D3");
			}
		}
	}




}
