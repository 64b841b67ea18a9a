/*
 * Grasshopper component that displaces a mesh in steps through its dual mesh, driven by one weight
 * per vertex. SolveInstance checks the licence level, reads the mesh and weights, and fits the
 * weight list to the vertex count when they differ. It then reads the bump range, step count and
 * roundness, rescales the weights between min and max, and passes all of it to the external
 * stepped dual-mesh builder.
 */
using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using Rhino.Geometry;


namespace Nautilus
{
	public class MeshSteppedBumpComponent : GH_Component
	{

		public MeshSteppedBumpComponent() : base("Mesh Stepped Bump", "StepBump", "Displace/Bump a mesh using the dual mesh and weights on vertices", "Nautilus", "Mesh") { }
		public override GH_Exposure Exposure => GH_Exposure.senary;
		protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
		{
			pManager.AddMeshParameter("Mesh", "M", "Mesh", GH_ParamAccess.item);
			pManager.AddNumberParameter("Values", "Wv", "Values/Weights on each mesh vertex", GH_ParamAccess.list);
			pManager.AddNumberParameter("MinBump", "Min", "Min bump value", GH_ParamAccess.item, 0.0);
			pManager.AddNumberParameter("MaxBump", "Max", "Min bump value", GH_ParamAccess.item, 1.0);
			pManager.AddIntegerParameter("nSteps", "N", "Number of steps [1,20]", GH_ParamAccess.item, 5);
			pManager.AddNumberParameter("RoundNess", "R", "Roundness of hexagon [0, 0.5], will be visible after subdivision", GH_ParamAccess.item, 0.25);


		}

		protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
		{
			pManager.AddMeshParameter("Mesh", "M", "Mesh", GH_ParamAccess.item);
		}

		protected override void SolveInstance(IGH_DataAccess DA)
		{
			// A licence level below 1 only raises an error message; the solve continues and still
			// outputs a mesh.
			if (ELDEREX.SingletonLicence.Instance.GetLicenceLevel() < 1) AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Licence < 1 => Component will output partial results");
			Mesh mesh = null;
			if (!DA.GetData(0, ref mesh)) return;
			List<double> values = new List<double>();
			if (!DA.GetDataList(1, values)) return;
			// Weights are matched to vertices by index, so their count must equal
			// mesh.Vertices.Count.
			if (values.Count != mesh.Vertices.Count)
			{
				AddRuntimeMessage(
					GH_RuntimeMessageLevel.Warning,
					"The number of weights must be the same as the number of vertices Number Weights =" + values.Count.ToString() + " vs Number of Vertices=" + mesh.Vertices.Count.ToString() + " if list of weights is less, 0 will be added");
				// Any mismatch is passed through the fill helper with a fill value of 0. For
				// example, 3 weights on a 5-vertex mesh become 5 values, the last two being 0.
				values = ELDEREX.Tools.FillListRepeat(values, mesh.Vertices.Count, 0);
			}
			double BumpMin = 0;
			DA.GetData(2, ref BumpMin);
			// The fallback here is 0, while the registered default is 1.0. The fallback matters
			// only if reading fails.
			double BumpMax = 0;
			DA.GetData(3, ref BumpMax);
			int nDecals = 5;
			DA.GetData(4, ref nDecals);
			double hexRoundness = 0.2;
			DA.GetData(5, ref hexRoundness);

			// Weights are first rescaled by MathTools.Scale using BumpMin and BumpMax. The builder
			// then receives them with the step count, BumpMin - 0.5 and the roundness, so with Min
			// 0 the value passed is -0.5. The step count and roundness are passed exactly as read.
			Mesh newMesh = ELDEREX.DualMeshTools.GetSteppedDualMesh(mesh, ELDEREX.MathTools.Scale(values, BumpMin, BumpMax), nDecals, BumpMin - 0.5, hexRoundness);
			DA.SetData(0, newMesh);
		}


		protected override System.Drawing.Bitmap Icon
		{
			get
			{
				return Properties.Resources.MeshSteppedBump;
			}
		}

		public override Guid ComponentGuid
		{
			get
			{
				return new Guid("17F1E0F0-A41D-4B86-A0C4-3859057EAA5B");
			}
		}




	}
}
