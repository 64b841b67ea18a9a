using System.Collections.Generic;
using System.Linq;
using Rhino.Collections;
using Rhino.Geometry;

namespace ELDEREX
{
    /// <summary>2D convex hull and smallest-area enclosing rectangle of points seen from above (XY plane, Z dropped).</summary>
    public static class MinimumBoundingRectangle
    {
        // Returns (convex hull, rectangle), both closed counter-clockwise polylines at Z = 0. The smallest rectangle
        // has a side on a hull edge (rotating calipers), so each hull edge direction is tried.
        public static (Polyline, Polyline) FindMinimumBoundingRectangle(Point3dList points)
        {
            var hull = ConvexHull(points.Select(p => new Point3d(p.X, p.Y, 0)).ToList());
            var rect = new Polyline();
            var best = double.MaxValue;
            for (var i = 0; i + 1 < hull.Count; i++)
            {
                var u = hull[i + 1] - hull[i];
                if (!u.Unitize()) continue;
                var v = new Vector3d(-u.Y, u.X, 0);
                double u0 = double.MaxValue, u1 = double.MinValue, v0 = double.MaxValue, v1 = double.MinValue;
                foreach (var p in hull)
                {
                    var d = p - hull[i];
                    u0 = System.Math.Min(u0, d * u);
                    u1 = System.Math.Max(u1, d * u);
                    v0 = System.Math.Min(v0, d * v);
                    v1 = System.Math.Max(v1, d * v);
                }
                var area = (u1 - u0) * (v1 - v0);
                if (area >= best) continue;
                best = area;
                var o = hull[i];
                rect = new Polyline { o + u * u0 + v * v0, o + u * u1 + v * v0, o + u * u1 + v * v1, o + u * u0 + v * v1, o + u * u0 + v * v0 };
            }
            if (hull.Count == 1)
            {
                rect = new Polyline(Enumerable.Repeat(hull[0], 5));
            }
            return (hull, rect);
        }

        // Andrew's monotone chain; the first point is repeated at the end.
        private static Polyline ConvexHull(List<Point3d> points)
        {
            var pts = points.Distinct().OrderBy(p => p.X).ThenBy(p => p.Y).ToList();
            if (pts.Count < 3)
            {
                var open = new Polyline(pts);
                if (pts.Count == 2) open.Add(pts[0]);
                return open;
            }
            double Cross(Point3d o, Point3d a, Point3d b) => (a.X - o.X) * (b.Y - o.Y) - (a.Y - o.Y) * (b.X - o.X);
            var hull = new List<Point3d>();
            foreach (var pass in new[] { pts, Enumerable.Reverse(pts).ToList() })
            {
                var start = hull.Count;
                foreach (var p in pass)
                {
                    while (hull.Count >= start + 2 && Cross(hull[hull.Count - 2], hull[hull.Count - 1], p) <= 0) hull.RemoveAt(hull.Count - 1);
                    hull.Add(p);
                }
                hull.RemoveAt(hull.Count - 1);
            }
            hull.Add(hull[0]);
            return new Polyline(hull);
        }
    }
}
