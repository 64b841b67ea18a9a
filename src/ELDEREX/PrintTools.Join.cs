using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;

namespace ELDEREX
{
    public static partial class PrintTools
    {
        // One open path through stacked closed polylines, taken in order: each starts at its point closest to the
        // departure, runs round in the first polyline's sense (about Z) and stops gap before its start, then goes on
        // to the start of the next one. Open polylines are run through whole.
        public static Curve[] JoinClosedCurvesToOneOpenCurve(List<Polyline> polylines, Point3d departure, double gap, double tolerance)
        {
            var path = new Polyline();
            CurveOrientation sense = CurveOrientation.Undefined;
            foreach (var input in polylines.Where(p => p != null && p.Count > 1))
            {
                var polyline = new Polyline(input);
                if (!polyline.IsClosedWithinTolerance(tolerance))
                {
                    AddPoints(path, polyline, tolerance);
                    continue;
                }
                var orientation = polyline.ToPolylineCurve().ClosedCurveOrientation(Vector3d.ZAxis);
                if (sense == CurveOrientation.Undefined)
                {
                    sense = orientation;
                }
                else if (orientation != sense && orientation != CurveOrientation.Undefined)
                {
                    polyline.Reverse();
                }
                var length = polyline.Length;
                var start = LengthAt(polyline, polyline.ClosestParameter(departure));
                AddPoints(path, SubPolyline(polyline, start, start + Math.Max(0.0, length - gap)), tolerance);
            }
            return path.Count < 2 ? new Curve[0] : new Curve[] { path.ToPolylineCurve() };
        }

        private static void AddPoints(Polyline path, IEnumerable<Point3d> points, double tolerance)
        {
            foreach (var point in points)
            {
                if (path.Count == 0 || path[path.Count - 1].DistanceTo(point) > tolerance)
                {
                    path.Add(point);
                }
            }
        }

        internal static double LengthAt(Polyline polyline, double t)
        {
            var i = Math.Min((int)Math.Floor(t), polyline.SegmentCount - 1);
            return Enumerable.Range(0, i).Sum(k => polyline.SegmentAt(k).Length) + (t - i) * polyline.SegmentAt(i).Length;
        }

        // Points of a closed polyline from length a to length b along it (b may go past the end: it goes round).
        internal static List<Point3d> SubPolyline(Polyline polyline, double a, double b)
        {
            var total = polyline.Length;
            var points = new List<Point3d> { PointAtLength(polyline, a % total) };
            var run = 0.0;
            for (var lap = 0; lap < 2; lap++)
            {
                for (var i = 1; i < polyline.Count; i++)
                {
                    run += polyline[i - 1].DistanceTo(polyline[i]);
                    if (run > a && run < b)
                    {
                        points.Add(polyline[i]);
                    }
                }
            }
            points.Add(PointAtLength(polyline, b % total));
            return points;
        }

        internal static Point3d PointAtLength(Polyline polyline, double s)
        {
            for (var i = 1; i < polyline.Count; i++)
            {
                var d = polyline[i - 1].DistanceTo(polyline[i]);
                if (s <= d && d > 0)
                {
                    return polyline[i - 1] + (polyline[i] - polyline[i - 1]) * (s / d);
                }
                s -= d;
            }
            return polyline[polyline.Count - 1];
        }
    }
}
