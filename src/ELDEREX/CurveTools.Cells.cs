using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;

namespace ELDEREX
{
    public static partial class CurveTools
    {
        // Area of the strip between consecutive ribs (each quad measured by half the cross product of its diagonals).
        public static double AreaFromLines(List<Line> lines)
        {
            var area = 0.0;
            for (var i = 0; i + 1 < lines.Count; i++)
            {
                area += QuadArea(lines[i].From, lines[i].To, lines[i + 1].To, lines[i + 1].From);
            }
            return area;
        }

        // The strip between consecutive ribs, taken from tStart to tEnd on each rib, cut across into n cells of the same
        // measure: 0 area, 1 length of the border at tStart, 2 mean length of both borders (other modes: area).
        // Cell k runs from (k + shift) to (k + shift + width) cells along the strip; on a closed strip (first rib
        // equal to the last) cells wrap around, on an open one they stop at its end.
        public static List<Curve> LinesToCellsOfEqualArea(List<Line> lines, double tStart, double tEnd, int n, double shift, int mode, double width)
        {
            var cells = new List<Curve>();
            if (lines.Count < 2 || n < 1)
            {
                return cells;
            }
            var a = lines.Select(l => l.PointAt(tStart)).ToList();
            var b = lines.Select(l => l.PointAt(tEnd)).ToList();
            var quads = a.Count - 1;
            double Measure(int i, double f)
            {
                Point3d af = a[i] + f * (a[i + 1] - a[i]), bf = b[i] + f * (b[i + 1] - b[i]);
                switch (mode)
                {
                    case 1: return a[i].DistanceTo(af);
                    case 2: return 0.5 * (a[i].DistanceTo(af) + b[i].DistanceTo(bf));
                    default: return QuadArea(a[i], b[i], bf, af);
                }
            }
            var cumulative = new double[quads + 1];
            for (var i = 0; i < quads; i++)
            {
                cumulative[i + 1] = cumulative[i] + Measure(i, 1);
            }
            var total = cumulative[quads];
            var closed = lines[0].From.DistanceTo(lines[quads].From) < 1e-9 && lines[0].To.DistanceTo(lines[quads].To) < 1e-9;
            // Position along the strip (quad index + fraction) where the measure reaches s.
            double Locate(double s)
            {
                var i = 0;
                while (i < quads - 1 && cumulative[i + 1] < s) i++;
                var target = s - cumulative[i];
                double lo = 0, hi = 1;
                for (var k = 0; k < 50; k++)
                {
                    var mid = 0.5 * (lo + hi);
                    if (Measure(i, mid) < target) lo = mid; else hi = mid;
                }
                return i + 0.5 * (lo + hi);
            }
            Point3d At(List<Point3d> side, double u)
            {
                var i = Math.Min(quads - 1, (int)Math.Floor(u));
                return side[i] + (u - i) * (side[i + 1] - side[i]);
            }
            var step = total / n;
            for (var k = 0; k < n; k++)
            {
                var s0 = (k + shift) * step;
                var s1 = s0 + Math.Max(0, width) * step;
                var pieces = new List<(double, double)>();
                if (closed)
                {
                    s0 = ((s0 % total) + total) % total;
                    s1 = s0 + (s1 - (k + shift) * step);
                    if (s1 <= total) pieces.Add((s0, s1));
                    else
                    {
                        pieces.Add((s0, total));
                        pieces.Add((0, s1 - total));
                    }
                }
                else
                {
                    pieces.Add((Math.Max(0, s0), Math.Min(total, s1)));
                }
                var outline = new Polyline();
                var back = new List<Point3d>();
                foreach (var (p0, p1) in pieces)
                {
                    if (p1 <= p0) continue;
                    double u0 = Locate(p0), u1 = Locate(p1);
                    var inner = Enumerable.Range(1, quads).Where(j => j > u0 + 1e-9 && j < u1 - 1e-9).ToList();
                    outline.Add(At(a, u0));
                    outline.AddRange(inner.Select(j => a[j]));
                    outline.Add(At(a, u1));
                    back.Insert(0, At(b, u0));
                    back.InsertRange(0, inner.Select(j => b[j]).Reverse());
                    back.Insert(0, At(b, u1));
                }
                if (outline.Count < 2) continue;
                outline.AddRange(back);
                outline.Add(outline[0]);
                outline.DeleteShortSegments(1e-9);
                cells.Add(new PolylineCurve(outline));
            }
            return cells;
        }

        private static double QuadArea(Point3d p0, Point3d p1, Point3d p2, Point3d p3)
        {
            return 0.5 * Vector3d.CrossProduct(p2 - p0, p3 - p1).Length;
        }
    }
}
