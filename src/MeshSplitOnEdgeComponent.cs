/*
 * Grasshopper component, hidden from the toolbar, that opens splits in a mesh at selected edges
 * using a dual-mesh routine. SolveInstance checks that one flag is given per topology edge. It
 * then attaches a 0–1 slider to the Ratio input if nothing feeds it, reads the ratio and builds
 * the new mesh.
 */
using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using Rhino.Geometry;

namespace Nautilus
{
	public class MeshSplitOnEdgeComponent : GH_Component
	{
		/// <summary>
		/// Both fields are set on each solve from this instance and its document, so the slider
		/// helper can add a slider to the canvas by reference.
		/// </summary>
		GH_Document GrasshopperDocument;
		IGH_Component Component;

		public MeshSplitOnEdgeComponent() : base("Mesh Split on Edges", "MeshValley", "Open a valley between selected edges", "Nautilus", "Mesh") { }
		public override GH_Exposure Exposure => GH_Exposure.hidden;
		protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
		{
			pManager.AddMeshParameter("Mesh", "M", "Mesh", GH_ParamAccess.item);
			pManager.AddBooleanParameter("UseEdge", "BE", "For each edge if true, the edge middle will be a Valley", GH_ParamAccess.list);
			pManager.AddNumberParameter("Ratio", "R", "Ratio to shrink the faces", GH_ParamAccess.item, 0.5);

		}

		protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
		{
			pManager.AddMeshParameter("Mesh", "M", "Mesh", GH_ParamAccess.item);

		}

		protected override void SolveInstance(IGH_DataAccess DA)
		{
			Mesh mesh = null;
			if (!DA.GetData(0, ref mesh)) return;
			List<bool> UseEdge = new List<bool>();
			if (!DA.GetDataList(1, UseEdge)) return;
			// The flag list must match TopologyEdges one to one. On a mismatch, the solve ends
			// with no message and no output.
			if (mesh.TopologyEdges.Count != UseEdge.Count) return;
			Component = this;
			GrasshopperDocument = OnPingDocument();
			double Ratio = 0.5;
			int counter = 2;
			// Input 2 is Ratio. A slider is created only while it has no sources, so once the
			// slider is wired in, later solves skip this.
			if (Component.Params.Input[counter].SourceCount == 0)
			{
				InputTools.SliderZeroToOne(ref Component, ref GrasshopperDocument, counter, 11f, Ratio);
			}
			DA.GetData(counter, ref Ratio);

			bool smooth = true;

			// Depth is passed as 0 and smoothing is always on. Neither can be set from the inputs.
			Mesh newMesh = ELDEREX.DualMeshTools.DualMeshSplitOnEdges(mesh, UseEdge, Ratio, 0, smooth);

			DA.SetData(0, newMesh);
		}


		protected override System.Drawing.Bitmap Icon
		{
			get
			{
				return Properties.Resources.MeshSplitOnEdgeVAlleyComponent;
			}
		}

		public override Guid ComponentGuid
		{
			get
			{
				return new Guid("D6EECB40-AE59-4A7C-BBAA-F883505321CE");
			}
		}




	}
}
