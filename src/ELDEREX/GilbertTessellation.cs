using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;

namespace ELDEREX
{
    /// <summary>
    /// Gilbert tessellations: rays grow from their start at their own velocity, all together, and each stops where it
    /// meets the trace of a ray that passed there before it (both stop when they arrive together); fixed curves (velocity
    /// infinite) are there from the start and never stop. Rays are polylines, met within the tolerance.
    /// </summary>
    public static class GilbertTessellation
    {
        private sealed class Ray
        {
            public List<Point3d> Points;
            public double[] Lengths;
            public double Velocity;
            public int Group;
            public double Stop;

            public Ray(IEnumerable<Point3d> points, double velocity, int group)
            {
                Points = points.ToList();
                Lengths = new double[Points.Count];
                for (var i = 1; i < Points.Count; i++) Lengths[i] = Lengths[i - 1] + Points[i].DistanceTo(Points[i - 1]);
                Velocity = velocity;
                Group = group;
                Stop = Lengths.Length > 0 ? Lengths[Lengths.Length - 1] : 0;
            }

            public double Time(double s) => double.IsPositiveInfinity(Velocity) ? 0 : s / Velocity;

            // The part from the start to the stop.
            public List<Point3d> Cut()
            {
                var result = new List<Point3d>();
                for (var i = 0; i < Points.Count; i++)
                {
                    if (Lengths[i] >= Stop)
                    {
                        if (i > 0) result.Add(Points[i - 1] + (Points[i] - Points[i - 1]) * ((Stop - Lengths[i - 1]) / (Lengths[i] - Lengths[i - 1])));
                        else result.Add(Points[0]);
                        break;
                    }
                    result.Add(Points[i]);
                }
                return result;
            }
        }

        // From each point (its closest mesh point), nRotations straightest geodesics of length maxL leaving at even
        // angles (turned by a random angle, seed) grow at velocity 1 and stop on each other's traces or on a naked edge.
        public static List<Curve> GilbertTessellationGeodesicOnMesh(Mesh mesh, List<Point3d> points, int nRotations, double maxL, int seed, double tolerance)
        {
            var random = new Random(seed);
            var n = Math.Max(1, nRotations);
            var angles = points.Select(_ => random.NextDouble() * 2 * Math.PI / n).Select(offset => Enumerable.Range(0, n).Select(k => offset + k * 2 * Math.PI / n).ToList()).ToList();
            var directions = points.Select(p => TangentFrame(mesh, p)[0]).ToList();
            return GeodesicRays(mesh, points, directions, angles, maxL, tolerance).SelectMany(r => r).ToList();
        }

        // Fans: from each point nRotations geodesics at angles evenly spread from its min to its max angle, measured from
        // its direction laid on the mesh; one list of curves for each point.
        public static List<List<Curve>> GilbertTessellationGeodesicOnMeshFan(Mesh mesh, List<Point3d> points, List<Vector3d> directions, List<double> minAngles,
            List<double> maxAngles, List<int> nRotations, double maxL, int seed, double tolerance)
        {
            var dirs = Tools.FillListRepeat(directions, points.Count, Vector3d.XAxis);
            var angles = points.Select((p, i) =>
            {
                var n = Math.Max(1, Math.Min(100, nRotations[i]));
                return Enumerable.Range(0, n).Select(k => n == 1 ? (minAngles[i] + maxAngles[i]) / 2 : minAngles[i] + k * (maxAngles[i] - minAngles[i]) / (n - 1)).ToList();
            }).ToList();
            return GeodesicRays(mesh, points, dirs, angles, maxL, tolerance);
        }

        private static List<List<Curve>> GeodesicRays(Mesh mesh, List<Point3d> points, List<Vector3d> directions, List<List<double>> angles, double maxL, double tolerance)
        {
            var geodesic = new GeodesicPath(mesh, false) { MaximumDistance = maxL, StopOnNakedEdge = true };
            var rays = new List<Ray>();
            var owners = new List<int>();
            for (var i = 0; i < points.Count; i++)
            {
                var frame = TangentFrame(mesh, points[i]);
                var d = directions[i] - (directions[i] * frame[2]) * frame[2];
                if (!d.Unitize()) d = frame[0];
                var side = Vector3d.CrossProduct(frame[2], d);
                foreach (var a in angles[i])
                {
                    var curve = geodesic.GeodesicCurve(points[i], Math.Cos(a) * d + Math.Sin(a) * side);
                    if (curve == null || !curve.TryGetPolyline(out var polyline) || polyline.Count < 2) continue;
                    rays.Add(new Ray(polyline, 1, i));
                    owners.Add(i);
                }
            }
            Grow(rays, tolerance);
            var result = points.Select(_ => new List<Curve>()).ToList();
            for (var r = 0; r < rays.Count; r++)
            {
                var cut = rays[r].Cut();
                if (cut.Count > 1 && rays[r].Stop > tolerance) result[owners[r]].Add(new PolylineCurve(cut));
            }
            return result;
        }

