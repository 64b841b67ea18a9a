/*
 * Turns planar curves into regions and fills each region with Poisson disk points.
 * PrintTools.SortCurves3D_2 groups the curves by plane and region, returning the curves, polylines
 * and planes per region. Within each curve list, the first curve is used as the outer border and
 * any others as holes. Each region gets its own PoissonDiskSampler, run either serially or with
 * Parallel.For. The points go into a tree with one branch per region, beside the grouped curves,
 * polylines and planes.
 */
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using ELDEREX;
using ELDEREX.Cloud;
using Nautilus.Properties;
using Rhino;
using Rhino.Geometry;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;

namespace Nautilus.Populate
{
    public class PoissonDiskComponent : GH_Component
    {
        public PoissonDiskComponent() : base("Points in 2D Region",
            "Point2DRegion",
            "Group curves by border and holes, then put points inside using a radius as population criteria, uses Bridson's Poisson Disk Sampling (limited to 10 000 points)",
            "Nautilus", "Populate")
        {
        }

        public override GH_Exposure Exposure
        {
            get
            {
                return GH_Exposure.primary;
            }
        }
        #region Inputs and Outputs
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddCurveParameter("Curves", "C", "Planar curves", GH_ParamAccess.list);
            // The tolerance is passed both to the curve grouping and to each sampler.
            pManager.AddNumberParameter("Tolerance", "T", "Position Tolerance and used to transform curve to polyline", GH_ParamAccess.item, 0.05);
            pManager.AddAngleParameter("AngleTolerance", "A", "Angle Tolerance for the plane", GH_ParamAccess.item, 0.01);
            pManager.AddNumberParameter("Radius", "R", "Radius for point sampling, all points will be at more than radius from each other", GH_ParamAccess.item, 1);
            pManager.AddBooleanParameter("OnBorder", "B", "If true points can be near border", GH_ParamAccess.item, false);
            pManager.AddNumberParameter("Clipper", "Clipper", "Clipper tolerance Inverse of scale", GH_ParamAccess.item, 0.01);
            pManager.AddIntegerParameter("nMax", "nM", "MAximum number of points, 10 000 by default [1, 1 000 000] ", GH_ParamAccess.item, 10000);
            pManager.AddIntegerParameter("nTries", "nT", "MAximum number of tryes [1, 100]", GH_ParamAccess.item, 30);
            pManager.AddBooleanParameter("Parallel", "Parallel", "If true parallel calculation", GH_ParamAccess.item, false);

        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddCurveParameter("Curves", "C", "Curves grouped by plane and region, curve will be oriented like in Clipper1, Counter Clockwize for the border, Clockwize for holes (hidden) ", GH_ParamAccess.tree);
            pManager.HideParameter(0);
            pManager.AddCurveParameter("Polylines", "P", "Polyline grouped by plane and region, curve will be oriented like in Clipper1, Counter Clockwize for the border, Clockwize for holes (hidden) ", GH_ParamAccess.tree);
            pManager.HideParameter(1);
            pManager.AddPlaneParameter("Planes", "Plane", "Planes for each region (hidden)", GH_ParamAccess.tree);
            pManager.HideParameter(2);
            pManager.AddPointParameter("Points", "Points", "Points", GH_ParamAccess.tree);
        }

        #endregion

