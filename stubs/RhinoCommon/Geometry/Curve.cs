// Stand-in for RhinoCommon: Curve base. Every curve reduces to points: measures, divisions and
// closest points come from a dense sampling (exact for lines and polylines, close for the rest).
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.DocObjects;

namespace Rhino.Geometry
{
    public enum CurveOrientation
    {
        Undefined = 0,
        Clockwise = -1,
        CounterClockwise = 1
    }

    [Serializable]
    public abstract partial class Curve : GeometryBase
    {
        public override ObjectType ObjectType => ObjectType.Curve;

        public abstract Interval Domain { get; set; }

        public virtual int Degree => 1;

        public abstract Point3d PointAt(double t);

        public abstract bool Reverse();

        /// <summary>
        /// The tangent here is a finite difference of two points a small parameter step apart,
        /// clamped to the domain and then unitized. RhinoCommon evaluates the curve's exact first
        /// derivative instead.
        /// </summary>
        public virtual Vector3d TangentAt(double t)
        {
            var d = Domain;
            var h = Math.Max(Math.Abs(d.Length) * 1e-6, 1e-12);
            var t0 = Math.Max(d.Min, t - h);
            var t1 = Math.Min(d.Max, t + h);
            var v = PointAt(t1) - PointAt(t0);
            v.Unitize();
            return v;
        }

        public Point3d PointAtStart => PointAt(Domain.T0);
        public Point3d PointAtEnd => PointAt(Domain.T1);
        public Vector3d TangentAtStart => TangentAt(Domain.T0);
        public Vector3d TangentAtEnd => TangentAt(Domain.T1);
        /// <summary>
        /// The count comes from the sampling intervals here, so a densely sampled smooth curve
        /// reports many spans. RhinoCommon counts the non-empty spans of the curve's NURBS form.
        /// </summary>
        public int SpanCount => Math.Max(1, SampleParameters().Length - 1);

        public virtual bool IsClosed
        {
            get
            {
                var a = PointAtStart;
                var b = PointAtEnd;
                return a.DistanceTo(b) <= RhinoMath.ZeroTolerance && GetLength() > RhinoMath.ZeroTolerance;
            }
        }

        /// <summary>
        /// Always false in this stub. In RhinoCommon, curves that are periodic, such as periodic
        /// NURBS curves, report true.
        /// </summary>
        public bool IsPeriodic => false;

        public override bool IsValid => Domain.IsIncreasing && PointAtStart.IsValid;

        // Increasing parameters, first and last at the domain ends, dense enough to stand for the curve.
        internal abstract double[] SampleParameters();

        internal virtual bool SamplesAreExact => false;

        internal Point3d[] SamplePoints(double[] ts)
        {
            var p = new Point3d[ts.Length];
            for (var i = 0; i < ts.Length; i++) p[i] = PointAt(ts[i]);
            return p;
        }

        public override BoundingBox GetBoundingBox(Transform xform)
        {
            return new BoundingBox(SamplePoints(SampleParameters()), xform);
        }

        public Curve DuplicateCurve() => (Curve)Duplicate();

        public virtual NurbsCurve ToNurbsCurve()
        {
            var ts = SampleParameters();
            var n = NurbsCurve.Create(false, 1, SamplePoints(ts));
            if (n != null) n.SetKnots(ts);
            return n;
        }

        // Parameters, points and cumulative chord lengths; midpoints are added where samples are not exact.
        private sealed class LengthTable
        {
            internal double[] T;
            internal Point3d[] P;
            internal double[] L;
            internal double Total => L[L.Length - 1];
        }

        private LengthTable BuildLengthTable()
        {
            var ts = SampleParameters();
            if (!SamplesAreExact && ts.Length > 1)
            {
                var fine = new double[2 * ts.Length - 1];
                for (var i = 0; i < ts.Length; i++)
                {
                    fine[2 * i] = ts[i];
                    if (i + 1 < ts.Length) fine[2 * i + 1] = 0.5 * (ts[i] + ts[i + 1]);
                }
                ts = fine;
            }
            var pts = SamplePoints(ts);
            var c = new double[ts.Length];
            for (var i = 1; i < ts.Length; i++) c[i] = c[i - 1] + pts[i].DistanceTo(pts[i - 1]);
            return new LengthTable { T = ts, P = pts, L = c };
        }

