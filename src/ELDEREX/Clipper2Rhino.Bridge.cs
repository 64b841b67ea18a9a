using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;

namespace ELDEREX
{
    public static partial class Clipper2Rhino
    {
        // Joins closed curves lying side by side or nested into as few closed paths as it can, for a single line
        // print: curves (projected on the plane) closer than factor * bridgeWidth are joined two by two, closest pairs
        // first, by opening both with a gap of bridgeWidth where they come closest and linking the gaps' ends with two
        // parallel bridges. Bridges gets a line for each bridge, across the gap at its middle.
        public static List<Curve> BridgeNestedPaths_Curve(List<Curve> curves, Plane plane, double tolerance, double factor, double bridgeWidth, ref List<Curve> bridges)
        {
            var loops = CurveTools.ConvertCurvesToPolyline(curves, tolerance).Select(p => ToPlane(p, plane)).Where(p => p.Count > 3).ToList();
            var pairs = new List<(double Distance, int A, int B)>();
            for (var i = 0; i < loops.Count; i++)
            {
                for (var j = i + 1; j < loops.Count; j++)
                {
                    var distance = ClosestPair(loops[i], loops[j]).Distance;
                    if (distance <= factor * bridgeWidth)
                    {
                        pairs.Add((distance, i, j));
                    }
                }
            }
            var owner = Enumerable.Range(0, loops.Count).ToArray();
            int Find(int i) => owner[i] == i ? i : owner[i] = Find(owner[i]);
            foreach (var (_, i, j) in pairs.OrderBy(p => p.Distance))
            {
                var (a, b) = (Find(i), Find(j));
                if (a == b || !Splice(loops[a], loops[b], bridgeWidth, out var joined, out var bridge))
                {
                    continue;
                }
                loops[a] = joined;
                loops[b] = null;
                owner[b] = a;
                bridges.Add(new LineCurve(plane.PointAt(bridge.From.X, bridge.From.Y), plane.PointAt(bridge.To.X, bridge.To.Y)));
            }
            return loops.Where(l => l != null).Select(l => (Curve)new PolylineCurve(l.Select(p => plane.PointAt(p.X, p.Y)))).ToList();
        }

        private static Polyline ToPlane(Polyline polyline, Plane plane)
        {
            var flat = new Polyline(polyline.Select(p =>
            {
                plane.ClosestParameter(p, out var u, out var v);
                return new Point3d(u, v, 0);
            }));
            if (flat.Count > 1 && flat[0].DistanceTo(flat[flat.Count - 1]) > 0)
            {
                flat.Add(flat[0]);
            }
            return flat;
        }

        // Parameters on a and b of their closest points, searched from the middles of the segments of each, then from
        // the vertices when these come strictly closer (a bridge away from corners where it can).
        private static (double Distance, double TA, double TB) ClosestPair(Polyline a, Polyline b)
        {
            var best = (Distance: double.MaxValue, TA: 0.0, TB: 0.0);
            foreach (var (from, to, swap) in new[] { (a, b, false), (b, a, true) })
            {
                var candidates = Enumerable.Range(0, from.SegmentCount).Select(i => i + 0.5).Concat(Enumerable.Range(0, from.Count).Select(i => (double)i));
                foreach (var t in candidates)
                {
                    var p = from.PointAt(t);
                    var u = to.ClosestParameter(p);
                    var d = to.PointAt(u).DistanceTo(p);
                    if (d < best.Distance - 1e-9)
                    {
                        best = swap ? (d, u, t) : (d, t, u);
                    }
                }
            }
            return best;
        }

        // One closed polyline: a from the far end of its gap all round to the near end, bridge to the nearest point of b,
        // b the long way round to its point nearest to a's far end, bridge back.
        private static bool Splice(Polyline a, Polyline b, double width, out Polyline joined, out Line bridge)
        {
            joined = null;
            var (_, ta, tb) = ClosestPair(a, b);
            var (lengthA, lengthB) = (a.Length, b.Length);
            bridge = new Line(a.PointAt(ta), b.PointAt(tb));
            if (width >= 0.5 * Math.Min(lengthA, lengthB))
            {
                return false;
            }
            var sa = PrintTools.LengthAt(a, ta);
            var nearEnd = PrintTools.PointAtLength(a, (sa - 0.5 * width + lengthA) % lengthA);
            var farEnd = PrintTools.PointAtLength(a, (sa + 0.5 * width) % lengthA);
            // b runs from its point nearest to a's near end to the one nearest to its far end, the long way round.
            var near = PrintTools.LengthAt(b, b.ClosestParameter(nearEnd));
            var run = (PrintTools.LengthAt(b, b.ClosestParameter(farEnd)) - near + lengthB) % lengthB;
            if (run < 0.5 * lengthB)
            {
                b = new Polyline(b);
                b.Reverse();
                (near, run) = (lengthB - near, lengthB - run);
            }
            joined = new Polyline(PrintTools.SubPolyline(a, sa + 0.5 * width, sa + 0.5 * width + lengthA - width));
            joined.AddRange(PrintTools.SubPolyline(b, near, near + run));
            joined.Add(joined[0]);
            return true;
        }
    }
}
