using System;
using System.Collections.Generic;
using System.Linq;
using Complex = System.Numerics.Complex;
using System.Threading.Tasks;
using Grasshopper;
using Grasshopper.Kernel.Data;
using Rhino.Geometry;

namespace ELDEREX
{
    public static partial class CircleTools
    {
        // A circle of the gasket by its signed curvature k (negative for the circle around the others) and k times
        // its centre as a complex number; a line has k = 0 and its unit normal pointing out of the region in place of kz.
        private struct Bend
        {
            public double K;
            public Complex W;
            public Complex OnLine;

            public Bend(double k, Complex w)
            {
                K = k;
                W = w;
            }

            public static Bend Of(Complex center, double radius) => new Bend(1 / radius, center / radius);

            public Complex Center => W / K;

            public double Radius => Math.Abs(1 / K);
        }

        // A gap between three mutually tangent circles and the circle on its other side.
        private struct Gap
        {
            public Bend A, B, C, Opposite;
        }

        // Three tangent circles of radii a, b, c in XY (the first at the origin, the second on X) and the circle around
        // them: the four gaps are filled recursively.
        public static Tuple<DataTree<Circle>, DataTree<Curve>> ApollonianGasket(double radiusA, double radiusB, double radiusC, int recursions, double minRadius, double tolerance, bool parallel)
        {
            var a = Math.Abs(radiusA);
            var b = Math.Abs(radiusB);
            var c = Math.Abs(radiusC);
            if (a * b * c == 0)
            {
                return Tuple.Create(new DataTree<Circle>(), new DataTree<Curve>());
            }
            var ab = a + b;
            var ac = a + c;
            var cx = (ab * ab + ac * ac - (b + c) * (b + c)) / (2 * ab);
            var cy = Math.Sqrt(Math.Max(0, ac * ac - cx * cx));
            var ca = Bend.Of(Complex.Zero, a);
            var cb = Bend.Of(new Complex(ab, 0), b);
            var cc = Bend.Of(new Complex(cx, cy), c);
            var outer = Fourth(ca, cb, cc, tolerance, true).Value;
            return Build(Plane.WorldXY, new[] { ca, cb, cc, outer }, QuadrupleGaps(ca, cb, cc, outer), recursions, minRadius, parallel);
        }

        // Inside a circle: two circles on a diameter, of radii ratio * R and (1 - ratio) * R, when the second argument is
        // a ratio; a ring of n equal circles around a central one when it is a count.
        public static Tuple<DataTree<Circle>, DataTree<Curve>> ApollonianGasket(Circle circle, double ratio, int recursions, double minRadius, double tolerance, bool parallel)
        {
            var r = circle.Radius;
            ratio = Math.Min(Math.Max(ratio, 1e-6), 1 - 1e-6);
            var outer = new Bend(-1 / r, Complex.Zero);
            var c1 = Bend.Of(new Complex(-r + ratio * r, 0), ratio * r);
            var c2 = Bend.Of(new Complex(ratio * r, 0), (1 - ratio) * r);
            var third = Fourth(outer, c1, c2, tolerance, false).Value;
            return Build(circle.Plane, new[] { outer, c1, c2, third }, QuadrupleGaps(outer, c1, c2, third), recursions, minRadius, parallel);
        }

        public static Tuple<DataTree<Circle>, DataTree<Curve>> ApollonianGasket(Circle circle, int count, int recursions, double minRadius, double tolerance, bool parallel)
        {
            if (count < 3)
            {
                return ApollonianGasket(circle, 0.5, recursions, minRadius, tolerance, parallel);
            }
            var r = circle.Radius;
            var s = Math.Sin(Math.PI / count);
            var ri = r * s / (1 + s);
            var outer = new Bend(-1 / r, Complex.Zero);
            var center = Bend.Of(Complex.Zero, r - 2 * ri);
            var ring = Enumerable.Range(0, count).Select(i => Bend.Of(Complex.FromPolarCoordinates(r - ri, 2 * Math.PI * i / count), ri)).ToList();
            var gaps = new List<Gap>();
            for (var i = 0; i < count; i++)
            {
                var next = ring[(i + 1) % count];
                gaps.Add(new Gap { A = outer, B = ring[i], C = next, Opposite = Partner(outer, ring[i], next) });
                gaps.Add(new Gap { A = center, B = ring[i], C = next, Opposite = Partner(center, ring[i], next) });
            }
            return Build(circle.Plane, new[] { outer, center }.Concat(ring), gaps, recursions, minRadius, parallel);
        }

