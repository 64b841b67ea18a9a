/*
 * Collects line segments from a list of curves and smooths them as one network. Straight curves
 * become single lines, polylines are split into their segments, and other curves are first
 * approximated by a polyline. The resulting flat list of lines goes with the tolerance, iteration
 * count and factor to CurveTools.SmoothNetworkOfLines, and the polylines it returns are the
 * output.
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
using Grasshopper.Kernel.Geometry;
using static ELDEREX.CurveTools;

namespace Nautilus
{
    public class SmoothNetworkOfLinesComponent : GH_Component
    { 
        public SmoothNetworkOfLinesComponent()
          : base("Smooth Network Of Curves", "SmoothNetwork",
              "Smooth a network of curves","Nautilus","Curve")
        {

        }

        public override GH_Exposure Exposure => GH_Exposure.primary;
        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddCurveParameter("Curves", "C", "Curves (converted to polylines), polylines or Lines", GH_ParamAccess.list);
            pManager.AddIntegerParameter("Level", "Lr", "The number of subdividing iterations", GH_ParamAccess.item, 1);
            pManager.AddNumberParameter("Factor", "F", "Factor on smoothing", GH_ParamAccess.item,1);
            pManager.AddNumberParameter("Tolerance", "T", "Tolerance", GH_ParamAccess.item, 0.01);
        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddCurveParameter("Smoothed Polylines", "S", "Smoothed polylines", GH_ParamAccess.list);
        }

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        /// <param name="DA">The DA object can be used to retrieve data from input parameters and
        /// to store data in output parameters.</param>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            List<Curve>curves = new List<Curve>();
            if (!DA.GetDataList(0, curves)) return;

            int subdiv = 1;
            DA.GetData(1, ref subdiv);
            double distanceGoal = 1;
            DA.GetData(2, ref distanceGoal);
            double tol = 0.01;
            DA.GetData(3, ref tol);
            // A zero or negative tolerance stops the solve with an error and leaves the output
            // empty.
            if (tol<=0)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Tolerance can't be null");
                return;
            }

            // Iterations are clamped to 0..6 and the factor to 0..1. For example, Level 9 and
            // Factor 1.5 become 6 and 1, while Level -1 becomes 0.
            subdiv = Math.Min(6, Math.Max(0, subdiv));
            distanceGoal = Math.Min(1, Math.Max(0, distanceGoal));

            List<Line> lines = new List<Line>();

            foreach (Curve c in curves)
            {
                // Null and invalid curves are skipped without a message.
                if (c != null && c.IsValid)
                {
                    if (c.IsLinear())
                    {
                        
                        // Only the endpoints of a linear curve are kept, so it contributes one
                        // segment.
                        lines.Add(new Line(c.PointAtStart, c.PointAtEnd));
                    }
                    else
                    {
                        Polyline pl = null;
                        if (c.IsPolyline())
                        {
                            c.TryGetPolyline(out pl);
                        }
                        else
                        {
                            // The conversion is called with four times the input tolerance, for
                            // example 0.04 when T is 0.01.
                            CurveTools.ConvertCurveToPolyline(c, tol*4, out pl);
                        }
                        // If conversion or TryGetPolyline leaves no valid polyline, the curve
                        // contributes nothing.
                        if (pl != null && pl.IsValid)
                        {
                            var segments = pl.GetSegments();
                            lines.AddRange(segments);
                        }
                    }
                }
            }
            // Segments from every curve are passed in one list, so the smoothing sees them as a
            // single network rather than curve by curve.
            DA.SetDataList(0, CurveTools.SmoothNetworkOfLines(lines, tol, subdiv, distanceGoal));
        }

        /// <summary>
        /// Provides an Icon for the component.
        /// </summary>
        protected override System.Drawing.Bitmap Icon => Properties.Resources.SmoothNetworkOfLinesComponent;

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid => new Guid("27AFB9FD-AC0D-480E-964F-7FC6209B9BD9");
    }
}
