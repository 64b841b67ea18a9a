/*
 * Turns each curve of a data tree into a polyline within a tolerance, cuts that polyline into
 * pieces of a given length and outputs the pieces as NURBS curves under the same branch path.
 * Branches are processed in parallel. Each worker builds a local list for its branch and appends
 * it to the shared output structure inside a lock, so the output keeps the input tree's paths.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using ELDEREX;
using Rhino.Geometry;
using static ELDEREX.CurveTools;
using Grasshopper;
using static ELDEREX.GrasshopperTools;
using static ELDEREX.Clipper2Rhino;
using System.Threading.Tasks;

namespace Nautilus
{
    public class ShattterPolylineDistanceComponent1 : GH_Component
    {
        public ShattterPolylineDistanceComponent1()
          : base("Shatter Length", "ShatterAngle",
              "Shatter a polyline based on the length it is fastest that using divide by angle then shatter",
              "Nautilus", "Curve")
        {
        }
        public override GH_Exposure Exposure => GH_Exposure.secondary;

        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddCurveParameter("Curve", "C", "Curves that will be transformed in Polyline", GH_ParamAccess.tree);
            pManager.AddNumberParameter("Length", "L", "Length of each segment L >= tolerance)", GH_ParamAccess.item, 1);
            pManager.AddNumberParameter("Tolerance", "Tol", "Tolerance to transform the curve in polyline >1e-8", GH_ParamAccess.item, 0.01);
        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddCurveParameter("Polylines", "Pls", "Polylines", GH_ParamAccess.tree);
        }

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        /// <param name="DA">The DA object can be used to retrieve data from input parameters and
        /// to store data in output parameters.</param>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            if (!DA.GetDataTree(0, out GH_Structure<GH_Curve> polylinesGH)) return;
            double lengthStep = 1;
            DA.GetData(1, ref lengthStep);
            double tolerance = 0.01;
            DA.GetData(2, ref tolerance);
            // Tolerance is floored at 1e-8 and the length at the tolerance, so the length is never
            // smaller than the conversion accuracy. For example, Tol 0 and L 0.005 become 1e-8 and
            // 0.005, while Tol 0.01 and L 0.005 give a length of 0.01.
            tolerance = Math.Max(1e-8, tolerance);
            lengthStep = Math.Max(tolerance, lengthStep);

            // Converting to a DataTree gives index access to Paths and Branches, which the
            // parallel loop relies on.
            DataTree<Curve> dt_curves = GrasshopperTools.GH_Structure_Curve_to_DataTree(polylinesGH);

            var gh_curvesShattered = new GH_Structure<GH_Curve>();
            var options = new ParallelOptions() { MaxDegreeOfParallelism = Environment.ProcessorCount - 1 };

            Parallel.ForEach(Enumerable.Range(0, dt_curves.BranchCount), index =>
            {
                GH_Path path = dt_curves.Paths[index];
                List<GH_Curve> localList = new List<GH_Curve>();
                foreach (var curve in dt_curves.Branches[index])
                {
                    if (curve == null) continue;

                    // Curves that fail the polyline conversion add nothing to the output, the same
                    // as null items.
                    if (Clipper2Rhino.ConvertCurveToPolyline(curve, tolerance, out Polyline pl))
                    {
                        // The cumulative vertex lengths are computed once per polyline and passed
                        // to the sampler together with the step and a 1e-10 threshold.
                        var curves = SinglePassStepSampler.GetPolylines(pl, CurveTools.PolylineCummulativeLength(pl), lengthStep, 1e-10);

                        foreach (Polyline p in curves)
                        {
                            localList.Add(new GH_Curve(p.ToNurbsCurve()));
                        }
                    }
                }

                // Append changes the shared structure from several threads, so it is serialized
                // here. One branch's pieces are appended in a single block and keep their order.
                lock (gh_curvesShattered)
                {
                    foreach (var item in localList)
                        gh_curvesShattered.Append(item, path);
                }
            });

            DA.SetDataTree(0, gh_curvesShattered);
        }

        /// <summary>
        /// Provides an Icon for the component.
        /// </summary>
        protected override System.Drawing.Bitmap Icon => Properties.Resources.shatterByLength;

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid => new Guid("AF9422FC-2C0B-48C6-86B3-CA65018F91D5");
    }
}