        // The region bounded by a closed planar curve of three segments, arcs of mutually tangent circles or lines.
        public static Tuple<DataTree<Circle>, DataTree<Curve>> ApollonianCircleFromClosedPlanarCurve(Curve curve, int recursions, double minRadius, double tolerance, bool parallel)
        {
            var empty = Tuple.Create(new DataTree<Circle>(), new DataTree<Curve>());
            if (curve == null || !curve.IsClosed || !curve.TryGetPlane(out var plane, tolerance))
            {
                return empty;
            }
            var segments = curve.DuplicateSegments();
            if (segments.Length != 3)
            {
                return empty;
            }
            plane.ClosestParameter(curve.GetBoundingBox(false).Center, out var ox, out var oy);
            plane.Origin = plane.PointAt(ox, oy);
            // Going counter-clockwise the region is on the left of each segment.
            var left = curve.ClosedCurveOrientation(plane) == CurveOrientation.Clockwise ? -Complex.ImaginaryOne : Complex.ImaginaryOne;
            var bends = new List<Bend>();
            foreach (var segment in segments)
            {
                plane.ClosestParameter(segment.PointAtStart, out var x0, out var y0);
                plane.ClosestParameter(segment.PointAt(segment.Domain.Mid), out var xm, out var ym);
                plane.ClosestParameter(segment.PointAtEnd, out var x1, out var y1);
                var p0 = new Complex(x0, y0);
                var pm = new Complex(xm, ym);
                var chord = new Complex(x1, y1) - p0;
                var normal = left * chord / chord.Magnitude;
                var sagitta = (pm - p0).Real * normal.Real + (pm - p0).Imaginary * normal.Imaginary;
                if (Math.Abs(sagitta) <= tolerance)
                {
                    // A line: k z becomes its unit normal pointing out of the region.
                    bends.Add(new Bend(0, -normal) { OnLine = p0 });
                    continue;
                }
                var circle = new Circle(plane.PointAt(x0, y0), plane.PointAt(xm, ym), plane.PointAt(x1, y1));
                plane.ClosestParameter(circle.Center, out var cx, out var cy);
                // A circle holding the region has a negative curvature.
                var toCenter = new Complex(cx, cy) - pm;
                var sign = toCenter.Real * normal.Real + toCenter.Imaginary * normal.Imaginary > 0 ? -1 : 1;
                bends.Add(new Bend(sign / circle.Radius, new Complex(cx, cy) * sign / circle.Radius));
            }
            var pixel = Math.Max(tolerance, curve.GetLength() * 1e-7);
            var boundary = Clipper2Rhino.ToPaths(new[] { curve }, plane, pixel)[0];
            bool Inside(Complex z) => Clipper2Lib.Clipper.PointInPolygon(new Clipper2Lib.Point64((long)Math.Round(z.Real / pixel), (long)Math.Round(z.Imaginary / pixel)), boundary) == Clipper2Lib.PointInPolygonResult.IsInside;
            if (!(Fourth(bends[0], bends[1], bends[2], tolerance, false, Inside) is Bend first))
            {
                return empty;
            }
            var seeds = new List<Bend> { first };
            var gaps = new List<Gap>
            {
                new Gap { A = bends[0], B = bends[1], C = first, Opposite = bends[2] },
                new Gap { A = bends[1], B = bends[2], C = first, Opposite = bends[0] },
                new Gap { A = bends[0], B = bends[2], C = first, Opposite = bends[1] },
            };
            return Build(plane, seeds, gaps, recursions, minRadius, parallel);
        }

        private static List<Gap> QuadrupleGaps(Bend a, Bend b, Bend c, Bend d)
        {
            return new List<Gap>
            {
                new Gap { A = a, B = b, C = c, Opposite = d },
                new Gap { A = a, B = b, C = d, Opposite = c },
                new Gap { A = a, B = c, C = d, Opposite = b },
                new Gap { A = b, B = c, C = d, Opposite = a },
            };
        }