        // Chord sums on the fine and the coarse sampling, combined by Richardson extrapolation.
        public virtual double GetLength()
        {
            var table = BuildLengthTable();
            if (SamplesAreExact || table.T.Length < 3)
            {
                return table.Total;
            }
            var coarse = 0.0;
            for (var i = 2; i < table.P.Length; i += 2) coarse += table.P[i].DistanceTo(table.P[i - 2]);
            return (4 * table.Total - coarse) / 3;
        }

        /// <summary>
        /// The tolerance is ignored here, and the result is the same estimate as GetLength().
        /// RhinoCommon uses the fractional tolerance to set how precise the computed length is.
        /// </summary>
        public double GetLength(double fractionalTolerance) => GetLength();

        public double GetLength(Interval subdomain)
        {
            var table = BuildLengthTable();
            var scale = table.Total > 0 ? GetLength() / table.Total : 1;
            return Math.Abs(LengthAt(table, subdomain.T1) - LengthAt(table, subdomain.T0)) * scale;
        }

        private double LengthAt(LengthTable table, double t)
        {
            for (var i = 1; i < table.T.Length; i++)
            {
                if (t <= table.T[i])
                {
                    return table.L[i - 1] + PointAt(t).DistanceTo(table.P[i - 1]);
                }
            }
            return table.Total;
        }

        private double ParameterAtFraction(LengthTable table, double s)
        {
            var target = RhinoMath.Clamp(s, 0, 1) * table.Total;
            int lo = 1, hi = table.T.Length - 1;
            while (lo < hi)
            {
                var mid = (lo + hi) / 2;
                if (table.L[mid] < target) lo = mid + 1;
                else hi = mid;
            }
            var i = Math.Max(1, lo);
            var seg = table.L[i] - table.L[i - 1];
            var f = seg > 0 ? (target - table.L[i - 1]) / seg : 0;
            return table.T[i - 1] + (table.T[i] - table.T[i - 1]) * RhinoMath.Clamp(f, 0, 1);
        }

        public bool LengthParameter(double segmentLength, out double t)
        {
            var length = GetLength();
            t = Domain.T0;
            if (segmentLength < -RhinoMath.SqrtEpsilon || segmentLength > length * (1 + 1e-9) + RhinoMath.SqrtEpsilon)
            {
                return false;
            }
            t = ParameterAtFraction(BuildLengthTable(), length > 0 ? segmentLength / length : 0);
            return true;
        }

        public bool NormalizedLengthParameter(double s, out double t)
        {
            t = Domain.T0;
            if (s < -RhinoMath.SqrtEpsilon || s > 1 + RhinoMath.SqrtEpsilon)
            {
                return false;
            }
            t = ParameterAtFraction(BuildLengthTable(), s);
            return true;
        }

        public Point3d PointAtLength(double length)
        {
            return LengthParameter(length, out var t) ? PointAt(t) : Point3d.Unset;
        }

        public Point3d PointAtNormalizedLength(double length)
        {
            return NormalizedLengthParameter(length, out var t) ? PointAt(t) : Point3d.Unset;
        }

        public double[] DivideByCount(int segmentCount, bool includeEnds)
        {
            if (segmentCount < 1)
            {
                return null;
            }
            var table = BuildLengthTable();
            var last = IsClosed ? segmentCount - 1 : segmentCount;
            var r = new List<double>();
            for (var k = 0; k <= last; k++)
            {
                if (!includeEnds && (k == 0 || k == segmentCount)) continue;
                r.Add(k == 0 ? Domain.T0 : k == segmentCount ? Domain.T1 : ParameterAtFraction(table, (double)k / segmentCount));
            }
            return r.ToArray();
        }

        public double[] DivideByCount(int segmentCount, bool includeEnds, out Point3d[] points)
        {
            var ts = DivideByCount(segmentCount, includeEnds);
            points = ts?.Select(PointAt).ToArray();
            return ts;
        }

