/*
 * Closed curves become polylines (kept as they are when already polylines, otherwise sampled by
 * recursive bisection), are projected onto a plane and are rounded to integer Clipper2 paths in
 * which one unit equals the tolerance. Union turns every path counter-clockwise before a NonZero
 * union. Intersection folds the paths one after another, starting from the first. Results go back
 * through the reverse scaling as closed polyline curves. Because the sampling and the scaling use
 * the same tolerance, every output vertex sits on a grid of that step in the plane.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Clipper2Lib;
using Rhino.Geometry;

namespace ELDEREX
{
    /// <summary>Planar curve booleans through Clipper2: curves become polylines in a plane, pixelized at the tolerance.</summary>
    public static partial class Clipper2Rhino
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
            // A tolerance of zero or below is raised to 1e-9, so the chord test and the
            // short-segment deletion below still get a positive threshold.
            tolerance = Math.Max(tolerance, 1e-9);
            var domain = curve.Domain;
            var points = new List<Point3d> { curve.PointAt(domain.T0) };
            // The curve starts as 16 equal parameter spans, so a closed curve, whose ends
            // coincide, does not begin with a zero-length chord that a single bisection could
            // pass.
            var count = 16;
            for (var i = 0; i < count; i++)
            {
                // Each Refine call appends only the end of its span, so points grows in parameter
                // order after the start point added above.
                Refine(curve, domain.ParameterAt(i / (double)count), domain.ParameterAt((i + 1) / (double)count), tolerance, points, 0);
            }
            if (curve.IsClosed)
            {
                // The last sample is replaced by the first, so the polyline closes exactly even if
                // PointAt at T1 differs from T0 by rounding.
                points[points.Count - 1] = points[0];
            }
            polyline = new Polyline(points);
            // Segments shorter than a hundredth of the tolerance, such as nearly coincident points
            // from deep recursion, are removed; the result is usable only with at least two points
            // left.
            polyline.DeleteShortSegments(tolerance / 100);
            return polyline.Count > 1;
        }

        private static void Refine(Curve curve, double t0, double t1, double tolerance, List<Point3d> points, int depth)
        {
            // The chord starts at the last point already added, which is the end of the previous
            // span and so the point at t0.
            var a = points[points.Count - 1];
            var b = curve.PointAt(t1);
            var tm = 0.5 * (t0 + t1);
            var m = curve.PointAt(tm);
            var q1 = curve.PointAt(0.5 * (t0 + tm));
            var q3 = curve.PointAt(0.5 * (tm + t1));
            var chord = new Line(a, b);
            // The deviation is the largest distance from the chord segment of the samples at a
            // quarter, the middle and three quarters of the span. Three samples catch an S-shaped
            // span whose middle lies on the chord.
            var deviation = Math.Max(chord.DistanceTo(m, true), Math.Max(chord.DistanceTo(q1, true), chord.DistanceTo(q3, true)));
            // Depth 20 caps the splitting at 2^20 pieces per starting span; past that, the end
            // point is added even if the span is still out of tolerance.
            if (deviation > tolerance && depth < 20)
            {
                Refine(curve, t0, tm, tolerance, points, depth + 1);
                Refine(curve, tm, t1, tolerance, points, depth + 1);
                return;
            }
            points.Add(b);
        }

        public static List<Curve> BooleanUnion(List<Curve> curves, Plane plane, double tolerance)
        {
            var paths = ToPaths(curves, plane, tolerance);
            foreach (var path in paths)
            {
                // IsPositive tests orientation by signed area. Reversing the negative paths makes
                // each region count +1, so NonZero unites curves drawn in opposite directions
                // instead of cancelling their overlap.
                if (!Clipper.IsPositive(path))
                {
                    path.Reverse();
                }
            }
            return ToCurves(Clipper.Union(paths, FillRule.NonZero), plane, tolerance);
        }

        // Region common to every curve.
        public static List<Curve> BooleanIntersection(List<Curve> curves, Plane plane, double tolerance)
        {
            var paths = ToPaths(curves, plane, tolerance);
            if (paths.Count == 0)
            {
                return new List<Curve>();
            }
            // With a single curve its own region comes back. Once an intermediate result is empty
            // it stays empty, so one curve disjoint from the rest empties the answer.
            var result = new Paths64 { paths[0] };
            for (var i = 1; i < paths.Count; i++)
            {
                result = Clipper.Intersect(result, new Paths64 { paths[i] }, FillRule.NonZero);
            }
            return ToCurves(result, plane, tolerance);
        }

        // Closed curves as integer paths in plane coordinates, one unit being the tolerance.
        internal static Paths64 ToPaths(IEnumerable<Curve> curves, Plane plane, double tolerance)
        {
            var paths = new Paths64();
            foreach (var curve in curves)
            {
                if (curve != null && ConvertCurveToPolyline(curve, tolerance, out var polyline))
                {
                    paths.Add(ToPath(polyline, plane, tolerance));
                }
            }
            return paths;
        }

        internal static Path64 ToPath(Polyline polyline, Plane plane, double tolerance)
        {
            var path = new Path64();
            // The closing point of a closed polyline repeats the first, and Clipper paths close
            // implicitly, so that point is skipped.
            var count = polyline.IsClosed ? polyline.Count - 1 : polyline.Count;
            for (var i = 0; i < count; i++)
            {
                plane.ClosestParameter(polyline[i], out var u, out var v);
                // Example: plane coordinate u = 1.234 with tolerance 0.01 gives 123.4, rounded to
                // 123.
                path.Add(new Point64((long)Math.Round(u / tolerance), (long)Math.Round(v / tolerance)));
            }
            return path;
        }

        internal static Polyline ToPolyline(Path64 path, Plane plane, double tolerance)
        {
            var points = path.Select(p => plane.PointAt(p.X * tolerance, p.Y * tolerance)).ToList();
            if (points.Count > 0)
            {
                // The first point is repeated so the Rhino polyline is closed again.
                points.Add(points[0]);
            }
            return new Polyline(points);
        }

        internal static List<Curve> ToCurves(Paths64 paths, Plane plane, double tolerance)
        {
            // Paths of two points or fewer enclose no area and are dropped.
            return paths.Where(p => p.Count > 2).Select(p => (Curve)new PolylineCurve(ToPolyline(p, plane, tolerance))).ToList();
        }
    }
}
