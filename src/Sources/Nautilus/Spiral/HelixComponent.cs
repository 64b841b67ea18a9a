/*
 * Grasshopper component that wraps a helix or spiral around a rail curve. It reads the rail, start
 * angle, pitch, turn count, two radii and points per turn. From these it derives a start direction
 * perpendicular to the rail's start tangent, rotated by the angle, and passes it to RhinoCommon's
 * NurbsCurve.CreateSpiral. When pitch and turn count are both zero it returns
 * CurveTools.CurveAlongFrenetPlane instead, and CreateSpiral is not called.
 */
using System;
using Grasshopper.Kernel;
using Rhino;
using Rhino.Geometry;
using ELDEREX;

using Grasshopper.Kernel.Parameters;
using GH = Grasshopper;

namespace Nautilus
{
    public class HelixComponent : GH_Component
    {
        public HelixComponent() : base("Helix//Spiral on Curve", "Helix",
          "Rhinocommon Method : Create a C2 non-rational uniform cubic NURBS approximation of a swept helix or spiral", "Nautilus", "Spiral")
        {
        }

        public override GH_Exposure Exposure => GH_Exposure.secondary;
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddCurveParameter("Curve", "C", "The rail curve", GH_ParamAccess.item);
            pManager.AddAngleParameter("Angle of Start", "A", "Angle of start", GH_ParamAccess.item, 0.0);
            pManager.AddNumberParameter("Pitch", "P", "The pitch. Positive values produce counter-clockwise orientation, negative values produce clockwise orientation.", GH_ParamAccess.item, 0.0);
            pManager.AddNumberParameter("TurnCount", "TC",
                                        "The turn count. If != 0, then the resulting helix will have this many turns. " +
                                        "If = 0, then if pitch != 0 and the approximate distance between turns will be set to pitch. " +
                                        "Positive values produce counter-clockwise orientation, negative values produce clockwise orientation. " +
                                        "If pitch=0 and turnCount=0 curve will follow the perpandicular Frame",
                                        GH_ParamAccess.item, 10);
            pManager.AddNumberParameter("R1", "R1", "The starting radius. At least one radii must be nonzero. Negative values are allowed.", GH_ParamAccess.item, 0.5);
            pManager.AddNumberParameter("R2", "R2", "The ending radius. At least one radii must be nonzero. Negative values are allowed", GH_ParamAccess.item, 4.0);
            pManager.AddIntegerParameter("N", "N", "Number of points to interpolate per turn. Must be greater than 4. When in doubt, use 12", GH_ParamAccess.item, 12);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddCurveParameter("Helix", "C", "Helix", GH_ParamAccess.item);
           
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            Curve rail_curve = null;
            if (!DA.GetData(0, ref rail_curve)) { return; }
            double d_angle = 0.05 * Math.PI;
            DA.GetData(1, ref d_angle);
            // The angle input can be switched to degrees in the Grasshopper UI. Converting here
            // keeps every later use in radians, so 90 becomes π/2.
            if ((Params.Input[1] as Param_Number).UseDegrees)
            {
                d_angle = RhinoMath.ToRadians(d_angle);
            }

            double d_pitch = 0.0;
            DA.GetData(2, ref d_pitch);
            double d_turns = 10.0;
            DA.GetData(3, ref d_turns);
            double R1 = 1.0;
            DA.GetData(4, ref R1);
            double R2 = 2.0;
            DA.GetData(5, ref R2);
            int N = 10;
            DA.GetData(6, ref N);
           
            double t1 = 0.0;
            // Normalized length parameters 0 and 1 are the rail's start and end, so the helix
            // spans the whole curve whatever its domain is.
            rail_curve.NormalizedLengthParameter(0.0, out t1);
            double t2 = 1.0;
            rail_curve.NormalizedLengthParameter(1.0, out t2);

            // The radial direction is built at the rail's start point from its start tangent.
            Point3d end_of_curve = rail_curve.PointAtStart;
            Vector3d tangent_at_end = rail_curve.TangentAtStart;
            // Crossing the tangent with world Z gives a vector perpendicular to the tangent. If
            // the tangent is parallel to Z this product is zero, so world Y is used instead; only
            // a length at or below double.Epsilon triggers that switch.
            Vector3d nx = Vector3d.CrossProduct(tangent_at_end, Vector3d.ZAxis);
            
            if (nx.Length <= double.Epsilon)
            {
                nx = Vector3d.CrossProduct(tangent_at_end, Vector3d.YAxis);
            }
            // Unitizing first places the radial point exactly one unit from the start point. The
            // rotation about the tangent then turns it by the start angle, which sets where the
            // first turn begins.
            nx.Unitize();
            nx.Rotate(d_angle, tangent_at_end);
            //axial frame
           if (Math.Abs(d_pitch) <= double.Epsilon && Math.Abs(d_turns) <= double.Epsilon)
            {
                // When pitch and turn count are both zero, the curve comes from
                // CurveAlongFrenetPlane using the start angle and both radii, and the method
                // returns before CreateSpiral.
                DA.SetData(0, CurveTools.CurveAlongFrenetPlane(rail_curve, d_angle, R1, R2, 0.01));
                return;
            }
            //helix
            DA.SetData(0, NurbsCurve.CreateSpiral(rail_curve, t1, t2, end_of_curve+ nx, d_pitch, d_turns, R1, R2, N));

        }
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Nautilus.Properties.Resources.HelixComponent;
            }
        }
        public override Guid ComponentGuid
        {
            get { return new Guid("62EDBFD2-093B-49EB-B8EC-0F0CF55C7F97"); }
        }
    }
}
