/*
 * Cuts paired slits into a set of planar closed curves so that the resulting flat pieces can slot
 * into each other. SolveInstance drops null, invalid or non-planar curves but remembers the
 * original position of each one it keeps. It pads the thickness list by repetition and then
 * realigns it to the kept curves. It then calls MakeSlits.MakeSlitsOnCurve1 once per selected
 * index, passing the whole filtered set each time. Each result goes into its own branch keyed by
 * that index, alongside that curve's thickness.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using ELDEREX;
using Rhino.Geometry;

namespace Nautilus.Make
{
    public class RegionSlitsLDComponent : GH_Component
    {
        /// <summary>
        /// Initializes a new instance of the RegionSlitsComponent class.
        /// </summary>
        public RegionSlitsLDComponent()
          : base("Region Slits Ext", "RegionSlitsExt",
              "This tool outputs paired slits into planar regions so that they can be inserted into each other. This algorithm takes into account the angle of intersection and it outputs cuts that  could be done with a 2D cutting tool",
              "Nautilus", "Make")
        {
        }

        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddCurveParameter("Curves", "C", "Curves that are closed and planar", GH_ParamAccess.list);
            // Thicknesses is optional at registration, but SolveInstance returns without output
            // when it is empty.
            int thicknessIndex = pManager.AddNumberParameter("Thicknesses", "Th", "Thickness for each curve, or repeat of the values", GH_ParamAccess.list);
            pManager[thicknessIndex].Optional = true;
            // Any negative value, including the default -1, means every curve; a non-negative
            // value selects a single curve.
            pManager.AddIntegerParameter("Index", "I", "Index to explore, if no index, all indexes will be done", GH_ParamAccess.item, -1);
            pManager.AddNumberParameter("Tolerance", "T", "Tolerance", GH_ParamAccess.item, 0.01);
        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddCurveParameter("Curves", "C", "Curves with slits in a DataTree", GH_ParamAccess.tree);
            pManager.AddNumberParameter("Thicknesses", "Th", "Thickness for each curve in a DataTree", GH_ParamAccess.tree);
        }

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            var curves = new List<Curve>();
            if (!DA.GetDataList(0, curves)) return;

            var planarCurves = new List<Curve>();
            // Records each accepted curve's position in the original input, so thicknesses can
            // later be picked by that original position.
            var keptIndexes = new List<int>();
            for (int i = 0; i < curves.Count; i++)
            {
                if (curves[i] != null && curves[i].IsValid && curves[i].IsPlanar())
                {
                    planarCurves.Add(curves[i]);
                    keptIndexes.Add(i);
                }
                else
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Curve n°" + i + " has a problem, null, not valid or planar");
                }
            }

            var thicknesses = new List<double>();
            DA.GetDataList(1, thicknesses);

            if (thicknesses.Count == 0) return;                //No tickness no computation
            // Padding repeats the list from its start: thicknesses [2, 3] with five curves grow to
            // [2, 3, 2, 3, 2], one entry per original curve.
            if (thicknesses.Count < curves.Count)        //If not enough, pad the thicknesses list
            {
                var i = 0;
                do
                {
                    thicknesses.Add(thicknesses[i]);
                    i++;
                }
                while (thicknesses.Count < curves.Count && i < 10000);
            }

            // Remaps thicknesses onto the filtered curves: with curves 0, 2 and 4 kept, [2, 3, 2,
            // 3, 2] becomes [2, 2, 2], aligned index for index with planarCurves.
            thicknesses = keptIndexes.ConvertAll(k => thicknesses[k]);

            int id = -1;
            DA.GetData(2, ref id);

            var indexes = new List<int>();
            if (id < 0)
            {
                for (int i = 0; i < planarCurves.Count; i++)
                    indexes.Add(i);
            }
            else
            {
                // The index wraps around the filtered count, so 7 with three planar curves selects
                // curve 1; indexes refer to planarCurves, not to the original input.
                indexes.Add(id % planarCurves.Count);
            }

            double tolerance = 0.01;
            DA.GetData(3, ref tolerance);

            var outputCurves = new DataTree<Curve>();
            var outputThickness = new DataTree<double>();

            foreach (var idx in indexes)
            {
                // Each call receives the complete curve and thickness lists plus one index, so the
                // slits for that curve are found against all the others; branch path {idx} pairs
                // it with the thickness branch below.
                outputCurves.AddRange(MakeSlits.MakeSlitsOnCurve1(planarCurves, thicknesses, idx, tolerance), new GH_Path(idx));
                outputThickness.Add(thicknesses[idx], new GH_Path(idx));
            }

            DA.SetDataTree(0, outputCurves);
            DA.SetDataTree(1, outputThickness);
        }

        /// <summary>
        /// Provides an Icon for the component.
        /// </summary>
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Nautilus.Properties.Resources.NewComponent;
            }
        }

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("698CD5E8-4C0E-4A28-8CAF-D9CEFB98CBC3"); }
        }
    }
}
