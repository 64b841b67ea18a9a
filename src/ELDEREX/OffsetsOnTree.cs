using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;

namespace ELDEREX
{
    /// <summary>Repeated inward offsets of a planar region (outline and holes) kept as a tree, each offset under the
    /// one it came from, joined into a single line: by parallel bridges (Fermat like) or as a spiral.</summary>
    public class OffsetsOnTree
    {
        private readonly Plane plane;
        private readonly bool spiral;
        private readonly List<Polyline> loops = new List<Polyline>();
        private readonly List<int> levels = new List<int>();
        private readonly List<int> parents = new List<int>();
        private readonly List<bool> bridged = new List<bool>();
        private double bridgeWidth;
        private double searchDistance;

        // The offsets (closed, in 3D), and the bridges made by JoinPolylines.
        public List<Polyline> Offsets => loops.Select(l => PrintTools.Lift(l, plane)).ToList();
        public List<Polyline> Bridges { get; } = new List<Polyline>();

        // The first offset is half the distance inside the region (the middle of a print of that width), each next one
        // distance further, until nothing is left. Loops are smoothed by cutting their corners (smoothFactor in [0, 0.5[).
        public OffsetsOnTree(List<Polyline> polylines, double distance, double tolerance, bool spiral, double smoothFactor)
        {
            this.spiral = spiral;
            var region = polylines.Where(p => p != null && p.Count > 3).ToList();
            if (region.Count == 0 || distance <= 0)
            {
                return;
            }
            Plane.FitPlaneToPoints(region[0], out plane);
            var flat = region.Select(p => PrintTools.Flat(p, plane)).ToList();
            var level = PrintTools.OffsetLoops(flat, -0.5 * distance, tolerance / 100);
            var previous = new List<int>();
            for (var k = 0; level.Count > 0 && k < 100000; k++)
            {
                var current = new List<int>();
                foreach (var loop in level)
                {
                    var parent = previous.Count == 0 ? -1 : previous.OrderBy(p => Clipper2Rhino.LoopsDistance(loops[p], loop)).First();
                    current.Add(loops.Count);
                    loops.Add(loop);
                    levels.Add(k);
                    parents.Add(parent);
                    bridged.Add(false);
                }
                level = PrintTools.OffsetLoops(flat, -(k + 1.5) * distance, tolerance / 100);
                previous = current;
            }
            for (var i = 0; i < loops.Count; i++)
            {
                loops[i] = PrintTools.Smooth(loops[i], smoothFactor);
            }
        }

        // Each offset is bridged to the one it came from when they are at most searchDistance apart.
        public void MakeBridges(double printWidth, double bridgeWidth, double searchDistance)
        {
            this.bridgeWidth = bridgeWidth;
            this.searchDistance = searchDistance;
            for (var i = 0; i < loops.Count; i++)
            {
                bridged[i] = parents[i] >= 0 && Clipper2Rhino.LoopsDistance(loops[parents[i]], loops[i]) <= searchDistance;
            }
        }

        // The offsets joined by two parallel bridges, closest first, each to offsets of the level before or after it at
        // most the search distance away; as a spiral (along the tree), an offset and its deepest chain of children are run round one after the other (each
        // stopping a bridge width before its start and stepping in to the next), the other children spliced in.
        // Offsets not bridged stay apart.
        public List<Polyline> JoinPolylines(double tolerance)
        {
            var children = Enumerable.Range(0, loops.Count).ToLookup(i => bridged[i] ? parents[i] : -1);
            var depth = new int[loops.Count];
            foreach (var i in Enumerable.Range(0, loops.Count).OrderByDescending(i => levels[i]))
            {
                depth[i] = 1 + children[i].Select(c => depth[c]).DefaultIfEmpty(0).Max();
            }
            Polyline Fermat(int i, int except)
            {
                var joined = loops[i];
                foreach (var c in children[i].Where(c => c != except))
                {
                    if (Clipper2Rhino.SpliceLoops(joined, Fermat(c, -1), bridgeWidth, out var spliced, Bridges))
                    {
                        joined = spliced;
                    }
                }
                return joined;
            }
            Polyline Spiral(int i, Point3d from)
            {
                var next = children[i].OrderByDescending(c => depth[c]).DefaultIfEmpty(-1).First();
                var loop = new Polyline(Fermat(i, next));
                if (loop.ToPolylineCurve().ClosedCurveOrientation(Vector3d.ZAxis) == CurveOrientation.Clockwise)
                {
                    loop.Reverse();
                }
                var length = loop.Length;
                var start = PrintTools.LengthAt(loop, loop.ClosestParameter(from));
                var run = new Polyline(PrintTools.SubPolyline(loop, start, start + Math.Max(0.5 * length, length - bridgeWidth)));
                if (next >= 0)
                {
                    var inner = Spiral(next, run[run.Count - 1]);
                    Bridges.Add(new Polyline { run[run.Count - 1], inner[0] });
                    run.AddRange(inner);
                }
                return run;
            }
            var result = spiral ? children[-1].Select(r => Spiral(r, loops[r][0])).ToList()
                : PrintTools.JoinLoops(loops, bridgeWidth, searchDistance, Bridges, (i, j) => Math.Abs(levels[i] - levels[j]) == 1);
            for (var i = 0; i < Bridges.Count; i++)
            {
                Bridges[i] = PrintTools.Lift(Bridges[i], plane);
            }
            return result.Select(p =>
            {
                var lifted = PrintTools.Lift(p, plane);
                lifted.DeleteShortSegments(tolerance / 100);
                return lifted;
            }).ToList();
        }
    }
}
