/*
 * A Grasshopper component that groups two kinds of linked elements, A and B, using the relation
 * trees AB and BA. Both inputs are converted to DataTrees of ints, and every index is checked
 * against the branch count of the other tree. Only when all checks pass does
 * TopologyTools.FindIndependantGroupInTopology build the groups, returned as one tree for A and
 * one for B. Any failed check posts an error and leaves both outputs unset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;
using ELDEREX;
using Nautilus.Properties;

namespace Nautilus.Topology
{

	public class GroupInTopologyABBAComponent : GH_Component
	{

		public GroupInTopologyABBAComponent()
			: base("Group In Topology", "GroupTopology", "Having the topology relation between type A and type B element, this tool gives all the groups. Each element of type A is modelled with an integer beginning at 0 and ending at (CountA-1), the same for B. Relations are on DataTree.\nThis could be used for FE EF FacesEdges EdgesFace or LinesPoint and PointsLines...", "Nautilus", "Topology")
		{
		}


		protected override void RegisterInputParams(GH_InputParamManager pManager)
		{
			pManager.AddIntegerParameter("Relation between A and B", "AB", "DataTree for a branch of A gives the indexes of B that are in relation, just simple DataTree{i}(j)", GH_ParamAccess.tree);
			pManager.AddIntegerParameter("Relation between B and A", "BA", "DataTree for a branch of B gives the indexes of A that are in relation, just simple DataTree{i}(j)", GH_ParamAccess.tree);

		}

		protected override void RegisterOutputParams(GH_OutputParamManager pManager)
		{
			pManager.AddIntegerParameter("Group of A", "A", "Branch per Group with all index of A", GH_ParamAccess.tree);
			pManager.AddIntegerParameter("Group of B", "B", "Branch per Group with all index of B", GH_ParamAccess.tree);
		}

		protected override void SolveInstance(IGH_DataAccess DA)
		{
			GH_Structure<GH_Integer> TreeAB;

			if (!DA.GetDataTree(0, out TreeAB)) return;

			var AB = GrasshopperTools.GH_Structure_Int_to_DataTree(TreeAB, false);

			GH_Structure<GH_Integer> TreeBA;

			if (!DA.GetDataTree(1, out TreeBA)) return;

			var BA = GrasshopperTools.GH_Structure_Int_to_DataTree(TreeBA, false);

			// These are the flattened values of all branches: values in AB are B indexes and
			// values in BA are A indexes.
			List<int> AllDataAB = AB.AllData();

			List<int> AllDataBA = BA.AllData();

			// All four checks run before Error is tested, so every problem is reported in one
			// solve.
			bool Error = false;

			int MinIndexBA = AllDataBA.Min();

			int MaxIndexBA = AllDataBA.Max();

			int MinIndexAB = AllDataAB.Min();

			int MaxIndexAB = AllDataAB.Max();

			if (MinIndexBA < 0)
			{
				Error = true;
				AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Index of A is less than 0 min Index A =" + MinIndexBA);
			}

			if (MinIndexAB < 0)
			{
				Error = true;
				AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Index of B is less than 0 min Index B =" + MinIndexAB);
			}

			// A values in BA must be less than AB.BranchCount, because branch i of AB stands for A
			// element i. For example, AB with 3 branches and a 3 in BA is rejected.
			if (MaxIndexBA >= AB.BranchCount)
			{
				Error = true;
				AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Index of A is more than the number of branch in AB =" + MaxIndexBA);
			}

			// The mirror rule applies here: B values in AB must be less than BA.BranchCount.
			if (MaxIndexAB >= BA.BranchCount)
			{
				Error = true;
				AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Index of B is more than the number of branch in BA =" + MaxIndexAB);
			}

			if (!Error)
			{
				// Item1 holds the groups of A and Item2 the groups of B.
				var ABAB = TopologyTools.FindIndependantGroupInTopology(AB, BA);

				DA.SetDataTree(0, ABAB.Item1);
				DA.SetDataTree(1, ABAB.Item2);
			}


		}

		protected override System.Drawing.Bitmap Icon
		{
			get
			{
				return Nautilus.Properties.Resources.GroupTopologyABComponent;
			}
		}


		/// <summary>
		/// Each component must have a unique Guid to identify it. 
		/// It is vital this Guid doesn't change otherwise old ghx files 
		/// that use the old ID will partially fail during loading.
		/// </summary>
		public override Guid ComponentGuid
		{
			get { return new Guid("95AF42F9-BDE3-4918-A741-2C3F8F2DCE8F"); }
		}
	}
}
