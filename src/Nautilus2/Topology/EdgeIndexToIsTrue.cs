/*
 * A Grasshopper component that turns a list of mesh edge indexes into one boolean per topology
 * edge of the mesh. Each entry is true where that edge index appears in the list, and the
 * component warns about indexes outside the edge range.
 */
using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using Rhino.Geometry;
using Nautilus.Properties;

namespace Nautilus.Topology
{

	public class EdgeIndexToIsTrueComponent : GH_Component
	{

		public EdgeIndexToIsTrueComponent()
		  : base("Mesh Edge Index To Is True", "EdgeIndexToIsTrueComponent",
				"Transform a list of edge index to an array of booleans, one for each mesh edge",
				"Nautilus", "Topology")
		{
		}

		protected override void RegisterInputParams(GH_InputParamManager pManager)
		{
			pManager.AddMeshParameter("Mesh", "M", "Mesh", GH_ParamAccess.item);
			pManager.AddIntegerParameter("Edges Indexes", "Ie", "List of Edge Indexes", GH_ParamAccess.list);
		}

		protected override void RegisterOutputParams(GH_OutputParamManager pManager)
		{
			pManager.AddBooleanParameter("Boleans", "Be", "True is edge index is in the list", GH_ParamAccess.list);
		}

		protected override void SolveInstance(IGH_DataAccess DA)
		{
			Mesh m = null;

			if (!DA.GetData(0, ref m)) return;

			List<int> indexes = new List<int>();

			if (!DA.GetDataList(1, indexes)) return;

			int countEdge = 0;

			// The array is sized to the topology edge count, so the output length always equals
			// the number of edges and every entry starts false.
			bool[] ar = new bool[m.TopologyEdges.Count];

			foreach (var item in indexes)
			{
                // Duplicates just set the same entry again. Negative values and values at or above
                // the count are both counted in countEdge and skipped; for example, 4 edges with
                // {1, 1, 7, -2} gives [F, T, F, F] and a count of 2.
                if ((item >= 0) && (item < m.TopologyEdges.Count))
                {
                    ar[item] = true;
                }
                else
                {
					countEdge+=1;
                }
            }

            // This is a warning rather than an error, so the boolean list is still output.
            if (countEdge > 0)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "There was " + countEdge + " indexes that are bigger than the edge count in the mesh, number of edges =" + m.TopologyEdges.Count);
            }

			DA.SetDataList(0, ar);
		}

		protected override System.Drawing.Bitmap Icon
		{
			get
			{
				return Nautilus.Properties.Resources.MEshEdgeIndexToTrue;
			}
		}


		/// <summary>
		/// Each component must have a unique Guid to identify it. 
		/// It is vital this Guid doesn't change otherwise old ghx files 
		/// that use the old ID will partially fail during loading.
		/// </summary>
		public override Guid ComponentGuid
		{
			get { return new Guid("DCE6EDE3-6F34-4E83-A7C6-2B06509BA22F"); }
		}
	}
}
