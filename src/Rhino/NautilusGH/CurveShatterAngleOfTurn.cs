using System;
using ELDEREX;
using Rhino;
using Rhino.Geometry;
using Grasshopper.Kernel;

namespace Nautilus
{
    /// <summary>
    /// Hidden component that converts the curve to a polyline and splits it by cumulative turning
    /// angle with SinglePassStepSampler, skipping a separate divide-then-shatter step.
    /// </summary>
    public class CurveShatterAngleOfTurn : GH_Component
    {
        public CurveShatterAngleOfTurn()
          : base("Curve Shatter Angle Of Turn", "ShatterAngle",
              "Shatter a polyline from an intial Curve based on the angle of curve, it is fastest that using divide by angle then shatter",
              "Nautilus", "Curve")
        {
        }

        /// <summary>
        /// Controls where in the panel the component icon appears.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.hidden;
        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddCurveParameter("Curve", "C", "3D curve", GH_ParamAccess.item);
            pManager.AddNumberParameter("AngleDeg", "Adeg",
                "Angle representing the number of turn; 360 deg for one turn",
                GH_ParamAccess.item, 360.0);
            pManager.AddNumberParameter("Tolerance", "Tol",
                "Tolerance to transform the curve in polyline",
                GH_ParamAccess.item, 0.01);
        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddCurveParameter("Polylines", "Pls", "Polylines", GH_ParamAccess.list);
        }

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        /// <param name="DA">The DA object is used to retrieve from inputs and store in outputs.</param>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // First you need to retrieve all data from the input parameters.
            // This prevents you from getting no or wrong data and then continuing an unnecessary calculation.
            Curve curve = null;
            if (!DA.GetData(0, ref curve)) return;

            double angleTotal = 360;
            DA.GetData(1, ref angleTotal);
            // The input is in degrees, but the cumulative angles below are in radians, so 360
            // becomes 2π ≈ 6.283.
            double maxAngle = angleTotal * Math.PI / 180.0;

            double tol = 0.01;
            DA.GetData(2, ref tol);
            // If the conversion to a polyline fails, the solve ends with no output and no message.
            if (!Clipper2Rhino.ConvertCurveToPolyline(curve, tol, out Polyline poly))
                return;

            // The cumulative angles are computed from the same polyline that is split, so both
            // refer to the same vertices.
            DA.SetDataList(0, SinglePassStepSampler.GetPolylines(poly, CurveTools.PolylineCummulativeAngleRadians(poly), maxAngle, 1e-10));
        }

        /// <summary>
        /// Provides an Icon for the component.
        /// </summary>
        protected override System.Drawing.Bitmap Icon => null;

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("6B39B203-665C-460A-80AE-BA3EDCC90CCC"); }
        }
    }
}