        public double[] DivideByLength(double segmentLength, bool includeEnds)
        {
            var total = GetLength();
            if (segmentLength <= 0 || segmentLength > total)
            {
                return null;
            }
            var table = BuildLengthTable();
            var r = new List<double>();
            var n = (int)Math.Floor(total / segmentLength + 1e-9);
            for (var k = includeEnds ? 0 : 1; k <= n; k++)
            {
                if (!includeEnds && k * segmentLength >= total - 1e-9) break;
                r.Add(ParameterAtFraction(table, Math.Min(1.0, k * segmentLength / total)));
            }
            return r.ToArray();
        }

        public double[] DivideByLength(double segmentLength, bool includeEnds, out Point3d[] points)
        {
            var ts = DivideByLength(segmentLength, includeEnds);
            points = ts?.Select(PointAt).ToArray();
            return ts;
        }

        public bool ClosestPoint(Point3d testPoint, out double t)
        {
            var ts = SampleParameters();
            var pts = SamplePoints(ts);
            t = ts[0];
            var bestD = double.MaxValue;
            var bestI = 0;
            for (var i = 1; i < ts.Length; i++)
            {
                var seg = new Line(pts[i - 1], pts[i]);
                var f = RhinoMath.Clamp(seg.ClosestParameter(testPoint), 0, 1);
                var d = seg.PointAt(f).DistanceToSquared(testPoint);
                if (d < bestD)
                {
                    bestD = d;
                    bestI = i;
                    t = ts[i - 1] + (ts[i] - ts[i - 1]) * f;
                }
            }
            if (ts.Length == 1)
            {
                return true;
            }
            if (!SamplesAreExact)
            {
                var a = ts[Math.Max(0, bestI - 2)];
                var b = ts[Math.Min(ts.Length - 1, bestI + 1)];
                var g = (Math.Sqrt(5) - 1) / 2;
                for (var k = 0; k < 60 && b - a > 1e-14 * (1 + Math.Abs(b)); k++)
                {
                    var c = b - g * (b - a);
                    var d = a + g * (b - a);
                    if (PointAt(c).DistanceToSquared(testPoint) < PointAt(d).DistanceToSquared(testPoint)) b = d;
                    else a = c;
                }
                var tr = 0.5 * (a + b);
                if (PointAt(tr).DistanceToSquared(testPoint) <= PointAt(t).DistanceToSquared(testPoint)) t = tr;
            }
            return true;
        }

        public bool ClosestPoint(Point3d testPoint, out double t, double maximumDistance)
        {
            ClosestPoint(testPoint, out t);
            return maximumDistance <= 0 || PointAt(t).DistanceTo(testPoint) <= maximumDistance;
        }

        /// <summary>
        /// The base returns false unless a subclass overrides it. RhinoCommon also succeeds for any
        /// curve whose shape is a polyline, such as a degree-1 NURBS curve.
        /// </summary>
        public virtual bool TryGetPolyline(out Polyline polyline)
        {
            polyline = null;
            return false;
        }

        public bool IsPolyline() => TryGetPolyline(out _);

        public bool IsLinear() => IsLinear(RhinoMath.ZeroTolerance);

        public bool IsLinear(double tolerance)
        {
            var line = new Line(PointAtStart, PointAtEnd);
            if (line.Length <= tolerance)
            {
                return false;
            }
            var tol = Math.Max(tolerance, 1e-10 * line.Length);
            return SamplePoints(SampleParameters()).All(p => line.DistanceTo(p, false) <= tol);
        }

        public bool IsArc() => TryGetArc(out _);

        public bool IsCircle() => TryGetCircle(out _);

        public bool IsPlanar() => IsPlanar(RhinoMath.ZeroTolerance);

        public bool IsPlanar(double tolerance) => TryGetPlane(out _, tolerance);

        public bool IsInPlane(Plane testPlane, double tolerance)
        {
            return SamplePoints(SampleParameters()).All(p => Math.Abs(testPlane.DistanceTo(p)) <= tolerance);
        }

        public bool TryGetPlane(out Plane plane) => TryGetPlane(out plane, RhinoMath.ZeroTolerance);

