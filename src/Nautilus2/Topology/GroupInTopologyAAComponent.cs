/*
 * A Grasshopper component that splits elements of one kind into independent groups using their
 * A-to-A relation tree. GrasshopperTools.GH_Structure_Int_to_DataTree converts the input structure
 * to a DataTree of ints. That tree is passed to TopologyTools.FindIndependantGroupInTopology, and
 * the tree it returns goes straight to the output.
 */
using System;
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;
using ELDEREX;
using Nautilus.Properties;

namespace Nautilus.Topology
{
	public class GroupInTopologyAAComponent : GH_Component
	{

		public GroupInTopologyAAComponent()
			: base("Group In Topology", "GroupTopology", "Having the topology relation between type A and type A element, this tool gives all the groups. Each element of type A is modelled with an integer beginning at 0 and ending at (CountA-1), the same for B. Relations are on DataTree.\nThis could be used for Faces Faces (FF), Points (PP) ...", "Nautilus", "Topology")
		{
		}


		protected override void RegisterInputParams(GH_InputParamManager pManager)
		{
			pManager.AddIntegerParameter("Relation between A and A", "AA", "DataTree for a branch of A gives the indexes of A that are in relation,just simple DataTree{i}(j)", GH_ParamAccess.tree);
		}

		protected override void RegisterOutputParams(GH_OutputParamManager pManager)
		{
			pManager.AddIntegerParameter("Group of A", "A", "Branch per Group with all indexes of A", GH_ParamAccess.tree);
		}

		protected override void SolveInstance(IGH_DataAccess DA)
		{
			GH_Structure<GH_Integer> TreeAA;

			// The whole tree is read at once, so a single solve sees every relation. If nothing is
			// wired in, there is no output.
			if (!DA.GetDataTree(0, out TreeAA)) return;

			var AA = GrasshopperTools.GH_Structure_Int_to_DataTree(TreeAA, false);

			// Unlike the two-type grouping component, this one checks no index range before the
			// call, so the values in AA are passed as they are.
			var AAA = TopologyTools.FindIndependantGroupInTopology(AA);

			DA.SetDataTree(0, AAA);
		}

		protected override System.Drawing.Bitmap Icon
		{
			get
			{
				return Nautilus.Properties.Resources.GroupTopologyAAComponent;
			}
		}


		/// <summary>
		/// Each component must have a unique Guid to identify it. 
		/// It is vital this Guid doesn't change otherwise old ghx files 
		/// that use the old ID will partially fail during loading.
		/// </summary>
		public override Guid ComponentGuid
		{
			get { return new Guid("32B03838-14C5-410A-BE27-C38FB1585A8B"); }
		}
	}
}
