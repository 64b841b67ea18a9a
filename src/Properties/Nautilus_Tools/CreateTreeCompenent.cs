/*
 * Builds a data tree from a flat list of objects and a parallel list of integers. Each object goes
 * into the branch whose path is its matching integer. Objects that share an index end up in the
 * same branch, in input order.
 */
using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using Rhino.Geometry;
using Grasshopper.Kernel.Types;
using Grasshopper;
using ELDEREX;

namespace Nautilus.Various
{
    /// <summary>
    /// CreateTree logic like here https://discourse.mcneel.com/t/creating-a-data-tree-from-a-list-of-indices/56688
    /// </summary>
    public class CreateTreeComponent : GH_Component
    {
        public CreateTreeComponent() : base("Data In Numbered Branch", "CreateTree", "Create a datatree using a list of objects and a list of branch index, it replicated that https://discourse.mcneel.com/t/creating-a-data-tree-from-a-list-of-indices/56688", "Nautilus", "Topology") { }

        public override GH_Exposure Exposure => GH_Exposure.tertiary;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("Objects", "O", "Objects in list", GH_ParamAccess.list);
            pManager.AddIntegerParameter("Indexes", "I", "Indexes as list", GH_ParamAccess.list);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager) => pManager.AddGenericParameter("Objects", "Ob", "Objects set in branches", GH_ParamAccess.tree);

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            var obs = new List<GH_ObjectWrapper>();
            // If either input is missing, the component returns with no output.
            if (!DA.GetDataList(0, obs)) { return; }
            var indexes = new List<int>();
            if (!DA.GetDataList(1, indexes)) { return; }
            // The two lists must pair one to one. If they differ in length, the component reports
            // both counts and builds nothing.
            if (indexes.Count != obs.Count) { AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Not the same number of element in objects list and indexes list, " + obs.Count.ToString() + " objects and " + indexes.Count.ToString() + " indexes"); return; }
            var res = new Grasshopper.DataTree<object>();
            // For example, objects [a, b, c] with indexes [2, 0, 2] give branch {2} = a, c and
            // branch {0} = b. Only the wrapped Value is stored, not the GH_ObjectWrapper.
            for (int i = 0; i < obs.Count; i++) { res.Add(obs[i].Value, new Grasshopper.Kernel.Data.GH_Path(indexes[i])); }
            DA.SetDataTree(0, res);

        }
        protected override System.Drawing.Bitmap Icon => Properties.Resources.DataInNumberedBranchComponent;
        public override Guid ComponentGuid => new Guid("06276DAF-4858-42D4-A525-DBFF12B9D739"); 
    }
}
