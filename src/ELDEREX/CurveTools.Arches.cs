using System;
using System.Collections.Generic;
using System.Linq;
using Grasshopper;
using Grasshopper.Kernel.Data;
using Rhino;
using Rhino.Geometry;

namespace ELDEREX
{
    public static partial class CurveTools
    {
        // Ring 0 puts an arch on each segment of the curve, from its start to its end; each further ring puts one
        // between the tops of each two neighbouring arches of the previous ring (wrapping round on a closed curve).
        // An arch's plane holds its chord and is turned about it by its ring's angle from the curve's plane (or
        // best-fit plane), bulging to the outside of a closed curve, to the right of an open one. model 0: value is
        // the sweep angle (radians), 1: the height over the chord, 2: the radius (at least half the chord).
        // One branch per ring: the arches, then (thickness > 0) their offsets by thickness in their planes.
        public static DataTree<Curve> GetMultiplesArcsFromPolyCurve(this Curve curve, int model, double value, double thickness, int rings, List<double> angles)
        {
            var tree = new DataTree<Curve>();
            var all = ArchRings(curve, model, value, rings, angles);
            for (var r = 0; r < all.Count; r++)
            {
                var path = new GH_Path(r);
                tree.AddRange(all[r].Select(a => (Curve)new ArcCurve(a)), path);
                if (thickness > 0)
                {
                    tree.AddRange(all[r].Select(a => (Curve)new ArcCurve(new Arc(a.Plane, a.Radius + thickness, a.Angle))), path);
                }
            }
            return tree;
        }

        // Each arch of ring r + 1 cut at its top, with the halves of the two arches of ring r under it that meet it
        // (each cut at its top), makes a closed loop of 4 curves: one branch {r + 1, j} per loop.
        public static DataTree<Curve> NetworkCurvesArcsFromPolyline(this Curve curve, int model, double value, double thickness, int rings, List<double> angles)
        {
            var tree = new DataTree<Curve>();
            var all = ArchRings(curve, model, value, rings, angles);
            for (var r = 1; r < all.Count; r++)
            {
                var lower = all[r - 1];
                for (var j = 0; j < all[r].Count; j++)
                {
                    var upper = all[r][j];
                    var left = lower[j];
                    var right = lower[(j + 1) % lower.Count];
                    var loop = new List<Curve>
                    {
                        HalfArch(upper, 0),
                        HalfArch(upper, 1),
                        HalfArch(right, 0),
                        HalfArch(left, 1)
                    };
                    loop[2].Reverse();
                    loop[3].Reverse();
                    tree.AddRange(loop, new GH_Path(r, j));
                }
            }
            return tree;
        }

        // For each arch of ring 0 (the first branch of arcs): its two halves and the two halves of its segment,
        // a closed loop of 4 curves in one branch per arch.
        public static DataTree<Curve> BaseNetworkCurvesArcs(Curve curve, DataTree<Curve> arcs)
        {
            var tree = new DataTree<Curve>();
            var segments = curve.DuplicateSegments();
            if (arcs.BranchCount == 0)
            {
                return tree;
            }
            var first = arcs.Branch(0);
            for (var i = 0; i < Math.Min(segments.Length, first.Count); i++)
            {
                if (!first[i].TryGetArc(out var arc))
                {
                    continue;
                }
                var halves = HalvesOf(segments[i]);
                halves[0].Reverse();
                halves[1].Reverse();
                tree.AddRange(new[] { HalfArch(arc, 0), HalfArch(arc, 1), halves[1], halves[0] }, new GH_Path(i));
            }
            return tree;
        }

        private static Curve HalfArch(Arc arc, int half)
        {
            var d = arc.AngleDomain;
            return new ArcCurve(new Arc(new Circle(arc.Plane, arc.Radius), half == 0 ? new Interval(d.T0, d.Mid) : new Interval(d.Mid, d.T1)));
        }

