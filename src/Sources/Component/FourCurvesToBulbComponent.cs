/*
 * Two components that sweep surfaces between four curves and differ only in the shape curve: a
 * five-point cubic bulge or a circular arc with a given angle. Both shift the input list, read
 * curves 0 to 3, and build a frame from the ends of curves 0 and 2. Each then sweeps twice with
 * the same shape: first on rails curve 0 (reversed) and curve 3, then on rails curve 1 and curve 2
 * (reversed). Curve.Reverse works in place, so the frame points must be taken before any reversal.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ELDEREX;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;
using Rhino.Geometry;

namespace Nautilus
{
    public class FourCurvesToBulbComponent : GH_Component
    {
        public FourCurvesToBulbComponent()
          : base("Four Curves To Bulb", "CuToBulb", 
              "Convert 4 curves to a bulb surface",
              "Nautilus", "Surface")
        {
        }
        public override GH_Exposure Exposure => GH_Exposure.tertiary;
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddCurveParameter("Curves", "Cs", "Four curves", GH_ParamAccess.list);
            pManager.AddNumberParameter("BulgeRatio", "Bz", "Ratio of bulb, positive or negative", GH_ParamAccess.item, 1);
            pManager.AddNumberParameter("Xratio", "Xr", "Bulge translation", GH_ParamAccess.item, 0);
            pManager.AddNumberParameter("MidRatio", "Mr", "Middle translation", GH_ParamAccess.item, 0.5);
            pManager.AddIntegerParameter("Shift", "S", "Shift in list of curve", GH_ParamAccess.item, 0);
            pManager.AddNumberParameter("Tolerance", "T", "Tolerance", GH_ParamAccess.item, 0.01);
        }
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddBrepParameter("Bulbs", "B", "Bulbs", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            List<Curve> Curves = new List<Curve>();
            if (!DA.GetDataList(0, Curves))
                return;

            double BulgeRatio = 1;
            DA.GetData(1, ref BulgeRatio);

            double xratio = 0;
            DA.GetData(2, ref xratio);

            double midRatio = 0.5;
            DA.GetData(3, ref midRatio);

            int Shift = 0;
            DA.GetData(4, ref Shift);

            double tolerance = 0.01;
            DA.GetData(5, ref tolerance);

            // At least four curves are needed, since indices 0 to 3 are read; Shift rotates which
            // curve takes each role.
            List<Curve> curves = Curves.Shift(Shift);

            List<Brep> bulbs = new List<Brep>();
            // vY runs from the end of curve 0 to the end of curve 2. vZ = vY × vX is the lift
            // direction, with its sign set by curve 0's direction.
            Vector3d vX = curves[0].PointAtStart - curves[0].PointAtEnd;
            Vector3d vY = curves[2].PointAtEnd - curves[0].PointAtEnd; vY.Unitize();
            Vector3d vZ = Vector3d.CrossProduct(vY, vX); vZ.Unitize();

            Point3d midPoint = (curves[2].PointAtEnd) / 2 + (curves[0].PointAtEnd) / 2;
            // Difference of the tangents where curve 1 starts and curve 0 ends. If the two nearly
            // match (length under 0.001), vY is used instead so Unitize has a usable vector.
            Vector3d tgtAtNozzle = curves[1].TangentAt(curves[1].Domain.T0) - curves[0].TangentAt(curves[0].Domain.T1);
            if (tgtAtNozzle.Length < 0.001)
            {
                tgtAtNozzle = vY;
            }
            tgtAtNozzle.Unitize();


            double width = curves[0].PointAtEnd.DistanceTo(curves[2].PointAtEnd);
            Point3d P1 = curves[0].PointAtEnd;
            // Blends between P1 pushed half a width along the tangent and the midpoint: midRatio 1
            // gives the pushed point, 0 gives the midpoint, and 0.5 lands halfway between them.
            Point3d P2 = (P1 + tgtAtNozzle * width / 2) * midRatio + midPoint * (1 - midRatio);
            // Lift is half the width times BulgeRatio, and xratio slides along vY. With width 10,
            // BulgeRatio 1 and xratio 0.2, P3 rises 5 and moves 1 toward curve 2; a negative ratio
            // bulges the other way.
            Point3d P3 = P2 + vZ * (0.5 * BulgeRatio * width) + vY * xratio * width / 2;
            Point3d P4 = curves[2].PointAtEnd + vZ * (0.5 * BulgeRatio * width) + vY * xratio * width / 2;
            Point3d P5 = curves[2].PointAtEnd;

            tgtAtNozzle.Unitize();

            // Degree 3 from five control points: the curve starts at P1, ends at P5, and is pulled
            // toward P2 to P4.
            Curve crv = Curve.CreateControlPointCurve(new List<Point3d>() { P1, P2, P3, P4, P5 }, 3);

            // Reversal happens only after all points above were computed from the original
            // directions.
            Curve curvesult1 = curves[0];
            curvesult1.Reverse();
            Curve profile1 = curves[3];

            // CreateFromSweep returns an array that can hold several breps or none; all are added
            // as they come.
            bulbs.AddRange(Brep.CreateFromSweep(curvesult1, profile1, crv, false, tolerance));

            curvesult1 = curves[1];
            profile1 = curves[2];
            profile1.Reverse();

            bulbs.AddRange(Brep.CreateFromSweep(curvesult1, profile1, crv, false, tolerance));

            DA.SetDataList(0, bulbs);
        }

        protected override System.Drawing.Bitmap Icon => Properties.Resources.FourCurvesToBulbComponent;

        public override Guid ComponentGuid
        {
            get { return new Guid("31BA3B77-80E3-4846-AFAE-047E1E013974"); }
        }
    }

    public class FourCurvesToDomeComponent : GH_Component
    {
        public FourCurvesToDomeComponent()
          : base("Four Curves To Dome", "CuToDome",
              "Convert 4 curves to a dome surface",
              "Nautilus", "Surface")
        {
        }
        public override GH_Exposure Exposure => GH_Exposure.tertiary;
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddCurveParameter("Curves", "Cs", "Four curves", GH_ParamAccess.list);
            pManager.AddAngleParameter("Angle", "A", "Angle of dome positive or negative", GH_ParamAccess.item, Math.PI / 4);
            pManager.AddIntegerParameter("Shift", "S", "Shift in list of curve", GH_ParamAccess.item, 0);
            pManager.AddNumberParameter("Tolerance", "T", "Tolerance", GH_ParamAccess.item, 0.01);
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddBrepParameter("Bulbs", "B", "Bulbs", GH_ParamAccess.list);
        }
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            List<Curve> Curves = new List<Curve>();
            if (!DA.GetDataList(0, Curves))
                return;

            double angle = Math.PI / 4;
            DA.GetData(1, ref angle);
            // The angle parameter can be set to degrees in the interface, so it is converted to
            // radians before the trigonometry below.
            if ((Params.Input[1] as Param_Number).UseDegrees)
            {
                angle = Rhino.RhinoMath.ToRadians(angle);
            }

            int Shift = 0;
            DA.GetData(2, ref Shift);

            double tolerance = 0.01;
            DA.GetData(3, ref tolerance);

            List<Curve> curves = Curves.Shift(Shift);

            List<Brep> bulbs = new List<Brep>();
            Vector3d vX = curves[0].PointAtStart - curves[0].PointAtEnd;
            Vector3d vY = curves[2].PointAtEnd - curves[0].PointAtEnd; vY.Unitize();
            Vector3d vZ = Vector3d.CrossProduct(vY, vX); vZ.Unitize();

            Point3d midPoint = (curves[2].PointAtEnd) / 2 + (curves[0].PointAtEnd) / 2;

            // Radius of the arc whose chord is the gap between the end points and whose central
            // angle is the input. Chord 10 at 90° gives 10 / (2 sin 45°) ≈ 7.07, and the height
            // below is then 7.07 × (1 − cos 45°) ≈ 2.07.
            double length = curves[0].PointAtEnd.DistanceTo(curves[2].PointAtEnd) / (2 * Math.Sin(angle / 2));
            // An angle of 0 divides by zero; the length is set to 0, so the height becomes 0.
            if (Double.IsNaN(length) || Double.IsInfinity(length))
            {
                length = 0;
            }
            // A negative angle makes both length and height negative, so the dome drops along -vZ.
            double heightFromBase = length * (1 - Math.Cos(angle / 2));
            Point3d Point2 = midPoint + vZ * heightFromBase;

            // The arc passes through the end of curve 0, the raised midpoint and the end of curve
            // 2.
            Arc arc = new Arc(curves[0].PointAtEnd, Point2, curves[2].PointAtEnd);

            Vector3d tgtAtMain = curves[1].TangentAt(curves[1].Domain.T0) - curves[0].TangentAt(curves[0].Domain.T1);
            tgtAtMain.Unitize();


            Curve result = arc.ToNurbsCurve();

            Curve curvesult1 = curves[0];
            curvesult1.Reverse();
            Curve profile1 = curves[3];

            // Same two sweeps as the bulb component, with the arc as the shape curve.
            bulbs.AddRange(Brep.CreateFromSweep(curvesult1, profile1, result, false, tolerance));

            curvesult1 = curves[1];
            profile1 = curves[2];
            profile1.Reverse();

            bulbs.AddRange(Brep.CreateFromSweep(curvesult1, profile1, result, false, tolerance));

            DA.SetDataList(0, bulbs);
        }


        protected override System.Drawing.Bitmap Icon => Properties.Resources.FourCurvesToBulbComponent;

        public override Guid ComponentGuid
        {
            get { return new Guid("719CE403-2356-4BEF-B7F7-07338748E451"); }
        }
    }



}
