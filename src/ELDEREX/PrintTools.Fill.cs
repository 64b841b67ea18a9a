using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Clipper2Lib;
using Grasshopper;
using Grasshopper.Kernel.Data;
using Rhino.Geometry;

namespace ELDEREX
{
    public static partial class PrintTools
    {
        // Regions of closed planar curves as polylines (outline first, then its holes) with their planes, and for each
        // region the open curves lying in its plane.
        public static void SortClosedPlanarCurves3DToPolylines(List<Curve> curves, double tolerance, double angleTolerance, out List<List<Curve>> isolatedCurvesPerPlane, out List<List<Polyline>> sortedPolylines, out List<Plane> planes)
        {
            var regions = SortRegions(curves, tolerance, angleTolerance);
            sortedPolylines = regions.Select(r => r.Polylines).ToList();
            planes = regions.Select(r => r.Plane).ToList();
            isolatedCurvesPerPlane = regions.Select(r => curves.Where(c => c != null && !c.IsClosed
                && new[] { c.PointAtStart, c.PointAtEnd, c.PointAt(c.Domain.Mid) }.All(p => Math.Abs(r.Plane.DistanceTo(p)) <= Math.Max(tolerance, 1e-9))).ToList()).ToList();
        }

        // A single line filling each region of the closed planar curves (open curves in a region's plane give the
        // direction of its pattern, else the world X axis). Pattern 0: lines, 1: zigzags, 2: sinus (dX the length and
        // dY the height of a wave), each print width apart (square to the wave at its steepest), run in pairs into
        // closed loops along the region's border; 3: a spiral of offsets. With border curves (and extraBorders more)
        // the region is first run round. The closed loops are joined by parallel bridges of bridgeWidth when at most
        // searchDistance apart (plus half a wave's height, by which waves keep off the border), into one closed polyline
        // when all could be joined. Corners cut by smoothFactor if smooth.
        public static void ContinuousFill(List<Curve> curves, List<Curve> directionCurves, double tolerance, double angleTolerance, double printWidth, double bridgeWidth, double searchDistance,
            double smoothFactor, bool smooth, double dX, double dY, int pattern, bool useBorders, bool parallel, int extraBorders, int seamIndex,
            out DataTree<Polyline> polylines, out DataTree<Plane> planes, out DataTree<Polyline> closedPatterns, out DataTree<Polyline> openedPatterns, out DataTree<Polyline> bridges, out DataTree<Polyline> singleLines)
        {
            SortClosedPlanarCurves3DToPolylines(curves, tolerance, angleTolerance, out var isolated, out var regions, out var regionPlanes);
            var results = new (List<Polyline> Closed, List<Polyline> Opened, List<Polyline> Bridges, List<Polyline> Single)[regions.Count];
            void Fill(int i)
            {
                var guides = isolated[i].Concat(directionCurves ?? new List<Curve>()).ToList();
                results[i] = FillRegion(regions[i], regionPlanes[i], guides, tolerance, printWidth, bridgeWidth, searchDistance, smooth ? smoothFactor : 0.0, dX, dY, pattern, useBorders, extraBorders, seamIndex);
            }
            if (parallel)
            {
                Parallel.For(0, regions.Count, Fill);
            }
            else
            {
                for (var i = 0; i < regions.Count; i++) Fill(i);
            }
            polylines = Tools.ListOfListsToDataTree(regions);
            planes = Tools.ListToDataTree(regionPlanes);
            closedPatterns = Tools.ListOfListsToDataTree(results.Select(r => r.Closed).ToList());
            openedPatterns = Tools.ListOfListsToDataTree(results.Select(r => r.Opened).ToList());
            bridges = Tools.ListOfListsToDataTree(results.Select(r => r.Bridges).ToList());
            singleLines = Tools.ListOfListsToDataTree(results.Select(r => r.Single).ToList());
        }

