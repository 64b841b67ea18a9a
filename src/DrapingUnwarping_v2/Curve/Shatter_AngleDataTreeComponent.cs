using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;

using System.Threading;

using System.Threading.Tasks;
using GH_IO.Serialization;
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using LD;
using ELDEREX;

using ELDEREX.Properties;
using Rhino;
using Rhino.Display;
using Rhino.DocObjects;
using Rhino.Geometry;
using Rhino.Geometry.Intersect;
using Rhino.Render;

using Rhino.Runtime;
using static ELDEREX.CurveTools;
using static ELDEREX.DataTreeTools;
using static ELDEREX.FrameTools;

namespace Nautilus
{
    public class CurveShatterByAngleDataTreeComponent1 : GH_Component
    {
        // Component constructor
        public CurveShatterByAngleDataTreeComponent1() : base("Shatter Angle", "ShatterAngle", "Shatter a polyline based on the angle of turn, it is fastest that using divide by angle then shatter", "Nautilus", "Curve")
        {
        }

        // Exposure property
        public override GH_Exposure Exposure => GH_Exposure.secondary;

        protected override System.Drawing.Bitmap Icon => Nautilus.Properties.Resources.Shatter_Angle;


        public override Guid ComponentGuid => new Guid("259E29EC-163C-4FAF-AC9F-BC35C3C9D7AC");

        // Register input parameters
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // Input parameter of tree of polyline
            pManager.AddCurveParameter("Curve", "C", "Curves that will be transformed in Polyline", GH_ParamAccess.tree);
            pManager.AddNumberParameter("AngleDeg", "Adeg", "Angle representing the number of turn; 360 deg for one turn [0.1 inf[", GH_ParamAccess.item, 360);
            pManager.AddNumberParameter("Tolerance", "Tol", "Tolerance to transform the curve in polyline", GH_ParamAccess.item, 0.01);
        }

        // Register output parameters
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            // Output curves
            pManager.AddCurveParameter("Polylines", "Pls", "Polylines", GH_ParamAccess.tree);
        }

        // Solve instance method
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // Get the Element structure from the input
            if (!DA.GetDataTree(0, out GH_Structure<GH_Curve> ghcurves))
                return;
            double _Angle = 360;
            // Get the AngleDeg parameter
            DA.GetData(1, ref _Angle);
            // Ensure AngleDeg is at least 0.1
            _Angle = Math.Max(0.1, _Angle);
            // Convert AngleDeg from degrees to radians
            double angleRadians = _Angle * Math.PI / 180;

            double tolerance = 0.01;
            // Get the Tolerance parameter
            DA.GetData(2, ref tolerance);

            // Convert the GH_Structure to DataTree<Curve>
            DataTree<Curve> dt_curves = ghcurves.GH_Structure_Curve_to_DataTree();
            // Create a new GH_Structure of curves to store the shattered polylines
            GH_Structure<GH_Curve> gh_curvesShattered = new GH_Structure<GH_Curve>();

            // Loop through all the branches of the curves
            ParallelOptions po = new ParallelOptions();
            // One core is left free for the host application.
            po.MaxDegreeOfParallelism = Environment.ProcessorCount - 1;
            // Branches run concurrently, so the order in which output branches are created is not
            // fixed; paths are kept, so matching by path still works.
            Parallel.ForEach(Enumerable.Range(0, dt_curves.BranchCount), index =>
            {
                // Initialize a list to store the results for the current branch
                List<GH_Curve> localList = new List<GH_Curve>();
                // Get the path of the current branch
                GH_Path iPath = dt_curves.Paths[index];
                // Loop through the curves of the current branch, in order
                foreach (var curve in dt_curves.Branches[index])
                {
                    // If the curve is null, skip it
                    if (curve == null) continue;
                    // Convert the curve to a polyline
                    if (Clipper2Rhino.ConvertCurveToPolyline(curve, tolerance, out Polyline p))
                    {
                        // Shatter the polyline into a list of polylines based on the angle
                        var result = SinglePassStepSampler.GetPolylines(p, p.PolylineCummulativeAngleRadians(), angleRadians);
                        // Loop through all the resulting polylines
                        foreach (Polyline line in result)
                        {
                            // Convert the polyline back to a curve and add it to the local list
                            localList.Add(new GH_Curve(line.ToNurbsCurve()));
                        }
                    }
                }
                // Lock the shattered curves structure for thread safety
                lock (gh_curvesShattered)
                {
                    // Add the results from the local list to the shattered curves structure
                    foreach (var item in localList)
                    {
                        gh_curvesShattered.Append(item, iPath);
                    }
                }
            });
            // Set the output data tree to the shattered curves
            DA.SetDataTree(0, gh_curvesShattered);
        }
    }
}
