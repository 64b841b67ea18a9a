using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;

namespace ELDEREX
{
    /// <summary>Gilbert tessellation on XY: the open curves grow from both ends at the same speed until they meet a curve.</summary>
    public static class GilbertTessellation
    {
        // Curves are projected on XY and made polylines within tolerance. Each end of an open curve grows along an
        // extension (0 straight along the end tangent, 1 an arc keeping the end's curvature, 2 an arc whose curvature
        // fades to nothing) up to ratio times the diagonal of the curves' bounding box; it stops where it meets a curve
        // or the trace that another end left there before it. Closed curves only stop the others. Returns each open
        // curve with its extensions, then the closed curves.
        public static List<Curve> GilbertTessellationOnPlaneXY(List<Curve> curves, int extensionType, double ratio, double tolerance)
        {
            tolerance = Math.Max(tolerance, 1e-9);
            var polylines = new List<Polyline>();
            foreach (var curve in curves)
            {
                if (curve != null && Clipper2Rhino.ConvertCurveToPolyline(curve, tolerance, out var polyline))
                {
                    polylines.Add(new Polyline(polyline.Select(p => new Point3d(p.X, p.Y, 0))));
                }
            }
            if (polylines.Count == 0)
            {
                return new List<Curve>();
            }
            var box = new BoundingBox(polylines.SelectMany(p => p));
            var maxLength = Math.Max(0, ratio) * box.Diagonal.Length;
            var open = polylines.Where(p => !p.IsClosed && p.Count > 1).ToList();
            // Rays: for each open polyline, its end then its start, each a path of points from the end outwards.
            var rays = new List<List<Point3d>>();
            foreach (var p in open)
            {
                rays.Add(Extension(p, extensionType, maxLength, tolerance));
                var reversed = new Polyline(p);
                reversed.Reverse();
                rays.Add(Extension(reversed, extensionType, maxLength, tolerance));
            }
            var events = new List<(double T, int Ray, int Blocker, double TBlocker, Point3d Point)>();
            for (var a = 0; a < rays.Count; a++)
            {
                foreach (var (t, _, point) in Crossings(rays[a], polylines, tolerance))
                {
                    events.Add((t, a, -1, 0, point));
                }
                for (var b = 0; b < rays.Count; b++)
                {
                    if (b == a) continue;
                    foreach (var (t, tb, point) in Crossings(rays[a], new List<Polyline> { new Polyline(rays[b]) }, tolerance))
                    {
                        if (tb < t) events.Add((t, a, b, tb, point));
                    }
                }
            }
            var stop = rays.Select(r => Length(r)).ToArray();
            var stopped = new bool[rays.Count];
            foreach (var e in events.OrderBy(e => e.T))
            {
                if (stopped[e.Ray] || e.T > stop[e.Ray]) continue;
                if (e.Blocker >= 0 && stop[e.Blocker] < e.TBlocker) continue;
                stop[e.Ray] = e.T;
                stopped[e.Ray] = true;
            }
            var result = new List<Curve>();
            for (var i = 0; i < open.Count; i++)
            {
                var end = Cut(rays[2 * i], stop[2 * i]);
                var start = Cut(rays[2 * i + 1], stop[2 * i + 1]);
                start.Reverse();
                var joined = new Polyline(start);
                joined.AddRange(open[i].Skip(1).Take(open[i].Count - 2));
                joined.AddRange(end);
                joined.DeleteShortSegments(tolerance / 100);
                result.Add(new PolylineCurve(joined));
            }
            result.AddRange(polylines.Where(p => p.IsClosed).Select(p => (Curve)new PolylineCurve(p)));
            return result;
        }

        // Points of an extension from the polyline's last point, in segments about a tenth of the length long.
        private static List<Point3d> Extension(Polyline polyline, int type, double length, double tolerance)
        {
            var n = polyline.Count;
            var end = polyline[n - 1];
            var direction = end - polyline[n - 2];
            direction.Unitize();
            var points = new List<Point3d> { end };
            var curvature = 0.0;
            if (type != 0 && n > 2)
            {
                // Signed curvature of the circle through the last three points.
                Point3d a = polyline[n - 3], b = polyline[n - 2];
                var cross = Vector3d.CrossProduct(b - a, end - b).Z;
                var product = a.DistanceTo(b) * b.DistanceTo(end) * a.DistanceTo(end);
                curvature = product > 1e-12 ? 2 * cross / product : 0;
            }
            if (curvature == 0 || length <= 0)
            {
                points.Add(end + length * direction);
                return points;
            }
            var steps = Math.Max(8, Math.Min(1000, (int)(length / Math.Max(tolerance, length / 1000))));
            var step = length / steps;
            var p = end;
            var angle = Math.Atan2(direction.Y, direction.X);
            for (var i = 0; i < steps; i++)
            {
                var k = type == 2 ? curvature * (1 - (i + 0.5) / steps) : curvature;
                angle += k * step;
                p += new Vector3d(Math.Cos(angle), Math.Sin(angle), 0) * step;
                points.Add(p);
            }
            return points;
        }

        private static double Length(List<Point3d> path)
        {
            var length = 0.0;
            for (var i = 1; i < path.Count; i++) length += path[i].DistanceTo(path[i - 1]);
            return length;
        }

        // The path cut at the given length along it.
        private static List<Point3d> Cut(List<Point3d> path, double length)
        {
            var result = new List<Point3d> { path[0] };
            var walked = 0.0;
            for (var i = 1; i < path.Count; i++)
            {
                var d = path[i].DistanceTo(path[i - 1]);
                if (walked + d >= length)
                {
                    if (d > 0) result.Add(path[i - 1] + (length - walked) / d * (path[i] - path[i - 1]));
                    break;
                }
                walked += d;
                result.Add(path[i]);
            }
            return result;
        }

        // Where the path crosses the polylines beyond its start: length along the path, length along the polyline.
        private static IEnumerable<(double, double, Point3d)> Crossings(List<Point3d> path, List<Polyline> others, double tolerance)
        {
            var along = 0.0;
            for (var i = 1; i < path.Count; i++)
            {
                Point3d a = path[i - 1], b = path[i];
                var ab = a.DistanceTo(b);
                foreach (var other in others)
                {
                    var otherAlong = 0.0;
                    for (var j = 1; j < other.Count; j++)
                    {
                        Point3d c = other[j - 1], d = other[j];
                        if (Intersect(a, b, c, d, out var s, out var u))
                        {
                            var t = along + s * ab;
                            if (t > tolerance) yield return (t, otherAlong + u * c.DistanceTo(d), a + s * (b - a));
                        }
                        otherAlong += c.DistanceTo(d);
                    }
                }
                along += ab;
            }
        }

        private static bool Intersect(Point3d a, Point3d b, Point3d c, Point3d d, out double s, out double u)
        {
            s = u = 0;
            double rx = b.X - a.X, ry = b.Y - a.Y, qx = d.X - c.X, qy = d.Y - c.Y;
            var den = rx * qy - ry * qx;
            if (Math.Abs(den) < 1e-15) return false;
            double wx = c.X - a.X, wy = c.Y - a.Y;
            s = (wx * qy - wy * qx) / den;
            u = (wx * ry - wy * rx) / den;
            return s >= 0 && s <= 1 && u >= 0 && u <= 1;
        }
    }
}