        // Descartes' theorem for a circle tangent to three: k4 = k1 + k2 + k3 +- 2 sqrt(k1 k2 + k2 k3 + k3 k1), and the
        // same on k z with complex roots. Among the candidates tangent to the three, the one around them (outer) or the
        // largest one accepted by the test.
        private static Bend? Fourth(Bend a, Bend b, Bend c, double tolerance, bool outer, Func<Complex, bool> accept = null)
        {
            var root = Math.Sqrt(Math.Max(0, a.K * b.K + b.K * c.K + c.K * a.K));
            var wroot = Complex.Sqrt(a.W * b.W + b.W * c.W + c.W * a.W);
            var candidates = new List<Bend>();
            foreach (var k in new[] { a.K + b.K + c.K - 2 * root, a.K + b.K + c.K + 2 * root })
            {
                foreach (var w in new[] { a.W + b.W + c.W - 2 * wroot, a.W + b.W + c.W + 2 * wroot })
                {
                    if (Math.Abs(k) > 1e-12)
                    {
                        candidates.Add(new Bend(k, w));
                    }
                }
            }
            double Error(Bend d) => new[] { a, b, c }.Sum(e => TangencyError(d, e));
            var scale = new[] { a, b, c }.Where(e => e.K != 0).Select(e => e.Radius).DefaultIfEmpty(1).Max();
            var valid = candidates.Where(d => Error(d) <= Math.Max(tolerance, 1e-9 * scale) && (outer ? d.K < 0 : d.K > 0) && (accept == null || accept(d.Center))).ToList();
            if (valid.Count == 0)
            {
                // No circle around them (one much smaller than the others): the tangent circle that is left.
                valid = candidates.Where(d => accept == null || accept(d.Center)).ToList();
            }
            return valid.Count == 0 ? (Bend?)null : valid.OrderBy(d => Math.Abs(d.K)).ThenBy(Error).First();
        }

        // The circle tangent to three with the smaller Descartes curvature, on the other side from the one filling their gap.
        private static Bend Partner(Bend a, Bend b, Bend c)
        {
            var k = a.K + b.K + c.K - 2 * Math.Sqrt(Math.Max(0, a.K * b.K + b.K * c.K + c.K * a.K));
            var sum = a.W + b.W + c.W;
            var wroot = Complex.Sqrt(a.W * b.W + b.W * c.W + c.W * a.W);
            return new[] { sum - 2 * wroot, sum + 2 * wroot }.Select(w => new Bend(k, w)).OrderBy(d => TangencyError(d, a) + TangencyError(d, b) + TangencyError(d, c)).First();
        }

        private static double TangencyError(Bend d, Bend e)
        {
            if (e.K == 0)
            {
                // Distance from the centre to the line equals the radius.
                var v = d.Center - e.OnLine;
                return Math.Abs(-(v.Real * e.W.Real + v.Imaginary * e.W.Imaginary) - d.Radius);
            }
            var distance = (d.Center - e.Center).Magnitude;
            var inner = d.K > 0 && e.K > 0 ? d.Radius + e.Radius : Math.Abs(d.Radius - e.Radius);
            return Math.Abs(distance - inner);
        }

        // Generation after generation, each gap gets the circle tangent to its three (the reflection of the opposite
        // one, k' = 2 (k1 + k2 + k3) - k0 and the same on k z) and splits into three gaps. Circles below minRadius end their branch.
        private static Tuple<DataTree<Circle>, DataTree<Curve>> Build(Plane plane, IEnumerable<Bend> seeds, List<Gap> gaps, int recursions, double minRadius, bool parallel)
        {
            var circles = new DataTree<Circle>();
            var curves = new DataTree<Curve>();
            void Add(Bend bend, int level)
            {
                if (bend.K == 0)
                {
                    return;
                }
                var center = bend.Center;
                var circle = new Circle(new Plane(plane.PointAt(center.Real, center.Imaginary), plane.XAxis, plane.YAxis), bend.Radius);
                circles.Add(circle, new GH_Path(level));
                curves.Add(new ArcCurve(circle), new GH_Path(level));
            }
            foreach (var seed in seeds)
            {
                Add(seed, 0);
            }
            recursions = Math.Max(0, Math.Min(recursions, 10));
            for (var level = 1; level <= recursions && gaps.Count > 0; level++)
            {
                var made = new Bend?[gaps.Count];
                var current = gaps;
                void Fill(int i)
                {
                    var g = current[i];
                    var bend = new Bend(2 * (g.A.K + g.B.K + g.C.K) - g.Opposite.K, 2 * (g.A.W + g.B.W + g.C.W) - g.Opposite.W);
                    if (bend.K > 0 && bend.Radius >= minRadius)
                    {
                        made[i] = bend;
                    }
                }
                if (parallel)
                {
                    Parallel.For(0, gaps.Count, Fill);
                }
                else
                {
                    for (var i = 0; i < gaps.Count; i++) Fill(i);
                }
                var next = new List<Gap>();
                for (var i = 0; i < gaps.Count; i++)
                {
                    if (!made[i].HasValue)
                    {
                        continue;
                    }
                    var n = made[i].Value;
                    var g = gaps[i];
                    Add(n, level);
                    next.Add(new Gap { A = g.A, B = g.B, C = n, Opposite = g.C });
                    next.Add(new Gap { A = g.A, B = g.C, C = n, Opposite = g.B });
                    next.Add(new Gap { A = g.B, B = g.C, C = n, Opposite = g.A });
                }
                gaps = next;
            }
            return Tuple.Create(circles, curves);
        }
    }
}