        // A segment cut at its middle: arcs and lines exactly, other curves as polylines through 17 points a half.
        private static Curve[] HalvesOf(Curve segment)
        {
            if (segment.TryGetArc(out var arc))
            {
                return new[] { HalfArch(arc, 0), HalfArch(arc, 1) };
            }
            var mid = segment.PointAtNormalizedLength(0.5);
            if (segment.IsLinear())
            {
                return new Curve[] { new LineCurve(segment.PointAtStart, mid), new LineCurve(mid, segment.PointAtEnd) };
            }
            var pts = Enumerable.Range(0, 33).Select(k => segment.PointAtNormalizedLength(k / 32.0)).ToList();
            return new Curve[] { new PolylineCurve(pts.Take(17)), new PolylineCurve(pts.Skip(16)) };
        }

        // The arches ring by ring; a ring with an arch that cannot be made (no chord, no sweep in (0, 2pi), no
        // positive height) ends the rings.
        private static List<List<Arc>> ArchRings(Curve curve, int model, double value, int rings, List<double> angles)
        {
            var result = new List<List<Arc>>();
            var segments = curve.DuplicateSegments();
            var closed = curve.IsClosed;
            if (!curve.TryGetPlane(out var plane))
            {
                Plane.FitPlaneToPoints(segments.Select(s => s.PointAtStart).Append(curve.PointAtEnd), out plane);
            }
            var normal = plane.ZAxis;
            var outside = closed && curve.ClosedCurveOrientation(plane) == CurveOrientation.Clockwise ? -1.0 : 1.0;
            var ends = segments.Select(s => (s.PointAtStart, s.PointAtEnd)).ToList();
            for (var r = 0; r < rings && ends.Count > 0; r++)
            {
                var angle = angles.Count == 0 ? 0 : angles[Math.Min(r, angles.Count - 1)];
                var ring = new List<Arc>();
                foreach (var (a, b) in ends)
                {
                    if (!MakeArch(a, b, normal, outside, angle, model, value, out var arch))
                    {
                        return result;
                    }
                    ring.Add(arch);
                }
                result.Add(ring);
                var tops = ring.Select(arch => arch.MidPoint).ToList();
                var count = closed ? tops.Count : tops.Count - 1;
                ends = Enumerable.Range(0, Math.Max(0, count)).Select(i => (tops[i], tops[(i + 1) % tops.Count])).ToList();
            }
            return result;
        }

        private static bool MakeArch(Point3d a, Point3d b, Vector3d normal, double outside, double angle, int model, double value, out Arc arch)
        {
            arch = Arc.Unset;
            var d = b - a;
            var chord = d.Length;
            var side = Vector3d.CrossProduct(d, normal) * outside;
            var up = Vector3d.CrossProduct(side, d);
            if (chord < RhinoMath.ZeroTolerance || !d.Unitize() || !side.Unitize() || !up.Unitize())
            {
                return false;
            }
            if (Vector3d.Multiply(up, normal) < 0)
            {
                up = -up;
            }
            var bulge = side * Math.Cos(angle) + up * Math.Sin(angle);
            double radius, sweep;
            if (model == 1)
            {
                radius = (chord * chord / 4 + value * value) / (2 * value);
                sweep = 4 * Math.Atan(2 * value / chord);
            }
            else if (model == 2)
            {
                radius = Math.Max(value, chord / 2);
                sweep = 2 * Math.Asin(Math.Min(1, chord / (2 * radius)));
            }
            else
            {
                sweep = value;
                radius = chord / (2 * Math.Sin(sweep / 2));
            }
            if (!(sweep > 0 && sweep < 2 * Math.PI) || !(radius > 0))
            {
                return false;
            }
            var center = a + d * (chord / 2) - bulge * (radius * Math.Cos(sweep / 2));
            var x = a - center;
            x.Unitize();
            var y = Vector3d.CrossProduct(Vector3d.CrossProduct(bulge, d), x);
            arch = new Arc(new Circle(new Plane(center, x, y), radius), sweep);
            return arch.IsValid;
        }
    }
}
