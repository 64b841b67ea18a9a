/*
 * Turns each non-null curve into a polyline: polylines are copied; other curves are split into 16
 * equal parameter spans, and each span is halved recursively until its chord passes within
 * tolerance of the span's midpoint.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;

namespace ELDEREX
{
    public static partial class CurveTools
    {
        // Each curve as a polyline: polylines as they are, other curves cut until no chord strays more than
        // tolerance from the curve (checked at the middle of each span).
        public static List<Polyline> ConvertCurvesToPolyline(List<Curve> curves, double tolerance)
        {
            // Null curves are dropped, so output indices can shift against the input.
            return curves.Where(c => c != null).Select(c => CurveToPolylineWithin(c, tolerance)).ToList();
        }

        private static Polyline CurveToPolylineWithin(Curve curve, double tolerance)
        {
            if (curve.TryGetPolyline(out var polyline))
            {
                return new Polyline(polyline);
            }
            var points = new Polyline { curve.PointAtStart };
            var spans = 16;
            for (var i = 0; i < spans; i++)
            {
                // The 1e-6 floor stops a zero or negative tolerance from halving every span down
                // to the depth cap.
                Refine(curve, curve.Domain.ParameterAt((double)i / spans), curve.Domain.ParameterAt((double)(i + 1) / spans), Math.Max(tolerance, 1e-6), points, 0);
            }
            return points;
        }

        private static void Refine(Curve curve, double t0, double t1, double tolerance, Polyline points, int depth)
        {
            var a = curve.PointAt(t0);
            var b = curve.PointAt(t1);
            var tm = 0.5 * (t0 + t1);
            // Depth 12 caps each of the 16 spans at 4096 pieces.
            if (depth < 12 && new Line(a, b).DistanceTo(curve.PointAt(tm), true) > tolerance)
            {
                Refine(curve, t0, tm, tolerance, points, depth + 1);
                Refine(curve, tm, t1, tolerance, points, depth + 1);
                return;
            }
            // Only the end point is added, because the start is already in the list.
            points.Add(b);
        }
    }
}
