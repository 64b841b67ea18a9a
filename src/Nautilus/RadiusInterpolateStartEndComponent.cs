/*
 * Interpolates radii along a set of curves as a Grasshopper component. SolveInstance drops null or
 * invalid curves and reads per-curve start radii, end radii and alpha coefficients. It pads each
 * of those lists from its last value so every remaining curve has an entry. It then hands them,
 * with the point spacing, power and S-function switch, to TreeRadius.RadiusesStartEnd. The three
 * lists in the returned tuple become the centre, radius and alpha outputs, in that order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Rhino.Geometry;
using ELDEREX;

namespace Nautilus
{
    public class RadiusInterpolateStartEndComponent : GH_Component
    {
        public RadiusInterpolateStartEndComponent()
            : base("Radius Interpolate", "RadiusInterpolate",
                  "Interpolate radiuses on a network of curves",
                  "Nautilus", "Tree")
        {
        }

        public override GH_Exposure Exposure => GH_Exposure.tertiary;

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddCurveParameter("Curves", "C", "Curves", GH_ParamAccess.list);
            pManager.AddNumberParameter("RadiusStart", "Rs", "Radius at start of curve", GH_ParamAccess.list, 1.0);
            pManager.AddNumberParameter("RadiusEnd", "Re", "Radius at end of curve", GH_ParamAccess.list, 1.0);
            pManager.AddNumberParameter("Alphas", "A", "For each curve a coefficient [0, 1]", GH_ParamAccess.list, 1.0);
            pManager.AddNumberParameter("Distance", "D", "Distance between points", GH_ParamAccess.item, 0.1);
            pManager.AddNumberParameter("Power", "N", "Power of the S function for the evolution of radius", GH_ParamAccess.item, 1.0);
            pManager.AddBooleanParameter("Sfunction", "Sf", "If true, radius transition is a S function, if false it is a power function", GH_ParamAccess.item, true);  
            // Only the three per-curve lists and the distance are marked optional; power and the
            // S-function switch rely on their registered defaults.
            pManager[1].Optional = true;
            pManager[2].Optional = true;
            pManager[3].Optional = true;
            pManager[4].Optional = true;
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddPointParameter("Centers", "P", "Centers", GH_ParamAccess.list);
            pManager.AddNumberParameter("Radius", "R", "Radius at point", GH_ParamAccess.list);
            pManager.AddNumberParameter("Alphas", "A", "Alpha at point", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            //Inputs
            List<Curve> inputCurves = new List<Curve>();
            if (!DA.GetDataList(0, inputCurves)) { return; }
            // Radii and alphas are padded against the count of these filtered curves, not the
            // count of the input list.
            List<Curve> curves = new List<Curve>();
            foreach (Curve c in inputCurves)
            {
                if (c != null && c.IsValid)
                {
                    curves.Add(c);
                }
            }
            // If every curve was rejected, the solve stops with no outputs.
            if (curves.Count == 0) { return; }

            List<double> radiusStarts = new List<double>();
            // When the input yields nothing, a single 1.0 seeds the list so the padding below has
            // a last value to copy.
            if (!DA.GetDataList(1, radiusStarts))
            {
                radiusStarts.Add(1.0);
            }
            // Appends curves.Count copies of the last value, so the list ends with at least one
            // entry per curve. For example, 1 start radius for 3 curves gives 4 equal entries.
            if(radiusStarts.Count < curves.Count)
            {
                double last = radiusStarts[radiusStarts.Count - 1];
                for(int i = 0; i < curves.Count; i++)
                {
                    radiusStarts.Add(last);
                }
            }

            List<double> radiusEnds = new List<double>();
            if (!DA.GetDataList(2, radiusEnds))
            {
                radiusEnds.Add(1.0);
            }
            // End radii get the same seeding and padding as start radii.
            if (radiusEnds.Count < curves.Count)
            {
                double last = radiusEnds[radiusEnds.Count - 1];
                for (int i = 0; i < curves.Count; i++)
                {
                    radiusEnds.Add(last);
                }
            }

            List<double> alphaParameters = new List<double>();
            if (!DA.GetDataList(3, alphaParameters))
            {
                alphaParameters.Add(1.0);
            }
            // Alphas get the same treatment, with 1.0 as the seed when nothing is read.
            if (alphaParameters.Count < curves.Count)
            {
                double last = alphaParameters[alphaParameters.Count - 1];
                for (int i = 0; i < curves.Count; i++)
                {
                    alphaParameters.Add(last);
                }
            }

            double distanceBetweenPoints = 0.1;
            // The point spacing is passed on as read; it is not clamped or checked for sign here.
            DA.GetData(4, ref distanceBetweenPoints);

            double power = 1.0;
            DA.GetData(5, ref power);

            bool sfunction = true;
            DA.GetData(6, ref sfunction);

            //Solve
            var output = TreeRadius.RadiusesStartEnd(curves, radiusStarts, radiusEnds, alphaParameters, distanceBetweenPoints, power, sfunction);

            //Output
            DA.SetDataList(0, output.Item1);
            // Item2 and Item3 are written beside Item1, so radius and alpha outputs line up with
            // the centres by tuple order.
            DA.SetDataList(1, output.Item2);
            DA.SetDataList(2, output.Item3);
        }

        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Properties.Resources.RadiusInterpolateComponent;
            }
        }

        public override Guid ComponentGuid => new Guid("51796BDC-A75A-4B34-920D-638C5E687410");
    }
}
