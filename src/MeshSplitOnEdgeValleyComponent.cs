/*
 * Grasshopper component that cuts a valley into a mesh along selected edges and outputs a material
 * index per face. SolveInstance checks the licence level and reads the mesh and one flag per
 * topology edge. When their inputs are unwired, it creates sliders for the two ratios and a toggle
 * for Sharp. It then passes everything to the dual-mesh sharp-valley routine and splits the
 * returned tuple into the two outputs.
 */
using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using Rhino.Geometry;

namespace Nautilus
{
	public class MeshSplitOnEdgeValleyComponent : GH_Component
	{
		/// <summary>
		/// Set on each solve so the slider and toggle helpers can add widgets to this component's
		/// document.
		/// </summary>
		GH_Document GrasshopperDocument;
		IGH_Component Component;

		public MeshSplitOnEdgeValleyComponent() : base("Mesh Valley on Edges", "MeshValley", "Open a valley between selected edges", "Nautilus", "Mesh") { }
		public override GH_Exposure Exposure => GH_Exposure.septenary;
		protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
		{
			pManager.AddMeshParameter("Mesh", "M", "Mesh", GH_ParamAccess.item);
			pManager.AddBooleanParameter("UseEdge", "Be", "For each edge if true, the edge middle will be a Valley", GH_ParamAccess.list);
			pManager.AddNumberParameter("Ratio", "R", "Ratio to shrink the faces[0.02 0.98]", GH_ParamAccess.item, 0.95);
			pManager.AddNumberParameter("Border Ratio", "BR", "Border ratio [0.02 0.98]", GH_ParamAccess.item, 0.9);
			pManager.AddNumberParameter("Depth", "D", "Depth of Valley", GH_ParamAccess.item, -0.5);
			pManager.AddBooleanParameter("Sharp", "S", "Sharp Valley", GH_ParamAccess.item, true);
		}

		protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
		{
			pManager.AddMeshParameter("Mesh", "M", "Mesh", GH_ParamAccess.item);
			pManager.AddIntegerParameter("Materials", "IF", "Index of materials per face", GH_ParamAccess.list);
		}

		protected override void SolveInstance(IGH_DataAccess DA)
		{
			// A licence level below 1 only raises an error message; the solve carries on and still
			// produces output.
			if (ELDEREX.SingletonLicence.Instance.GetLicenceLevel() < 1) AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Licence < 1 => Component will output partial results");
			Mesh mesh = null;
			if (!DA.GetData(0, ref mesh)) return;
			List<bool> UseEdge = new List<bool>();
			if (!DA.GetDataList(1, UseEdge)) return;
			// One flag per topology edge is required. Any other count ends the solve with no
			// output and no message.
			if (mesh.TopologyEdges.Count != UseEdge.Count) return;
			Component = this;
			GrasshopperDocument = OnPingDocument();
			double Ratio = 0.95;
			int counter = 2;
			// Inputs 2 and 3 each get a 0–1 slider starting at their fallback value, but only when
			// nothing is connected to them.
			if (Component.Params.Input[counter].SourceCount == 0)
			{
				InputTools.SliderZeroToOne(ref Component, ref GrasshopperDocument, counter, 11f, Ratio);
			}
			DA.GetData(counter, ref Ratio);

			double BorderRatio = 0.9;
			counter = 3;
			if (Component.Params.Input[counter].SourceCount == 0)
			{
				InputTools.SliderZeroToOne(ref Component, ref GrasshopperDocument, counter, 11f, BorderRatio);
			}
			DA.GetData(counter, ref BorderRatio);

			// The -1 fallback applies only if reading fails, since the registered default is -0.5.
			// No slider is attached to Depth, so negative values reach the routine as given.
			double Depth = -1;
			DA.GetData(4, ref Depth);

			bool sharp = true;
			counter = 5;
			// Input 5 is boolean, so it gets a toggle button instead of a slider.
			if (Component.Params.Input[counter].SourceCount == 0)
			{
				InputTools.ToggleButton(ref Component, ref GrasshopperDocument, counter, 11f, sharp);
			}
			DA.GetData(counter, ref sharp);

			// The border index is fixed at 1 and smoothing is always on; neither is exposed as an
			// input.
			int BorderIndex = 1;
			bool smooth = true;


			// Item1 is the new mesh and Item2 the material index list, which go to outputs 0 and
			// 1.
			Tuple<Mesh, List<int>> valley = ELDEREX.DualMeshTools.DualMeshSplitOnEdgesValleySharpEdges(mesh, UseEdge, Ratio, Depth, BorderRatio, BorderIndex, sharp, smooth);

			DA.SetData(0, valley.Item1);
			DA.SetDataList(1, valley.Item2);

		}


		protected override System.Drawing.Bitmap Icon
		{
			get
			{
				return Properties.Resources.MeshSplitOnEdgeVAlleyLicComponent;
			}
		}

		public override Guid ComponentGuid
		{
			get
			{
				return new Guid("46D56B0E-1B87-4AD8-A221-807221E60823");
			}
		}




	}
}