        // Curves laid on XY are extended at both ends by ratio times the diagonal of their bounding box: as lines (0), as
        // arcs keeping the end curvature (1) or smoothly, the curvature fading to 0 (2); the extensions grow at the curve's
        // velocity and stop on the curves and on each other. Each result: start extension, curve, end extension.
        public static List<Curve> GilbertTessellation3D(List<Curve> curves, List<double> velocities, int extension, double ratio, double tolerance)
        {
            var bodies = curves.Where(c => c != null).Select(c => Flat(c)).Where(p => p.Count > 1).ToList();
            var speed = Tools.FillListRepeatLast(velocities, bodies.Count, 1.0);
            var box = new BoundingBox(bodies.SelectMany(b => b));
            var length = ratio * box.Diagonal.Length;
            var rays = new List<Ray>();
            for (var i = 0; i < bodies.Count; i++)
            {
                var reversed = Enumerable.Reverse(bodies[i]).ToList();
                rays.Add(new Ray(Extension(reversed, length, extension), speed[i], i));
                rays.Add(new Ray(Extension(bodies[i], length, extension), speed[i], i));
            }
            var all = rays.Concat(bodies.Select((b, i) => new Ray(b, double.PositiveInfinity, i))).ToList();
            Grow(all, tolerance);
            var result = new List<Curve>();
            for (var i = 0; i < bodies.Count; i++)
            {
                var points = Enumerable.Reverse(rays[2 * i].Cut()).ToList();
                points.AddRange(bodies[i].Skip(1));
                points.AddRange(rays[2 * i + 1].Cut().Skip(1));
                result.Add(new PolylineCurve(points));
            }
            return result;
        }

        // The same on XY with every extension at velocity 1; closed curves are not extended, they only stop the others.
        // Each open curve with its extensions, then the closed curves.
        public static List<Curve> GilbertTessellationOnPlaneXY(List<Curve> curves, int extension, double ratio, double tolerance)
        {
            var bodies = curves.Where(c => c != null).Select(c => Flat(c)).Where(p => p.Count > 1).ToList();
            if (bodies.Count == 0)
            {
                return new List<Curve>();
            }
            var length = Math.Max(0, ratio) * new BoundingBox(bodies.SelectMany(b => b)).Diagonal.Length;
            var open = Enumerable.Range(0, bodies.Count).Where(i => bodies[i][0].DistanceTo(bodies[i][bodies[i].Count - 1]) > tolerance).ToList();
            var rays = new List<Ray>();
            foreach (var i in open)
            {
                rays.Add(new Ray(Extension(Enumerable.Reverse(bodies[i]).ToList(), length, extension), 1, i));
                rays.Add(new Ray(Extension(bodies[i], length, extension), 1, i));
            }
            Grow(rays.Concat(bodies.Select((b, i) => new Ray(b, double.PositiveInfinity, i))).ToList(), tolerance);
            var result = new List<Curve>();
            for (var k = 0; k < open.Count; k++)
            {
                var points = Enumerable.Reverse(rays[2 * k].Cut()).ToList();
                points.AddRange(bodies[open[k]].Skip(1));
                points.AddRange(rays[2 * k + 1].Cut().Skip(1));
                result.Add(new PolylineCurve(points));
            }
            result.AddRange(Enumerable.Range(0, bodies.Count).Except(open).Select(i => (Curve)new PolylineCurve(bodies[i])));
            return result;
        }

        // The curve as points on XY (a polyline's own points, else 64 segments).
        private static List<Point3d> Flat(Curve curve)
        {
            var points = curve.TryGetPolyline(out var polyline) ? polyline.ToList()
                : Enumerable.Range(0, 65).Select(k => curve.PointAt(curve.Domain.ParameterAt(k / 64.0))).ToList();
            return points.Select(p => new Point3d(p.X, p.Y, 0)).ToList();
        }