        private static (List<Polyline>, List<Polyline>, List<Polyline>, List<Polyline>) FillRegion(List<Polyline> region, Plane plane, List<Curve> guides, double tolerance, double printWidth, double bridgeWidth,
            double searchDistance, double smoothFactor, double dX, double dY, int pattern, bool useBorders, int extraBorders, int seamIndex)
        {
            if (pattern == 3)
            {
                var tool = new OffsetsOnTree(region, printWidth, tolerance, true, smoothFactor);
                tool.MakeBridges(printWidth, bridgeWidth, searchDistance);
                var spiral = tool.JoinPolylines(tolerance);
                return (tool.Offsets, new List<Polyline>(), tool.Bridges, spiral);
            }
            var flat = region.Select(p => Flat(p, plane)).ToList();
            var loops = new List<Polyline>();
            var inset = 0.5 * printWidth;
            for (var k = 0; useBorders && k <= Math.Max(0, extraBorders); k++, inset += printWidth)
            {
                loops.AddRange(OffsetLoops(flat, -inset, tolerance));
            }
            var area = OffsetLoops(flat, -inset, tolerance);
            var guide = guides.FirstOrDefault();
            var ends = Flat(guide == null ? new Polyline { plane.Origin, plane.Origin + Vector3d.XAxis } : new Polyline { guide.PointAtStart, guide.PointAtEnd }, plane);
            var direction = ends[1] - ends[0];
            if (!direction.Unitize())
            {
                direction = new Vector3d(1, 0, 0);
            }
            if (pattern == 1 || pattern == 2)
            {
                area = OffsetLoops(area, -0.5 * Math.Abs(dY), tolerance);
            }
            var pieces = PatternPieces(area, direction, printWidth, dX, dY, pattern, tolerance);
            var opened = pieces.SelectMany(p => p).ToList();
            var single = new List<Polyline>();
            loops.AddRange(PairPieces(pieces, area, single));
            loops = loops.Select(l => Smooth(l, smoothFactor)).ToList();
            var bridges = new List<Polyline>();
            var joined = JoinLoops(loops, bridgeWidth, searchDistance + (pattern == 1 || pattern == 2 ? 0.5 * Math.Abs(dY) : 0.0), bridges);
            if (seamIndex > 0)
            {
                joined = joined.Select(l => Reseat(l, seamIndex)).ToList();
            }
            single.InsertRange(0, joined);
            List<Polyline> Up(List<Polyline> list) => list.Select(p => Lift(p, plane)).ToList();
            return (Up(loops), Up(opened), Up(bridges), Up(single));
        }

        // Pattern lines across the area, in an even number so that they pair, clipped by the area, each piece made a
        // wave for zigzags and sinus (in phase from line to line, flat at its ends, which stay on the area's border):
        // for each line its pieces, running along the direction, in order. Waves keep inside the area, half their
        // height in from its border.
        private static List<List<Polyline>> PatternPieces(List<Polyline> area, Vector3d direction, double printWidth, double dX, double dY, int pattern, double tolerance)
        {
            var normal = new Vector3d(-direction.Y, direction.X, 0);
            var points = area.SelectMany(l => l).ToList();
            var result = new List<List<Polyline>>();
            if (points.Count == 0)
            {
                return result;
            }
            var ys = points.Select(p => (Vector3d)p * normal).ToList();
            var xs = points.Select(p => (Vector3d)p * direction).ToList();
            var wave = pattern == 1 || pattern == 2;
            var half = wave ? 0.5 * Math.Abs(dY) : 0.0;
            var period = Math.Max(Math.Abs(dX), 4 * tolerance);
            var slope = pattern == 1 ? 2 * Math.Abs(dY) / period : pattern == 2 ? Math.PI * Math.Abs(dY) / period : 0.0;
            var spacing = printWidth * Math.Sqrt(1 + slope * slope);
            var (y0, y1) = (ys.Min() + tolerance, ys.Max() - tolerance);
            var count = y1 > y0 ? (int)Math.Ceiling((y1 - y0) / spacing) + 1 : 1;
            count += count % 2;
            var step = count > 1 ? (y1 - y0) / (count - 1) : 0.0;
            var (x0, x1) = (xs.Min() - 1, xs.Max() + 1);
            var clip = new Paths64(area.Select(l => ToPath64(l, tolerance)));
            var samples = pattern == 1 ? 2 : Math.Max(8, (int)Math.Ceiling(Math.PI / Math.Acos(Math.Max(-1, 1 - tolerance / Math.Max(half, tolerance)))));
            double Wave(double x)
            {
                var phase = x / period - Math.Floor(x / period);
                return pattern == 1 ? half * (phase < 0.5 ? 4 * phase - 1 : 3 - 4 * phase) : half * Math.Sin(2 * Math.PI * phase);
            }
            for (var i = 0; i < count; i++)
            {
                var y = count > 1 ? y0 + i * step : 0.5 * (ys.Min() + ys.Max());
                var clipper = new Clipper64();
                clipper.AddOpenSubject(new Path64 { ToPoint64(direction * x0 + normal * y, tolerance), ToPoint64(direction * x1 + normal * y, tolerance) });
                clipper.AddClip(clip);
                var open = new Paths64();
                clipper.Execute(ClipType.Intersection, FillRule.NonZero, new Paths64(), open);
                var pieces = new List<Polyline>();
                foreach (var path in open.Where(p => p.Count > 1))
                {
                    var ends = new[] { path[0], path[path.Count - 1] }.Select(q => new Vector3d(q.X * tolerance, q.Y * tolerance, 0)).OrderBy(v => v * direction).ToArray();
                    var (xa, xb) = (ends[0] * direction, ends[1] * direction);
                    if (xb - xa <= tolerance)
                    {
                        continue;
                    }
                    var piece = new Polyline { (Point3d)ends[0] };
                    if (wave)
                    {
                        var dx = period / (2 * samples);
                        for (var k = Math.Floor(xa / dx) + 1; k * dx < xb; k++)
                        {
                            piece.Add((Point3d)(direction * (k * dx) + normal * (y + Wave(k * dx))));
                        }
                    }
                    piece.Add((Point3d)ends[1]);
                    pieces.Add(piece);
                }
                result.Add(pieces.OrderBy(p => (Vector3d)p[0] * direction).ToList());
            }
            return result;
        }