        public bool TryGetPlane(out Plane plane, double tolerance)
        {
            plane = Plane.Unset;
            var pts = SamplePoints(SampleParameters());
            var start = pts[0];
            var tol = Math.Max(tolerance, 1e-10 * Math.Max(1.0, new BoundingBox(pts).Diagonal.Length));
            if (IsLinear(tolerance))
            {
                var dir = PointAtEnd - start;
                var perp = new Vector3d();
                perp.PerpendicularTo(dir);
                plane = new Plane(start, dir, perp);
                return true;
            }
            var fit = Plane.FitPlaneToPoints(pts, out var fitted, out var deviation);
            if (fit != PlaneFitResult.Success || deviation > tol)
            {
                return false;
            }
            var z = fitted.ZAxis;
            if (z.Z < 0 || (z.Z == 0 && (z.Y < 0 || (z.Y == 0 && z.X < 0)))) z = -z;
            plane = new Plane(start, z);
            return true;
        }

        public CurveOrientation ClosedCurveOrientation() => ClosedCurveOrientation(Plane.WorldXY);

        public CurveOrientation ClosedCurveOrientation(Vector3d upDirection) => ClosedCurveOrientation(new Plane(Point3d.Origin, upDirection));

        public CurveOrientation ClosedCurveOrientation(Transform xform)
        {
            var pts = SamplePoints(SampleParameters()).Select(p => xform * p).ToArray();
            return Orientation(pts, Plane.WorldXY);
        }

        public CurveOrientation ClosedCurveOrientation(Plane plane)
        {
            if (!IsClosed)
            {
                return CurveOrientation.Undefined;
            }
            return Orientation(SamplePoints(SampleParameters()), plane);
        }

        private static CurveOrientation Orientation(Point3d[] pts, Plane plane)
        {
            var area = 0.0;
            for (var i = 0; i < pts.Length; i++)
            {
                plane.ClosestParameter(pts[i], out var x0, out var y0);
                plane.ClosestParameter(pts[(i + 1) % pts.Length], out var x1, out var y1);
                area += x0 * y1 - x1 * y0;
            }
            return area > 0 ? CurveOrientation.CounterClockwise : area < 0 ? CurveOrientation.Clockwise : CurveOrientation.Undefined;
        }

        public bool TryGetCircle(out Circle circle) => TryGetCircle(out circle, RhinoMath.ZeroTolerance);

        public virtual bool TryGetCircle(out Circle circle, double tolerance)
        {
            circle = Circle.Unset;
            if (!IsClosed || !TryGetArcShape(tolerance, out var c))
            {
                return false;
            }
            circle = c;
            return true;
        }

        public bool TryGetArc(out Arc arc) => TryGetArc(out arc, RhinoMath.ZeroTolerance);

        public virtual bool TryGetArc(out Arc arc, double tolerance)
        {
            arc = Arc.Unset;
            if (!TryGetArcShape(tolerance, out _))
            {
                return false;
            }
            var d = Domain;
            arc = new Arc(PointAtStart, PointAt(d.Mid), PointAtEnd);
            if (IsClosed)
            {
                arc = new Arc(new Circle(PointAtStart, PointAt(d.ParameterAt(1.0 / 3)), PointAt(d.ParameterAt(2.0 / 3))), 2 * Math.PI);
            }
            return arc.IsValid;
        }

        private bool TryGetArcShape(double tolerance, out Circle circle)
        {
            var d = Domain;
            circle = new Circle(PointAt(d.T0), PointAt(d.ParameterAt(1.0 / 3)), PointAt(d.ParameterAt(2.0 / 3)));
            if (!circle.IsValid)
            {
                return false;
            }
            var c = circle;
            var tol = Math.Max(tolerance, 1e-9 * (1 + c.Radius));
            return SamplePoints(SampleParameters()).All(p => Math.Abs(p.DistanceTo(c.Center) - c.Radius) <= tol && Math.Abs(c.Plane.DistanceTo(p)) <= tol);
        }

        public virtual Curve[] DuplicateSegments() => new[] { DuplicateCurve() };