        // Path of the given length leaving the last point of the points, heading on as the last segment does, turning at
        // the curvature of the last three points (kept, fading to 0, or none).
        private static List<Point3d> Extension(List<Point3d> points, double length, int style)
        {
            var n = points.Count;
            Point3d c = points[n - 1], b = points[n - 2];
            var curvature = 0.0;
            if (n > 2 && style > 0)
            {
                var a = points[n - 3];
                var cross = (b.X - a.X) * (c.Y - b.Y) - (b.Y - a.Y) * (c.X - b.X);
                var denominator = a.DistanceTo(b) * b.DistanceTo(c) * a.DistanceTo(c);
                curvature = denominator > 0 ? 2 * cross / denominator : 0;
            }
            var heading = Math.Atan2(c.Y - b.Y, c.X - b.X);
            var steps = style == 0 ? 1 : 32;
            var step = length / steps;
            var result = new List<Point3d> { c };
            var p = c;
            for (var k = 0; k < steps; k++)
            {
                var kappa = style == 2 ? curvature * (1 - (k + 0.5) / steps) : curvature;
                var h = heading + kappa * step / 2;
                p += new Vector3d(Math.Cos(h), Math.Sin(h), 0) * step;
                heading += kappa * step;
                result.Add(p);
            }
            return result;
        }

        // Mesh normal at the closest point of p, with two unit vectors square to it: [0], [1], normal [2].
        private static Vector3d[] TangentFrame(Mesh mesh, Point3d p)
        {
            var normal = MeshTools.NormalAtClosestPoint(mesh, p);
            var x = Tools.LateralUnitVector(new Vector3f((float)normal.X, (float)normal.Y, (float)normal.Z));
            return new[] { x, Vector3d.CrossProduct(normal, x), normal };
        }

        // All meetings of two rays' segments, taken in the order of the time the later one arrives there.
        private static void Grow(List<Ray> rays, double tolerance)
        {
            var events = new List<(double time, int later, double sLater, int earlier, double sEarlier, bool together)>();
            for (var i = 0; i < rays.Count; i++)
            {
                for (var j = i + 1; j < rays.Count; j++)
                {
                    Ray a = rays[i], b = rays[j];
                    if (double.IsPositiveInfinity(a.Velocity) && double.IsPositiveInfinity(b.Velocity)) continue;
                    for (var u = 1; u < a.Points.Count; u++)
                    {
                        for (var v = 1; v < b.Points.Count; v++)
                        {
                            if (!Meet(a.Points[u - 1], a.Points[u], b.Points[v - 1], b.Points[v], tolerance, out var ta, out var tb)) continue;
                            var sa = a.Lengths[u - 1] + ta * (a.Lengths[u] - a.Lengths[u - 1]);
                            var sb = b.Lengths[v - 1] + tb * (b.Lengths[v] - b.Lengths[v - 1]);
                            // Rays of one origin (or a curve and its own extensions) meet where they start.
                            if (a.Group == b.Group && (sa <= tolerance || double.IsPositiveInfinity(a.Velocity)) && (sb <= tolerance || double.IsPositiveInfinity(b.Velocity))) continue;
                            double timeA = a.Time(sa), timeB = b.Time(sb);
                            var together = Math.Abs(timeA - timeB) <= 1e-12;
                            events.Add(timeA >= timeB ? (timeA, i, sa, j, sb, together) : (timeB, j, sb, i, sa, together));
                        }
                    }
                }
            }
            foreach (var e in events.OrderBy(e => e.time))
            {
                Ray later = rays[e.later], earlier = rays[e.earlier];
                if (later.Stop <= e.sLater || earlier.Stop < e.sEarlier || double.IsPositiveInfinity(later.Velocity)) continue;
                later.Stop = e.sLater;
                if (e.together && !double.IsPositiveInfinity(earlier.Velocity)) earlier.Stop = e.sEarlier;
            }
        }

        // Closest points of two segments nearer than the tolerance: their parameters in [0, 1].
        private static bool Meet(Point3d p0, Point3d p1, Point3d q0, Point3d q1, double tolerance, out double s, out double t)
        {
            s = t = 0;
            Vector3d d1 = p1 - p0, d2 = q1 - q0, r = p0 - q0;
            double a = d1 * d1, e = d2 * d2, f = d2 * r;
            if (a <= 0 || e <= 0) return false;
            double c = d1 * r, b = d1 * d2, denominator = a * e - b * b;
            s = denominator > 1e-14 * a * e ? Math.Max(0, Math.Min(1, (b * f - c * e) / denominator)) : 0;
            t = (b * s + f) / e;
            if (t < 0) { t = 0; s = Math.Max(0, Math.Min(1, -c / a)); }
            else if (t > 1) { t = 1; s = Math.Max(0, Math.Min(1, (b - c) / a)); }
            return (p0 + d1 * s).DistanceTo(q0 + d2 * t) <= tolerance;
        }
    }
}
