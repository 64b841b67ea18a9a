using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;

namespace ELDEREX
{
    /// <summary>Spheres and lines placed along a curve, each next centre at a given straight distance from the last.</summary>
    public static class SphereTools
    {
        // Centres at straight distances radiuses[i] from one another (the sphere around a centre passes through the
        // next centre); the list is cycled when wrap, else its last value is kept. The circles lie in planes parallel
        // to XY.
        public static List<Circle> CurveDivideDistances(Curve curve, List<double> radiuses, double tolerance, bool wrap)
        {
            var circles = new List<Circle>();
            var t = curve.Domain.T0;
            var center = curve.PointAtStart;
            for (var i = 0; i < 1000000; i++)
            {
                var r = RadiusAt(radiuses, i, wrap);
                circles.Add(new Circle(new Plane(center, Vector3d.XAxis, Vector3d.YAxis), r));
                if (r <= 0 || !NextAtDistance(curve, t, center, r, tolerance, 100, out t))
                {
                    break;
                }
                center = curve.PointAt(t);
            }
            return circles;
        }

        // Spheres that touch one after the other: the centres are radiuses[i] + radiuses[i + 1] apart.
        public static List<Circle> StringOfPearlsOnCurve(Curve curve, List<double> radiuses, double tolerance, int maxIterations, bool wrap)
        {
            var circles = new List<Circle>();
            var t = curve.Domain.T0;
            var center = curve.PointAtStart;
            for (var i = 0; i < 1000000; i++)
            {
                var r = RadiusAt(radiuses, i, wrap);
                circles.Add(new Circle(new Plane(center, Vector3d.XAxis, Vector3d.YAxis), r));
                var d = r + RadiusAt(radiuses, i + 1, wrap);
                if (d <= 0 || !NextAtDistance(curve, t, center, d, tolerance, maxIterations, out t))
                {
                    break;
                }
                center = curve.PointAt(t);
            }
            return circles;
        }

        // Lines along the curve: from the last point, the first length whose line stays within deviation of the curve
        // (checked at nDivisions points of the curve between its ends), else the last length; the rest of the curve
        // shorter than that length ends on the curve's end.
        public static List<Curve> DivideCurveWithLines(Curve curve, List<double> lengths, double deviation, double tolerance, double nDivisions)
        {
            var lines = new List<Curve>();
            var n = Math.Max(1, (int)Math.Round(nDivisions));
            var t = curve.Domain.T0;
            var start = curve.PointAtStart;
            for (var count = 0; count < 1000000; count++)
            {
                var found = false;
                var next = t;
                for (var k = 0; k < lengths.Count && !found; k++)
                {
                    if (lengths[k] <= tolerance || !NextAtDistance(curve, t, start, lengths[k], tolerance, 100, out var tk))
                    {
                        continue;
                    }
                    next = tk;
                    var line = new Line(start, curve.PointAt(tk));
                    found = Enumerable.Range(1, n).All(j => line.DistanceTo(curve.PointAt(t + (tk - t) * j / (n + 1.0)), true) <= deviation) || k == lengths.Count - 1;
                }
                if (!found)
                {
                    break;
                }
                var end = curve.PointAt(next);
                lines.Add(new LineCurve(start, end));
                t = next;
                start = end;
            }
            if (start.DistanceTo(curve.PointAtEnd) > tolerance && curve.Domain.T1 - t > 1e-12)
            {
                lines.Add(new LineCurve(start, curve.PointAtEnd));
            }
            return lines;
        }

        private static double RadiusAt(List<double> radiuses, int i, bool wrap)
        {
            if (radiuses.Count == 0)
            {
                return 0;
            }
            return wrap ? radiuses[i % radiuses.Count] : radiuses[Math.Min(i, radiuses.Count - 1)];
        }

        // First parameter after t where the curve is at the given distance from center: found on a sampling of the
        // curve, then by bisection until the distance is met within tolerance.
        internal static bool NextAtDistance(Curve curve, double t, Point3d center, double distance, double tolerance, int maxIterations, out double result)
        {
            result = t;
            var t1 = curve.Domain.T1;
            var length = curve.GetLength(new Interval(t, t1));
            if (length <= 0)
            {
                return false;
            }
            var samples = Math.Max(8, (int)Math.Min(200000, 8 * length / Math.Max(tolerance, distance * 0.05)));
            var a = t;
            for (var i = 1; i <= samples; i++)
            {
                var b = t + (t1 - t) * i / samples;
                if (curve.PointAt(b).DistanceTo(center) >= distance)
                {
                    for (var iteration = 0; iteration < Math.Max(1, maxIterations) && b - a > 1e-14; iteration++)
                    {
                        var m = 0.5 * (a + b);
                        var d = curve.PointAt(m).DistanceTo(center);
                        if (Math.Abs(d - distance) <= tolerance * 1e-6)
                        {
                            a = b = m;
                            break;
                        }
                        if (d < distance) a = m; else b = m;
                    }
                    result = 0.5 * (a + b);
                    return true;
                }
                a = b;
            }
            return false;
        }
    }
}
