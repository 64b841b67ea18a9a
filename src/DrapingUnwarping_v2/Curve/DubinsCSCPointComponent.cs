/*
 * Runs the same CSC Dubins computation as the curve-based component, but the departure and arrival
 * poses are given directly as points, direction vectors and radii. The four candidate paths from
 * Dubins.DubinsCSC go to hidden outputs 1 to 4. The shortest one that is non-null and valid goes
 * to output 0.
 */
using System;


using Grasshopper.Kernel;
using static ELDEREX.Dubins;

using Rhino.Geometry;

using static ELDEREX.FrameTools;

namespace Nautilus
{
    public class DubinsCSCPointsComponent : GH_Component
    {
        public DubinsCSCPointsComponent() : base("Dubins CSC", "DubinsCSC", "Calculate the shortest and 4 possible Dubins Path using Circular Straight Circular (CSC), paths will be on a plane containing start and arrival, https://en.wikipedia.org/wiki/Dubins_path", "Nautilus", "Curve") { }


        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // Registered defaults place the start at the origin heading +Y with radius 3, and the
            // end at (10,0,0) heading (1,-1,0) with radius 4; these are what the solve sees when
            // the inputs are left unconnected.
            pManager.AddPointParameter("Point 1", "P1", "Point at start", GH_ParamAccess.item, new Point3d(0, 0, 0));
            pManager.AddVectorParameter("Direction 1", "V1", "Direction at start", GH_ParamAccess.item, new Vector3d(0, 1, 0));
            pManager.AddNumberParameter("Radius", "R1", "Radius at start", GH_ParamAccess.item, 3);
            pManager.AddPointParameter("Point 2", "P2", "Point at end", GH_ParamAccess.item, new Point3d(10, 0, 0));
            pManager.AddVectorParameter("Direction 2", "V1", "Direction at end", GH_ParamAccess.item, new Vector3d(1, -1, 0));
            pManager.AddNumberParameter("Radius", "R2", "Radius at end", GH_ParamAccess.item, 4);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddCurveParameter("Shortest", "S", "Shortest path", GH_ParamAccess.item);
            pManager.AddCurveParameter("Curve LR", "LR", "Left Right path (hidden)", GH_ParamAccess.item);
            pManager.AddCurveParameter("Curve RL", "RL", "Right Left Path (hidden)", GH_ParamAccess.item);
            pManager.AddCurveParameter("Curve RR", "RR", "Right Right Path (hidden)", GH_ParamAccess.item);
            pManager.AddCurveParameter("Curve LL", "LL", "Left Left Path (hidden)", GH_ParamAccess.item);
            pManager.HideParameter(1); pManager.HideParameter(2); pManager.HideParameter(3); pManager.HideParameter(4);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // Each local value is used only if GetData returns false; otherwise the registered
            // defaults above apply, for example radius 3 rather than 2 at the start.
            Point3d p1 = new Point3d(0, 0, 0); DA.GetData(0, ref p1);
            Vector3d v1 = new Vector3d(0, 1, 0); DA.GetData(1, ref v1);
            double r1 = 2; DA.GetData(2, ref r1);
            Point3d p2 = new Point3d(10, 0, 0); DA.GetData(3, ref p2);
            Vector3d v2 = new Vector3d(1, -1, 0); DA.GetData(4, ref v2);
            double r2 = 3; DA.GetData(5, ref r2);

            Curve LR = null;
            Curve RL = null;
            Curve RR = null;
            Curve LL = null;
            // Direction vectors are passed on as given; nothing here unitises them or checks them
            // for zero length.
            ELDEREX.Dubins.DubinsCSC(p1, v1, r1, p2, v2, r2, out LR, out RL, out RR, out LL);
            DA.SetData(1, LR);
            DA.SetData(2, RL);
            DA.SetData(3, RR);
            DA.SetData(4, LL);

            // Candidates are compared in the order LR, RL, RR, LL with a strict less-than, so ties
            // keep the earlier path; a null or invalid path is never chosen, and if all four fail,
            // output 0 stays empty.
            Curve shortest = null;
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
                // not necessary
                lengthminimum = LL.GetLength();
                shortest = LL;
            }
            DA.SetData(0, shortest);
        }

        public override Guid ComponentGuid => new Guid("34DEA6E5-7703-4758-A72A-17A161AC7D5A");
        protected override System.Drawing.Bitmap Icon => Nautilus.Properties.Resources.DubinsCSCPointComponent;
    }
}
