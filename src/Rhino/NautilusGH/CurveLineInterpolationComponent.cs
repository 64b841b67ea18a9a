using System;
using System.Collections.Generic;
using ELDEREX;
using Rhino.Geometry;
using Grasshopper.Kernel;
using Rhino;

namespace Nautilus
{
    /// <summary>
    /// Inspired from 
    ///     https://discourse.mcneel.com/t/divide-curve-fixed-segments-and-optimized-way/198812
    /// </summary>
    public class CurveLineInterpolationComponent : GH_Component
    {
        public CurveLineInterpolationComponent()
          : base("Curve to Lines", "C2L",
              "Interpolate a curve using Lines, minimize the number of lines given a maximum deviation, https://discourse.mcneel.com/t/divide-curve-fixed-segments-and-optimized-way/198812",
              "Nautilus", "Curve")
        {
        }

        /// <summary>
        /// Controls where in the panel the component icon appears.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.secondary;
        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddCurveParameter("Curve", "C", "3D curve", GH_ParamAccess.item);
            // Order matters: when the deviation is not met, the last length is used, so decreasing
            // values work best.
            int pLength = pManager.AddNumberParameter("Lengths", "L",
                "List of lines length, if deviation is not met, last length will be chosen, so it is better to have length with decresaing values",
                GH_ParamAccess.list, 1.0);
            pManager[pLength].Optional = true;
            pManager.AddNumberParameter("Deviation", "D", "Maximum deviation", GH_ParamAccess.item, 1.0);
            // Registered as a number rather than an integer, so fractional values reach
            // DivideCurveWithLines without rounding.
            pManager.AddNumberParameter("nDivisions", "N", "Number of divisions to find the the farthest point between the curve and line", GH_ParamAccess.item, 10);
            pManager.AddNumberParameter("Tolerance", "T", "Tolerance", GH_ParamAccess.item, 0.01);
        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddCurveParameter("Lines", "L", "Lines", GH_ParamAccess.list);
        }

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        /// <param name="DA">The DA object is used to retrieve from inputs and store in outputs.</param>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // First you need to retrieve all data from the input parameters.
            // This prevents you from getting no or wrong data and then continuing an unnecessary calculation.
            Curve crv = null;
            if (!DA.GetData(0, ref crv)) return;
            if (crv == null)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Null Curve.");
                return;
            }

            List<double> lineLength = new List<double>();
            DA.GetDataList(1, lineLength);
            if (lineLength.Count == 0)
            {
                // An empty list falls back to one length of curve length / 10, so a 30-unit curve
                // gets 3. An error is reported, but the solve continues.
                lineLength.Add(crv.GetLength() / 10);
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "At least one distance is required. This distance is choosen length curve / 10: " + lineLength[0]);
            }

            double deviation = 0.01;
            DA.GetData(2, ref deviation);
            // Deviation floor: zero, negative or tiny values become 1e-6.
            deviation = Math.Max(1e-6, deviation);

            double nDivisions = 10;
            DA.GetData(3, ref nDivisions);

            double tol = 0.01;
            DA.GetData(4, ref tol);
            // Tolerance floor: zero, negative or tiny values become 1e-6.
            tol = Math.Max(1e-6, tol);

            //check if curve is too small
            if (crv.GetLength() < lineLength[0])
                AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "Curve total length is smaller than the first distance.");

            // The argument order (lengths, deviation, tolerance, divisions) differs from the input
            // order, where divisions comes before tolerance. Keep both in sync when changing
            // inputs.
            DA.SetDataList(0, SphereTools.DivideCurveWithLines(crv, lineLength, deviation, tol, nDivisions));
        }

        /// <summary>
        /// Provides an Icon for every component that will be visible in the User Interface.
        /// Icons need to be 24x24 pixels.
        /// You can add image files to your project resources and access them like this:
        /// return Resources.IconForThisComponent;
        /// </summary>
        protected override System.Drawing.Bitmap Icon => Properties.Resources.CurveToLinesComponent;

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("F0085581-DC80-4BA1-96E2-ABB72788997C"); }
        }
    }
}