        #region Algorithm
        protected override void SolveInstance(IGH_DataAccess DA)
        {

            #region iNPUTS
            List<Curve> curves = new List<Curve>();
            if (!DA.GetDataList(0, curves)) return;

            double tol = 0.05;
            DA.GetData(1, ref tol);
            double ang = 0.01;
            DA.GetData(2, ref ang);

            // An angle input set to degrees is converted here, so the grouping always receives
            // radians; for example, 0.573 degrees becomes about 0.01.
            if (Params.Input[2] is Grasshopper.Kernel.Parameters.Param_Number param2)
            {
                if (param2.UseDegrees)
                    ang = RhinoMath.ToRadians(ang);
            }

            double r = 5;
            DA.GetData(3, ref r);
            bool onBorder = false;
            DA.GetData(4, ref onBorder);
            double clipperRes = 0.01;
            DA.GetData(5, ref clipperRes);
            int nMAx = 10000;
            DA.GetData(6, ref nMAx);
            // Clamps nMax to [1, 1 000 000]; 0 becomes 1 and 2 000 000 becomes 1 000 000.
            nMAx = Math.Max(1, Math.Min(1000000, nMAx));
            int nTries = 30;
            DA.GetData(7, ref nTries);
            // Clamps nTries to [1, 100]; for example, 250 becomes 100.
            nTries = Math.Max(1, Math.Min(100, nTries));
            bool parallel = false;
            DA.GetData(8, ref parallel);
            #endregion
            #region Algotithm

            // Item1 holds one curve list per region and is what the sampling below reads; Item2
            // and Item3 are only passed to the outputs.
            var curvesSorted = PrintTools.SortCurves3D_2(curves, tol, ang);

            DataTree<Point3d> pointsDataTree = new DataTree<Point3d>();
            if (parallel)
            {
                // An array indexed by region lets each parallel iteration write its own slot
                // without locking, and keeps the branch order equal to the region order whatever
                // order the threads finish in.
                var pointsParallel = new List<Point3d>[curvesSorted.Item1.Count];
                Parallel.For(0, curvesSorted.Item1.Count, j =>
                {
                    var row = curvesSorted.Item1[j];
                    // For an empty region no sampler runs and its slot is never assigned.
                    if (row.Count > 0)
                    {
                        List<Curve> holes = new List<Curve>();
                        if (row.Count > 1)
                        {
                            for (int k = 1; k < row.Count; k++)
                            {
                                holes.Add(row[k]);
                            }
                        }
                        // Each iteration builds its own sampler, so no sampler state is shared
                        // between threads.
                        PoissonDiskSampler sampler = new PoissonDiskSampler(row[0], holes, r, tol, onBorder, clipperRes);
                        var pts = sampler.Generate(nMAx, nTries);
                        pointsParallel[j] = pts;
                    }
                });
                // Branches are added after the parallel loop, in index order, so branch i holds
                // region i.
                for (int i = 0; i < pointsParallel.Length; i++)
                {
                    pointsDataTree.AddRange(pointsParallel[i], new GH_Path(i));
                }
            }
            else
            {
                // The serial branch counter advances only for non-empty regions. So if region 1 is
                // empty, region 2's points land on branch {1}, whereas the parallel path uses the
                // region index itself.
                int count = 0;
                foreach (var curveList in curvesSorted.Item1)
                {
                    if (curveList.Count > 0)
                    {
                        List<Curve> holes = new List<Curve>();
                        if (curveList.Count > 1)
                        {
                            for (int i = 1; i < curveList.Count; i++)
                            {
                                holes.Add(curveList[i]);
                            }
                        }
                        // The same sampler inputs as in the parallel path, so both modes differ
                        // only in how the branches are numbered.
                        PoissonDiskSampler sampler = new PoissonDiskSampler(curveList[0], holes, r, tol, onBorder, clipperRes);
                        var pts = sampler.Generate(nMAx, nTries);
                        pointsDataTree.AddRange(pts, new GH_Path(count));
                        count++;
                    }
                }
            }


            #endregion
            //Output
            DA.SetDataTree(0, Tools.ListOfListsToDataTree(curvesSorted.Item1)); 
            // The polylines share the nesting of the grouped curves, one list per region.
            DA.SetDataTree(1, Tools.ListOfListsToDataTree(curvesSorted.Item2)); 
            // The planes come as a flat list, one per region, and are turned into a tree for the
            // output.
            DA.SetDataTree(2, Tools.ListToDataTree(curvesSorted.Item3)); 
            DA.SetDataTree(3, pointsDataTree); 
        }
        #endregion

        #region Icon and Guid
        /// <summary>
        /// Provides an Icon for every component that will be visible in the User Interface.
        /// Icons need to be 24x24 pixels.
        /// </summary>
        protected override Bitmap Icon
        {
            get
            {
                // No icon is supplied, so Grasshopper shows its default.
                return null;
            }
        }

        /// <summary>
        /// Each component must have a unique Guid to identify it. 
        /// It is vital this Guid doesn't change otherwise old ghx files 
        /// that use the old ID will partially fail during loading.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("6866C2AF-5C93-4E35-AF4E-6ABC2E63E695"); }
        }
        #endregion
    }
}
