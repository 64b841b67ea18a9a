using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;

namespace ELDEREX
{
    public static partial class CircleTools
    {
        // The largest circle is the frame of the pattern made by the others: each recursion maps the largest circle
        // onto every circle of the last generation (scaled, moved, turned to its plane when usePlane) and the pattern
        // with it. Circles smaller than minRadius are dropped; no new generation starts past maxNumber circles.
        public static List<Circle> RecursiveCircles(List<Circle> circles, int recursions, double minRadius, int maxNumber, bool usePlane)
        {
            var result = circles.Where(c => c.Radius >= minRadius).ToList();
            if (circles.Count < 2)
            {
                return result;
            }
            var reference = circles.OrderByDescending(c => c.Radius).First();
            var pattern = circles.Where(c => !c.Equals(reference)).ToList();
            var generation = pattern.Where(c => c.Radius >= minRadius).ToList();
            for (var level = 1; level < recursions && result.Count < maxNumber; level++)
            {
                var next = new List<Circle>();
                foreach (var target in generation)
                {
                    var scale = Transform.Scale(reference.Center, target.Radius / reference.Radius);
                    var move = usePlane ? Transform.PlaneToPlane(reference.Plane, target.Plane) : Transform.Translation(target.Center - reference.Center);
                    var xform = move * scale;
                    foreach (var c in pattern)
                    {
                        var copy = c;
                        copy.Transform(xform);
                        if (copy.Radius >= minRadius && result.Count + next.Count < maxNumber)
                        {
                            next.Add(copy);
                        }
                    }
                }
                result.AddRange(next);
                generation = next;
            }
            return result;
        }

        // Convex hull of circles: arcs of the circles that hold the support function in some direction, joined by
        // their common tangents. Circles off one plane are taken on the plane fitted to their centres.
        public static List<Curve> ConvexEnvelopFromCircles(List<Circle> circles)
        {
            var result = new List<Curve>();
            if (circles.Count == 0)
            {
                return result;
            }
            var plane = circles[0].Plane;
            if (circles.Count > 2 && Plane.FitPlaneToPoints(circles.Select(c => c.Center), out var fitted) == PlaneFitResult.Success)
            {
                plane = fitted;
            }
            plane.Origin = circles[0].Center;
            var discs = circles.Select(c =>
            {
                plane.ClosestParameter(c.Center, out var x, out var y);
                return (X: x, Y: y, R: c.Radius);
            }).ToList();
            double Support(int i, double a) => discs[i].X * Math.Cos(a) + discs[i].Y * Math.Sin(a) + discs[i].R;
            int Best(double a)
            {
                var best = 0;
                for (var i = 1; i < discs.Count; i++)
                {
                    if (Support(i, a) > Support(best, a) + 1e-12) best = i;
                }
                return best;
            }
            // Directions where the holder changes, found on a sampling and refined by bisection.
            var samples = Math.Max(3600, 200 * discs.Count);
            var runs = new List<(int Disc, double From, double To)>();
            var start = 0.0;
            var current = Best(0);
            for (var s = 1; s <= samples; s++)
            {
                var a = 2 * Math.PI * s / samples;
                var holder = s == samples ? Best(0) : Best(a);
                if (holder == current)
                {
                    continue;
                }
                double lo = 2 * Math.PI * (s - 1) / samples, hi = a;
                for (var k = 0; k < 60; k++)
                {
                    var m = 0.5 * (lo + hi);
                    if (Best(m) == current) lo = m; else hi = m;
                }
                runs.Add((current, start, 0.5 * (lo + hi)));
                start = 0.5 * (lo + hi);
                current = holder;
            }
            if (runs.Count == 0)
            {
                var only = circles[current];
                only.Plane = new Plane(only.Center, plane.XAxis, plane.YAxis);
                result.Add(new ArcCurve(only));
                return result;
            }
            // The first run and the one ending at 2 pi belong to the same disc.
            var first = runs[0];
            runs[0] = (first.Disc, start - 2 * Math.PI, first.To);
            Point3d PointOn(int i, double a) => plane.PointAt(discs[i].X + discs[i].R * Math.Cos(a), discs[i].Y + discs[i].R * Math.Sin(a));
            var hull = new PolyCurve();
            for (var i = 0; i < runs.Count; i++)
            {
                var run = runs[i];
                if (discs[run.Disc].R > 1e-12 && run.To - run.From > 1e-9)
                {
                    var circle = new Circle(new Plane(plane.PointAt(discs[run.Disc].X, discs[run.Disc].Y), plane.XAxis, plane.YAxis), discs[run.Disc].R);
                    hull.Append(new ArcCurve(new Arc(circle, new Interval(run.From, run.To))));
                }
                var next = runs[(i + 1) % runs.Count];
                var a = PointOn(run.Disc, run.To);
                var b = PointOn(next.Disc, run.To);
                if (a.DistanceTo(b) > 1e-9)
                {
                    hull.Append(new LineCurve(a, b));
                }
            }
            result.Add(hull);
            return result;
        }
    }
}