        public static Curve CreateControlPointCurve(IEnumerable<Point3d> points, int degree)
        {
            var pts = points?.ToList();
            if (pts == null || pts.Count < 2)
            {
                return null;
            }
            return NurbsCurve.Create(false, Math.Max(1, Math.Min(degree, pts.Count - 1)), pts);
        }

        public static Curve CreateControlPointCurve(IEnumerable<Point3d> points) => CreateControlPointCurve(points, 3);

        public static Curve[] JoinCurves(IEnumerable<Curve> inputCurves) => JoinCurves(inputCurves, 0.0, false);

        public static Curve[] JoinCurves(IEnumerable<Curve> inputCurves, double joinTolerance) => JoinCurves(inputCurves, joinTolerance, false);

        // Greedy chaining by matching end points; reverses pieces unless the direction must be kept.
        public static Curve[] JoinCurves(IEnumerable<Curve> inputCurves, double joinTolerance, bool preserveDirection)
        {
            var pool = inputCurves?.Where(c => c != null).Select(c => c.DuplicateCurve()).ToList() ?? new List<Curve>();
            var tol = Math.Max(joinTolerance, 2.0 * RhinoMath.SqrtEpsilon);
            var result = new List<Curve>();
            while (pool.Count > 0)
            {
                var chain = new List<Curve> { pool[0] };
                pool.RemoveAt(0);
                var grown = true;
                while (grown)
                {
                    grown = false;
                    var start = chain[0].PointAtStart;
                    var end = chain[chain.Count - 1].PointAtEnd;
                    if (chain.Count > 0 && start.DistanceTo(end) <= tol && (chain.Count > 1 || chain[0].IsClosed))
                    {
                        break;
                    }
                    for (var i = 0; i < pool.Count; i++)
                    {
                        var c = pool[i];
                        if (c.PointAtStart.DistanceTo(end) <= tol)
                        {
                            chain.Add(c);
                        }
                        else if (!preserveDirection && c.PointAtEnd.DistanceTo(end) <= tol)
                        {
                            c.Reverse();
                            chain.Add(c);
                        }
                        else if (c.PointAtEnd.DistanceTo(start) <= tol)
                        {
                            chain.Insert(0, c);
                        }
                        else if (!preserveDirection && c.PointAtStart.DistanceTo(start) <= tol)
                        {
                            c.Reverse();
                            chain.Insert(0, c);
                        }
                        else
                        {
                            continue;
                        }
                        pool.RemoveAt(i);
                        grown = true;
                        break;
                    }
                }
                result.Add(JoinChain(chain));
            }
            return result.ToArray();
        }

        private static Curve JoinChain(List<Curve> chain)
        {
            if (chain.Count == 1)
            {
                return chain[0];
            }
            var polylines = new List<Polyline>();
            foreach (var c in chain)
            {
                if (!c.TryGetPolyline(out var pl))
                {
                    polylines = null;
                    break;
                }
                polylines.Add(pl);
            }
            if (polylines != null)
            {
                var joined = new Polyline();
                foreach (var pl in polylines)
                {
                    for (var i = joined.Count == 0 ? 0 : 1; i < pl.Count; i++) joined.Add(pl[i]);
                }
                return new PolylineCurve(joined);
            }
            var poly = new PolyCurve();
            foreach (var c in chain) poly.Append(c);
            return poly;
        }

        public static Curve CreateInterpolatedCurve(IEnumerable<Point3d> points, int degree)
        {
            return NurbsCurve.CreateInterpolated(points?.ToList(), degree);
        }

        /// <summary>
        /// The knot style is dropped here, so the result matches the two-argument overload.
        /// RhinoCommon uses the style to choose uniform, chord-length or square-root chord
        /// parameterisation, or a periodic curve.
        /// </summary>
        public static Curve CreateInterpolatedCurve(IEnumerable<Point3d> points, int degree, CurveKnotStyle knots)
        {
            return CreateInterpolatedCurve(points, degree);
        }
    }

    public enum CurveKnotStyle
    {
        Uniform = 0,
        Chord = 1,
        ChordSquareRoot = 2,
        UniformPeriodic = 3,
        ChordPeriodic = 4,
        ChordSquareRootPeriodic = 5
    }
}
