using System;
using System.Collections.Generic;
using Rhino.Geometry;

namespace ELDEREX
{
    public static partial class CurveTools
    {
        // A polyline within tolerance of the curve: polylines as they are, other curves split at the middle of a
        // span until the middle point lies within tolerance of the chord.
        public static bool ConvertCurveToPolyline(Curve curve, double tolerance, out Polyline polyline)
        {
            polyline = null;
            if (curve == null || !curve.IsValid)
            {
                return false;
            }
            if (curve.TryGetPolyline(out polyline))
            {
                return true;
            }
            tolerance = Math.Max(tolerance, 1e-9);
            var domain = curve.Domain;
            var points = new List<Point3d> { curve.PointAt(domain.T0) };
            void Refine(double t0, double t1, Point3d p0, Point3d p1, int depth)
            {
                var tm = 0.5 * (t0 + t1);
                var pm = curve.PointAt(tm);
                if (depth < 16 && new Line(p0, p1).DistanceTo(pm, true) > tolerance)
                {
                    Refine(t0, tm, p0, pm, depth + 1);
                    Refine(tm, t1, pm, p1, depth + 1);
                    return;
                }
                points.Add(p1);
            }
            for (var i = 0; i < 16; i++)
            {
                double t0 = domain.ParameterAt(i / 16.0), t1 = domain.ParameterAt((i + 1) / 16.0);
                Refine(t0, t1, curve.PointAt(t0), curve.PointAt(t1), 0);
            }
            if (curve.IsClosed)
            {
                points[points.Count - 1] = points[0];
            }
            polyline = new Polyline(points);
            return polyline.Count > 1;
        }
    }
}
