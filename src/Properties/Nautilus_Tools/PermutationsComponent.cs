/*
 * Lists every ordering of the input list's indices using MathTools.Permute. It outputs them as an
 * index tree and as a tree of the objects reordered by each permutation. The count grows as n!, so
 * the list is limited to 10 items. The object tree can also be capped by a branch limit.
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
    /// Determine all index combinations https://discourse.mcneel.com/t/sorting-any-task/94493/10
    /// </summary>
    public class PermutationsComponent : GH_Component
    {
        public PermutationsComponent() : base("Permutations", "Permutations", "Find all permutation index from a list of objects, same tool as this one https://discourse.mcneel.com/t/permutation-component-generic-indices/94601  done using https://blog.example/finding-all-the-permutations-of-an-array-in-c-sharp \n [1=>1][2=>2][3=>6][4=>24][5=>120][6=>720][7=>5040][8=>40 320][9=>362 880][10=>3 628 800]\nthere is a harcoded limit of 10 for the indexes so a maximum of 3 millions of branches", "Nautilus", "Topology") { }

        public override GH_Exposure Exposure => GH_Exposure.quinary;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("Objects", "O", "Objects in list", GH_ParamAccess.list);
            // Only the object output is capped by this value. The index output always holds every
            // permutation.
            pManager.AddIntegerParameter("MaxBranches", "M", "MAximum number of branches for the objects, 1000 by default", GH_ParamAccess.item, 1000);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddIntegerParameter("PIndex", "PI", "Permutations of all indexes", GH_ParamAccess.tree);
            pManager.AddGenericParameter("PObjects", "PO", "Permutations of all objects", GH_ParamAccess.tree);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            var objects = new List<IGH_Goo>();
            if (!DA.GetDataList(0, objects)) { return; }
            int maxRes = 10;//hard coded value to limit the number of combinations
            int maxBranches = 1000;
            DA.GetData<int>(1, ref maxBranches);
         
            // An empty list, or one with more than 10 items, sets neither output. For 10 items
            // there are 3,628,800 index branches.
            if (objects.Count > 0 && objects.Count <= maxRes)
            {
                var indexes = new int[objects.Count];
                // The indices are 0..n-1, so each permutation can be used directly as positions in
                // objects.
                for (int i = 0; i < objects.Count; i++) { indexes[i] = i; }
                var PIndex = MathTools.Permute(indexes);
                DA.SetDataTree(0, Tools.ListOfListsToDataTree(PIndex));
                var  PObjects = new Grasshopper.DataTree<IGH_Goo>();
                
                // For example, 7 objects give 5040 permutations, and with the default of 1000 only
                // branches {0}..{999} are filled. 4 objects give 24 permutations, all of them
                // below the cap. A cap of 0 or less leaves the object tree empty.
                for (int i = 0; i < Math.Min(PIndex.Count, maxBranches); i++)
                {
                    
                    var path=new Grasshopper.Kernel.Data.GH_Path(i);
                    // Branch i lists the objects in the order given by permutation i, matching
                    // index branch i.
                    foreach (int j in PIndex[i]) { PObjects.Add(objects[j], path); }
                }
                DA.SetDataTree(1, PObjects);
            }
        }
        protected override System.Drawing.Bitmap Icon => Properties.Resources.PermutationsComponent;

        public override Guid ComponentGuid => new Guid("5FD7AF16-226D-46D3-9189-CFD06C03C9E0");
    }
}
