/*
 * Builds the four circle-straight-circle Dubins paths joining the end of one curve to the start of
 * another, and outputs them together with the shortest valid one. The end point and end tangent of
 * curve A give the departure pose, and the start point and start tangent of curve B give the
 * arrival pose. Dubins.DubinsCSC returns the LR, RL, RR and LL paths through out parameters, and a
 * linear scan keeps the shortest one that is non-null and valid.
 */
using System;


using Grasshopper.Kernel;
using static ELDEREX.Dubins;

using Rhino.Geometry;

using static ELDEREX.FrameTools;

namespace Nautilus
{
    public class DubinsCSC_Component : GH_Component
    {
        public DubinsCSC_Component() : base("Dubins Path CSC", "DubinsCSC", "Calculate the shortest and 4 possible Dubins Path using Circular Straight Circular (CSC), paths will be on a plane containing start and arrival, https://en.wikipedia.org/wiki/Dubins_path, similar to RhinoCommon CreateArcLineArcBlend method", "Nautilus", "Curve") { }

        /// <summary>
        /// Exposure
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.primary;

        /// <summary>
        /// RegisterInputParams
        /// </summary>
        /// <param name="pManager"></param>
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddCurveParameter("Curve", "A", "First Curve for the Dubins path, End point will be used as starting point, End tangent will be used as Direction (like Blend Component)", GH_ParamAccess.item);
            pManager.AddCurveParameter("Curve", "B", "Second Curve for the Dubins path, Start point will be used as ending point, Start tangent will be used as Direction (like Blend Component)", GH_ParamAccess.item);
            pManager.AddNumberParameter("Radius", "R1", "Radius at start", GH_ParamAccess.item, 1);
            pManager.AddNumberParameter("Radius", "R2", "Radius at End", GH_ParamAccess.item, 2);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddCurveParameter("Shortest", "S", "Shortest path", GH_ParamAccess.item);
            pManager.AddCurveParameter("Curve LR", "LR", "Left Right path (hidden)", GH_ParamAccess.item);
            pManager.AddCurveParameter("Curve RL", "RL", "Right Left Path (hidden)", GH_ParamAccess.item);
            pManager.AddCurveParameter("Curve RR", "RR", "Right Right Path (hidden)", GH_ParamAccess.item);
            pManager.AddCurveParameter("Curve LL", "LL", "Left Left Path (hidden)", GH_ParamAccess.item);
            // Outputs 1 to 4 are hidden so that only the shortest path is previewed by default;
            // they still carry data.
            pManager.HideParameter(1); pManager.HideParameter(2); pManager.HideParameter(3); pManager.HideParameter(4);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            Curve A = null; if (!DA.GetData(0, ref A)) return;
            Curve B = null; if (!DA.GetData(1, ref B)) return;
            // The local initial values are kept only when GetData returns false; with nothing
            // connected, the registered defaults of 1 and 2 are used instead.
            double r1 = 2; DA.GetData(2, ref r1);
            double r2 = 3; DA.GetData(3, ref r2);
            // Tangents are taken at the joining ends, so reversing either curve changes the
            // direction of departure or arrival.
            Point3d p1 = A.PointAtEnd;
            Vector3d v1 = A.TangentAtEnd;
            Point3d p2 = B.PointAtStart;
            Vector3d v2 = B.TangentAtStart;


            Curve LR = null;
            Curve RL = null;
            Curve RR = null;
            Curve LL = null;
            ELDEREX.Dubins.DubinsCSC(p1, v1, r1, p2, v2, r2, out LR, out RL, out RR, out LL);
            // Each candidate is set even when null, which leaves that output empty.
            DA.SetData(1, LR);
            DA.SetData(2, RL);
            DA.SetData(3, RR);
            DA.SetData(4, LL);

            Curve shortest = null;
            // With a strict comparison, the earlier candidate in the order LR, RL, RR, LL wins on
            // equal lengths; if none is non-null and valid, shortest stays null and output 0 is
            // empty.
            double lengthminimum = double.MaxValue;
            if (LR != null && LR.IsValid && LR.GetLength() < lengthminimum)
            {
                lengthminimum = LR.GetLength();
                shortest = LR;
            }
            if (RL != null && RL.IsValid && RL.GetLength() < lengthminimum)
            {
                lengthminimum = RL.GetLength();
                shortest = RL;
            }
            if (RR != null && RR.IsValid && RR.GetLength() < lengthminimum)
            {
                lengthminimum = RR.GetLength();
                shortest = RR;
            }
            if (LL != null && LL.IsValid && LL.GetLength() < lengthminimum)
            {
                lengthminimum = LL.GetLength();
                shortest = LL;
            }
            DA.SetData(0, shortest);
        }
        protected override System.Drawing.Bitmap Icon => Nautilus.Properties.Resources.DubinsCSCComponent;

        public override Guid ComponentGuid => new Guid("24E7D88A-6644-46CF-9EFE-C9E9B9E72686");
    }
}
