using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;

namespace ELDEREX
{
    /// <summary>A closed mesh cage made by extruding a closed polyline on a surface, to morph objects with.</summary>
    public static class MeshCage
    {
        // The polyline's corners go to their closest points on the surface (a grid search over the surface's domain,
        // then maxIterations refinements halving the step; 0 takes 20) and are extruded along the surface normal, turned
        // towards the polyline's side, by ratio times the polyline's mean side length (by ratio itself when isRatio is
        // false: an offset distance). Without a surface the polyline is extruded along the normal of its plane. The
        // bottom and top are the polyline's outline triangulated by ear clipping in its plane; the sides are quads: a
        // closed mesh.
        public static Mesh GetCage(Polyline polyline, Surface surface, double ratio, int maxIterations, bool isRatio)
        {
            var points = polyline.ToList();
            if (points.Count > 1 && points[0].DistanceTo(points[points.Count - 1]) < 1e-9) points.RemoveAt(points.Count - 1);
            if (points.Count < 3 || Plane.FitPlaneToPoints(points, out var plane) != PlaneFitResult.Success) return null;
            var n = points.Count;
            var height = isRatio ? ratio * Enumerable.Range(0, n).Average(i => points[i].DistanceTo(points[(i + 1) % n])) : ratio;
            var bottom = new Point3d[n];
            var top = new Point3d[n];
            for (var i = 0; i < n; i++)
            {
                var normal = plane.ZAxis;
                bottom[i] = points[i];
                if (surface != null)
                {
                    bottom[i] = ClosestPoint(surface, points[i], maxIterations <= 0 ? 20 : maxIterations, out var u, out var v);
                    normal = surface.NormalAt(u, v);
                    if ((points[i] - bottom[i]) * normal < 0) normal = -normal;
                }
                top[i] = bottom[i] + normal * height;
            }
            // Triangles of the outline, turned so that the bottom faces away from the top.
            var flat = points.Select(p => { plane.ClosestParameter(p, out var s, out var t); return new Point2d(s, t); }).ToList();
            var triangles = EarClip(flat);
            var wound = Enumerable.Range(0, n).Sum(i => flat[i].X * flat[(i + 1) % n].Y - flat[(i + 1) % n].X * flat[i].Y) > 0;
            var up = top.Zip(bottom, (t, b) => t - b).Aggregate(Vector3d.Zero, (a, b) => a + b);
            var ccw = up * plane.ZAxis >= 0;
            var cage = new Mesh();
            cage.Vertices.AddVertices(bottom);
            cage.Vertices.AddVertices(top);
            foreach (var (a, b, c) in triangles)
            {
                if (ccw)
                {
                    cage.Faces.AddFace(a, c, b);
                    cage.Faces.AddFace(a + n, b + n, c + n);
                }
                else
                {
                    cage.Faces.AddFace(a, b, c);
                    cage.Faces.AddFace(a + n, c + n, b + n);
                }
            }
            for (var i = 0; i < n; i++)
            {
                var j = (i + 1) % n;
                if (ccw == wound) cage.Faces.AddFace(i, j, j + n, i + n);
                else cage.Faces.AddFace(j, i, i + n, j + n);
            }
            cage.Normals.ComputeNormals();
            return cage;
        }

        private static Point3d ClosestPoint(Surface surface, Point3d point, int iterations, out double u, out double v)
        {
            Interval du = surface.Domain(0), dv = surface.Domain(1);
            const int grid = 32;
            double bu = du.Min, bv = dv.Min, best = double.MaxValue;
            for (var i = 0; i <= grid; i++)
            {
                for (var j = 0; j <= grid; j++)
                {
                    double su = du.ParameterAt((double)i / grid), sv = dv.ParameterAt((double)j / grid);
                    var d = surface.PointAt(su, sv).DistanceToSquared(point);
                    if (d < best) (best, bu, bv) = (d, su, sv);
                }
            }
            double hu = du.Length / grid, hv = dv.Length / grid;
            for (var k = 0; k < iterations; k++)
            {
                var moved = true;
                while (moved)
                {
                    moved = false;
                    foreach (var (a, b) in new[] { (1, 0), (-1, 0), (0, 1), (0, -1), (1, 1), (1, -1), (-1, 1), (-1, -1) })
                    {
                        double su = Math.Min(du.Max, Math.Max(du.Min, bu + a * hu)), sv = Math.Min(dv.Max, Math.Max(dv.Min, bv + b * hv));
                        var d = surface.PointAt(su, sv).DistanceToSquared(point);
                        if (d < best - 1e-18)
                        {
                            (best, bu, bv) = (d, su, sv);
                            moved = true;
                        }
                    }
                }
                hu /= 2;
                hv /= 2;
            }
            u = bu;
            v = bv;
            return surface.PointAt(u, v);
        }

        // Counter-clockwise triangles of a simple polygon (its own winding is found from its signed area).
        private static List<(int, int, int)> EarClip(List<Point2d> p)
        {
            double Cross(Point2d a, Point2d b, Point2d c) => (b.X - a.X) * (c.Y - a.Y) - (b.Y - a.Y) * (c.X - a.X);
            var area = Enumerable.Range(0, p.Count).Sum(i => p[i].X * p[(i + 1) % p.Count].Y - p[(i + 1) % p.Count].X * p[i].Y);
            var ring = Enumerable.Range(0, p.Count).ToList();
            if (area < 0) ring.Reverse();
            var triangles = new List<(int, int, int)>();
            var guard = 0;
            while (ring.Count > 3 && guard++ < 10000)
            {
                var clipped = false;
                for (var k = 0; k < ring.Count && !clipped; k++)
                {
                    int a = ring[(k + ring.Count - 1) % ring.Count], b = ring[k], c = ring[(k + 1) % ring.Count];
                    if (Cross(p[a], p[b], p[c]) <= 0) continue;
                    if (ring.Any(i => i != a && i != b && i != c && Cross(p[a], p[b], p[i]) >= 0 && Cross(p[b], p[c], p[i]) >= 0 && Cross(p[c], p[a], p[i]) >= 0)) continue;
                    triangles.Add((a, b, c));
                    ring.RemoveAt(k);
                    clipped = true;
                }
                if (!clipped) break;
            }
            if (ring.Count == 3) triangles.Add((ring[0], ring[1], ring[2]));
            return triangles;
        }
    }
}
