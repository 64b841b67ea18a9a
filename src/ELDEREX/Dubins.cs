using System;
using System.Collections.Generic;
using Rhino.Geometry;

namespace ELDEREX
{
    /// <summary>Dubins paths Circle-Straight-Circle between two points with directions, a radius of turn at each end.</summary>
    public static class Dubins
    {
        // The four CSC paths (L = left turn, R = right turn seen from the plane's normal, turned to world Z; first letter at
        // the start), in the plane holding the start, its direction and the arrival; the arrival direction is projected
        // in that plane. A path that cannot be made
        // (circles too close for its tangent) is null.
        public static void DubinsCSC(Point3d p1, Vector3d v1, double r1, Point3d p2, Vector3d v2, double r2, out Curve LR, out Curve RL, out Curve RR, out Curve LL)
        {
            var normal = Vector3d.CrossProduct(v1, p2 - p1);
            if (!normal.Unitize())
            {
                normal = Vector3d.CrossProduct(v1, v2);
                if (!normal.Unitize())
                {
                    normal = Vector3d.ZAxis;
                    if (!Vector3d.CrossProduct(v1, normal).Unitize()) normal = Vector3d.XAxis;
                }
            }
            if (normal * Vector3d.ZAxis < 0)
            {
                normal = -normal;
            }
            var d1 = v1 - (v1 * normal) * normal;
            var d2 = v2 - (v2 * normal) * normal;
            d1.Unitize();
            d2.Unitize();
            LR = Path(p1, d1, r1, 1, p2, d2, r2, -1, normal);
            RL = Path(p1, d1, r1, -1, p2, d2, r2, 1, normal);
            RR = Path(p1, d1, r1, -1, p2, d2, r2, -1, normal);
            LL = Path(p1, d1, r1, 1, p2, d2, r2, 1, normal);
        }

        // Shortest CSC path between consecutive points; the direction at a point is the one from its previous to its
        // next point, the first one goes to the second point (open path) and the last one is the given direction.
        public static List<Curve> DubinsFromPoints(List<Point3d> points, double radius, bool closed, Vector3d lastDirection)
        {
            var n = points.Count;
            var directions = new Vector3d[n];
            for (var i = 0; i < n; i++)
            {
                var previous = i > 0 ? points[i - 1] : closed ? points[n - 1] : points[i];
                var next = i < n - 1 ? points[i + 1] : closed ? points[0] : points[i];
                directions[i] = next - previous;
            }
            if (!closed)
            {
                directions[n - 1] = lastDirection;
            }
            var paths = new List<Curve>();
            var segments = closed ? n : n - 1;
            for (var i = 0; i < segments; i++)
            {
                var j = (i + 1) % n;
                DubinsCSC(points[i], directions[i], radius, points[j], directions[j], radius, out var lr, out var rl, out var rr, out var ll);
                Curve shortest = null;
                foreach (var c in new[] { lr, rl, rr, ll })
                {
                    if (c != null && (shortest == null || c.GetLength() < shortest.GetLength())) shortest = c;
                }
                if (shortest != null) paths.Add(shortest);
            }
            return paths;
        }

        // s = +1 turns left (counter-clockwise around the normal), -1 right. For a turn s around centre c, the point
        // where the motion has direction d is c - s r (normal x d); the line joins such points on both circles.
        private static Curve Path(Point3d p1, Vector3d d1, double r1, int s1, Point3d p2, Vector3d d2, double r2, int s2, Vector3d normal)
        {
            var c1 = p1 + s1 * r1 * Vector3d.CrossProduct(normal, d1);
            var c2 = p2 + s2 * r2 * Vector3d.CrossProduct(normal, d2);
            var between = c2 - c1;
            var distance = between.Length;
            var k = s2 * r2 - s1 * r1;
            if (distance < 1e-12 || Math.Abs(k) > distance)
            {
                return null;
            }
            var u = between / distance;
            var w = Vector3d.CrossProduct(normal, u);
            var a = k / distance;
            var side = a * u + Math.Sqrt(Math.Max(0, 1 - a * a)) * w;
            var t1 = c1 - s1 * r1 * side;
            var t2 = c2 - s2 * r2 * side;
            var path = new PolyCurve();
            AppendArc(path, c1, r1, p1, t1, s1, normal);
            if (t1.DistanceTo(t2) > 1e-9) path.Append(new Line(t1, t2));
            AppendArc(path, c2, r2, t2, p2, s2, normal);
            return path.SegmentCount > 0 ? path : new PolylineCurve(new[] { p1, p2 });
        }

        private static void AppendArc(PolyCurve path, Point3d center, double radius, Point3d from, Point3d to, int s, Vector3d normal)
        {
            var x = from - center;
            x.Unitize();
            var y = s * Vector3d.CrossProduct(normal, x);
            var plane = new Plane(center, x, y);
            var v = to - center;
            var angle = Math.Atan2(v * y, v * x);
            if (angle < 0) angle += 2 * Math.PI;
            if (angle * radius > 1e-9 && angle < 2 * Math.PI - 1e-9)
            {
                path.Append(new Arc(plane, radius, angle));
            }
        }
    }
}
