/*
 * Rasterizes a closed curve: it is sampled into a polygon in its plane, pixel centres on a grid
 * are tested against that polygon, and the edges between inside and outside pixels are chained
 * into loops, thinned to their turning corners and mapped back onto the plane.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;

namespace ELDEREX
{
    /// <summary>A closed planar curve turned into pixels: the outlines of the square pixels whose centre is inside it.</summary>
    public static class PolylineRaster
    {
        // Pixels of the given size on a grid over the curve's bounding rectangle in its plane; when that grid would
        // have more than max pixels the size grows until it has max. Returns the closed outlines (stairs of pixel
        // edges, straight runs joined) of the pixels inside, outer outlines and holes alike.
        public static List<Curve> CurveToRasterCurveObsolete(Curve curve, double size, double max)
        {
            var outlines = new List<Curve>();
            // A null or open curve gives no outlines.
            if (curve == null || !curve.IsClosed)
            {
                return outlines;
            }
            // A curve that is not planar is projected onto the world XY plane.
            if (!curve.TryGetPlane(out var plane))
            {
                plane = Plane.WorldXY;
            }
            // About four samples per pixel size along the curve, between 64 and 20000: length 10
            // with size 1 gives 40, raised to 64.
            var count = Math.Max(64, (int)Math.Ceiling(curve.GetLength() / Math.Max(size, 1e-9) * 4));
            curve.DivideByCount(Math.Min(count, 20000), true, out var division);
            var polygon = division.Select(p =>
            {
                plane.ClosestParameter(p, out var u, out var v);
                return (X: u, Y: v);
            }).ToList();
            double minX = polygon.Min(p => p.X), minY = polygon.Min(p => p.Y);
            double width = polygon.Max(p => p.X) - minX, height = polygon.Max(p => p.Y) - minY;
            size = Math.Max(size, 1e-9);
            // A max below 1 sets no cap; a 10 by 10 box at size 0.1 needs 10000 pixels, and with
            // max 2500 the size becomes sqrt(100 / 2500) = 0.2, a 50 by 50 grid.
            if (max >= 1 && width * height / (size * size) > max)
            {
                size = Math.Sqrt(width * height / max);
            }
            var nx = Math.Max(1, (int)Math.Ceiling(width / size));
            var ny = Math.Max(1, (int)Math.Ceiling(height / size));
            // A ring of false cells around the grid keeps every neighbour lookup in range and
            // gives border pixels their outer edges.
            var inside = new bool[nx + 2, ny + 2];
            for (var i = 0; i < nx; i++)
            {
                for (var j = 0; j < ny; j++)
                {
                    inside[i + 1, j + 1] = Inside(polygon, minX + (i + 0.5) * size, minY + (j + 0.5) * size);
                }
            }
            // directed pixel edges with the inside on their left, keyed by their start corner
            var next = new Dictionary<(int, int), List<(int, int)>>();
            void Add((int, int) a, (int, int) b)
            {
                if (!next.TryGetValue(a, out var list))
                {
                    next[a] = list = new List<(int, int)>();
                }
                list.Add(b);
            }
            for (var i = 1; i <= nx; i++)
            {
                for (var j = 1; j <= ny; j++)
                {
                    if (!inside[i, j])
                    {
                        continue;
                    }
                    // Corner (i, j) is the lower left corner of cell (i, j); each side facing an
                    // outside cell runs counter-clockwise around the pixel, so outer outlines turn
                    // counter-clockwise and holes clockwise.
                    if (!inside[i, j - 1]) Add((i, j), (i + 1, j));
                    if (!inside[i + 1, j]) Add((i + 1, j), (i + 1, j + 1));
                    if (!inside[i, j + 1]) Add((i + 1, j + 1), (i, j + 1));
                    if (!inside[i - 1, j]) Add((i, j + 1), (i, j));
                }
            }
            // Every corner has as many incoming as outgoing edges, so a walk using up edges can
            // only stop back at its start, and each edge is used once.
            while (next.Count > 0)
            {
                var start = next.Keys.First();
                var loop = new List<(int X, int Y)> { start };
                var current = start;
                while (true)
                {
                    var list = next[current];
                    var to = list[list.Count - 1];
                    list.RemoveAt(list.Count - 1);
                    if (list.Count == 0)
                    {
                        next.Remove(current);
                    }
                    current = to;
                    if (current == start)
                    {
                        break;
                    }
                    loop.Add(current);
                }
                // Keeps only the corners where the walk turns: for a = (1, 1), c = (2, 1), b = (3,
                // 1) the cross product is 0 and c is dropped.
                var corners = loop.Where((c, k) =>
                {
                    var a = loop[(k + loop.Count - 1) % loop.Count];
                    var b = loop[(k + 1) % loop.Count];
                    return (c.X - a.X) * (b.Y - c.Y) - (c.Y - a.Y) * (b.X - c.X) != 0;
                }).ToList();
                var polyline = new Polyline(corners.Select(c => plane.PointAt(minX + (c.X - 1) * size, minY + (c.Y - 1) * size)));
                polyline.Add(polyline[0]);
                outlines.Add(new PolylineCurve(polyline));
            }
            return outlines;
        }

        private static bool Inside(List<(double X, double Y)> polygon, double x, double y)
        {
            var inside = false;
            for (int i = 0, j = polygon.Count - 1; i < polygon.Count; j = i++)
            {
                // Even-odd ray casting: each polygon edge that straddles height y and crosses to
                // the right of x toggles the result; the straddle test keeps the denominator
                // nonzero.
                if ((polygon[i].Y > y) != (polygon[j].Y > y) && x < (polygon[j].X - polygon[i].X) * (y - polygon[i].Y) / (polygon[j].Y - polygon[i].Y) + polygon[i].X)
                {
                    inside = !inside;
                }
            }
            return inside;
        }
    }
}