        // Pieces of neighbouring lines paired into closed loops: a piece, along the border to the end of a piece of the
        // next line, that piece backwards, and along the border back, when no other piece ends on the way. Pieces left
        // alone go to single.
        private static List<Polyline> PairPieces(List<List<Polyline>> lines, List<Polyline> area, List<Polyline> single)
        {
            var ends = lines.SelectMany(l => l).SelectMany(p => new[] { p[0], p[p.Count - 1] }).Select(p => Locate(area, p)).ToList();
            (int Loop, double At) Where(Point3d p) => Locate(area, p);
            // Points of the border from a to b the way that no other end lies on, or null.
            List<Point3d> Along(Point3d a, Point3d b)
            {
                var (la, sa) = Where(a);
                var (lb, sb) = Where(b);
                if (la != lb || la < 0)
                {
                    return null;
                }
                var border = area[la];
                var length = border.Length;
                var forward = (sb - sa + length) % length;
                bool Free(double from, double run) => !ends.Any(e => e.Loop == la && Between((e.At - from + length) % length, run));
                bool Between(double s, double run) => s > 1e-6 * length && s < run - 1e-6 * length;
                var canForward = Free(sa, forward);
                var canBackward = Free(sb, length - forward);
                if (canForward && (!canBackward || forward <= length - forward))
                {
                    return SubPolyline(border, sa, sa + forward);
                }
                if (canBackward)
                {
                    var back = SubPolyline(border, sb, sb + length - forward);
                    back.Reverse();
                    return back;
                }
                return null;
            }
            var loops = new List<Polyline>();
            var used = lines.Select(l => new bool[l.Count]).ToList();
            for (var k = 0; k < lines.Count; k++)
            {
                for (var i = 0; i < lines[k].Count; i++)
                {
                    if (used[k][i])
                    {
                        continue;
                    }
                    var a = lines[k][i];
                    for (var j = 0; k + 1 < lines.Count && j < lines[k + 1].Count && !used[k][i]; j++)
                    {
                        var b = lines[k + 1][j];
                        if (used[k + 1][j])
                        {
                            continue;
                        }
                        var there = Along(a[a.Count - 1], b[b.Count - 1]);
                        var back = Along(b[0], a[0]);
                        if (there == null || back == null)
                        {
                            continue;
                        }
                        var loop = new Polyline(a);
                        loop.AddRange(there.Skip(1));
                        loop.AddRange(Enumerable.Reverse(b).Skip(1));
                        loop.AddRange(back.Skip(1));
                        loop.DeleteShortSegments(1e-9);
                        if (loop[0].DistanceTo(loop[loop.Count - 1]) > 0) loop.Add(loop[0]);
                        loops.Add(loop);
                        used[k][i] = used[k + 1][j] = true;
                    }
                    if (!used[k][i])
                    {
                        single.Add(a);
                        used[k][i] = true;
                    }
                }
            }
            return loops;
        }

        private static (int Loop, double At) Locate(List<Polyline> loops, Point3d p)
        {
            var best = (Loop: -1, At: 0.0, Distance: double.MaxValue);
            for (var i = 0; i < loops.Count; i++)
            {
                var t = loops[i].ClosestParameter(p);
                var d = loops[i].PointAt(t).DistanceTo(p);
                if (d < best.Distance) best = (i, LengthAt(loops[i], t), d);
            }
            return (best.Loop, best.At);
        }

        // Closed loops joined two by two, closest first, by parallel bridges when at most searchDistance apart (and the
        // pair allowed).
        internal static List<Polyline> JoinLoops(List<Polyline> loops, double bridgeWidth, double searchDistance, List<Polyline> bridges, Func<int, int, bool> allowed = null)
        {
            var joined = loops.Select(l => new Polyline(l)).ToList();
            var pairs = new List<(double Distance, int A, int B)>();
            for (var i = 0; i < joined.Count; i++)
            {
                for (var j = i + 1; j < joined.Count; j++)
                {
                    if (allowed != null && !allowed(i, j)) continue;
                    var d = Clipper2Rhino.LoopsDistance(joined[i], joined[j]);
                    if (d <= searchDistance) pairs.Add((d, i, j));
                }
            }
            var owner = Enumerable.Range(0, joined.Count).ToArray();
            int Find(int i) => owner[i] == i ? i : owner[i] = Find(owner[i]);
            foreach (var (_, i, j) in pairs.OrderBy(p => p.Distance))
            {
                var (a, b) = (Find(i), Find(j));
                if (a != b && Clipper2Rhino.SpliceLoops(joined[a], joined[b], bridgeWidth, out var spliced, bridges))
                {
                    joined[a] = spliced;
                    joined[b] = null;
                    owner[b] = a;
                }
            }
            return joined.Where(l => l != null).ToList();
        }

        // A closed polyline starting at another of its vertices.
        private static Polyline Reseat(Polyline loop, int index)
        {
            var n = loop.Count - 1;
            var result = new Polyline(Enumerable.Range(0, n).Select(i => loop[(i + index) % n]));
            result.Add(result[0]);
            return result;
        }

        // Corners cut: each segment keeps its middle part, factor of its length left out at both ends.
        internal static Polyline Smooth(Polyline loop, double factor)
        {
            if (factor <= 0 || loop.Count < 3)
            {
                return loop;
            }
            factor = Math.Min(factor, 0.49);
            var result = new Polyline();
            for (var i = 1; i < loop.Count; i++)
            {
                var (a, b) = (loop[i - 1], loop[i]);
                result.Add(a + (b - a) * factor);
                result.Add(b - (b - a) * factor);
            }
            result.Add(result[0]);
            return result;
        }

        // Polylines in plane coordinates (z = 0) and back.
        internal static Polyline Flat(Polyline polyline, Plane plane)
        {
            return new Polyline(polyline.Select(p =>
            {
                plane.ClosestParameter(p, out var u, out var v);
                return new Point3d(u, v, 0);
            }));
        }

        internal static Polyline Lift(Polyline polyline, Plane plane) => new Polyline(polyline.Select(p => plane.PointAt(p.X, p.Y)));

        // Closed flat polylines offset by delta (outwards when positive) with round joins, one unit of the integer
        // paths being the tolerance; the region's outline is turned counter-clockwise first.
        internal static List<Polyline> OffsetLoops(List<Polyline> loops, double delta, double tolerance)
        {
            var paths = new Paths64(loops.Where(l => l.Count > 2).Select(l => ToPath64(l, tolerance)));
            if (paths.Count == 0)
            {
                return new List<Polyline>();
            }
            if (Clipper.Area(paths.OrderByDescending(p => Math.Abs(Clipper.Area(p))).First()) < 0)
            {
                paths = new Paths64(paths.Select(p => { var r = new Path64(p); r.Reverse(); return r; }));
            }
            var result = Clipper.InflatePaths(paths, delta / tolerance, JoinType.Round, EndType.Polygon, 2.0, 0.25);
            return result.Where(p => p.Count > 2).Select(p =>
            {
                var loop = new Polyline(p.Select(q => new Point3d(q.X * tolerance, q.Y * tolerance, 0)));
                loop.Add(loop[0]);
                return loop;
            }).ToList();
        }

        private static Point64 ToPoint64(Vector3d p, double tolerance) => new Point64((long)Math.Round(p.X / tolerance), (long)Math.Round(p.Y / tolerance));

        private static Path64 ToPath64(Polyline loop, double tolerance)
        {
            var count = loop.IsClosed ? loop.Count - 1 : loop.Count;
            return new Path64(loop.Take(count).Select(p => ToPoint64((Vector3d)p, tolerance)));
        }
    }
}
