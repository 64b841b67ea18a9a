// Stand-in for RhinoCommon: NurbsCurve evaluated by de Boor's algorithm on homogeneous points.
// Knot vectors follow Rhino's convention (point count + degree - 1 knots). CreateSpiral samples the
// spiral and interpolates it with a cubic instead of Rhino's fitting.
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry.Collections;

namespace Rhino.Geometry
{
    /// <summary>
    /// Evaluates rational B-spline curves in PointAt with de Boor's algorithm, padding the stored
    /// knots to the full clamped vector through U. Create writes the given points directly as
    /// control points with clamped or periodic knots. CreateInterpolated instead finds control
    /// points through the samples: chord-length parameters, averaged knots, one BasisRow per sample
    /// and a banded Solve, falling back to Create when the system is singular. Both spiral builders
    /// sample points and pass them to CreateInterpolated. The point and knot lists are views that
    /// write straight into the curve's own lists.
    /// </summary>
    [Serializable]
    public struct ControlPoint
    {
        public ControlPoint(Point3d location, double weight)
        {
            Location = location;
            Weight = weight;
        }

        public ControlPoint(Point3d location) : this(location, 1.0)
        {
        }

        public Point3d Location { get; set; }
        public double Weight { get; set; }
    }

    [Serializable]
    public class NurbsCurve : Curve
    {
        private int m_degree;
        internal List<ControlPoint> m_cv = new List<ControlPoint>();
        internal List<double> m_knots = new List<double>();

        public NurbsCurve(int degree, int pointCount)
        {
            m_degree = degree;
            for (var i = 0; i < pointCount; i++) m_cv.Add(new ControlPoint(Point3d.Origin, 1));
            for (var i = 0; i < pointCount + degree - 1; i++) m_knots.Add(i);
        }

        public NurbsCurve(NurbsCurve other)
        {
            m_degree = other.m_degree;
            m_cv = new List<ControlPoint>(other.m_cv);
            m_knots = new List<double>(other.m_knots);
        }

        public override int Degree => m_degree;
        public int Order => m_degree + 1;
        /// <summary>
        /// Computed from the weights, so a curve whose weights are all 1 is never rational here;
        /// RhinoCommon reports the curve's stored rational flag, which can be set even when every
        /// weight is 1.
        /// </summary>
        public bool IsRational => m_cv.Any(c => c.Weight != 1.0);
        public NurbsCurvePointList Points => new NurbsCurvePointList(this);
        public NurbsCurveKnotList Knots => new NurbsCurveKnotList(this);

        public override Interval Domain
        {
            get => m_knots.Count >= 2 ? new Interval(m_knots[m_degree - 1], m_knots[m_knots.Count - m_degree]) : new Interval(0, 0);
            set
            {
                var d = Domain;
                for (var i = 0; i < m_knots.Count; i++) m_knots[i] = value.ParameterAt(d.NormalizedParameterAt(m_knots[i]));
            }
        }

        public override bool IsValid => m_degree >= 1 && m_cv.Count > m_degree && m_knots.Count == m_cv.Count + m_degree - 1 && Domain.IsIncreasing;

        internal override bool SamplesAreExact => m_degree == 1;

        internal void SetKnots(double[] knots)
        {
            if (knots.Length == m_knots.Count) m_knots = knots.ToList();
        }

        public static NurbsCurve Create(bool periodic, int degree, IEnumerable<Point3d> points)
        {
            var pts = points?.ToList();
            if (pts == null || degree < 1 || pts.Count < 2)
            {
                return null;
            }
            degree = Math.Min(degree, pts.Count - 1);
            if (periodic && pts.Count > degree + 1)
            {
                if (pts[0].DistanceTo(pts[pts.Count - 1]) <= RhinoMath.ZeroTolerance) pts.RemoveAt(pts.Count - 1);
                var n = pts.Count;
                for (var i = 0; i < degree; i++) pts.Add(pts[i]);
                var c = new NurbsCurve(degree, pts.Count);
                for (var i = 0; i < pts.Count; i++) c.m_cv[i] = new ControlPoint(pts[i]);
                for (var i = 0; i < c.m_knots.Count; i++) c.m_knots[i] = i - degree + 1;
                return c;
            }
            var curve = new NurbsCurve(degree, pts.Count);
            for (var i = 0; i < pts.Count; i++) curve.m_cv[i] = new ControlPoint(pts[i]);
            var spans = pts.Count - degree;
            for (var i = 0; i < curve.m_knots.Count; i++) curve.m_knots[i] = RhinoMath.Clamp(i - degree + 1, 0, spans);
            return curve;
        }

        public static NurbsCurve CreateFromLine(Line line)
        {
            var c = Create(false, 1, new[] { line.From, line.To });
            c.m_knots[0] = 0;
            c.m_knots[1] = line.Length;
            return c;
        }

        public static NurbsCurve CreateFromCircle(Circle circle) => CreateFromArc(new Arc(circle, 2 * Math.PI));

        // Rational quadratic arcs of at most a quarter turn each; parameter runs over the arc length.
        public static NurbsCurve CreateFromArc(Arc arc)
        {
            if (!arc.IsValid)
            {
                return null;
            }
            var angle = arc.Angle;
            var segments = Math.Max(1, (int)Math.Ceiling(angle / (0.5 * Math.PI) - 1e-9));
            var da = angle / segments;
            var w = Math.Cos(da / 2);
            var c = new NurbsCurve(2, 2 * segments + 1);
            var pl = arc.Plane;
            var r = arc.Radius;
            var len = arc.Length;
            for (var i = 0; i <= segments; i++)
            {
                var a = arc.AngleDomain.T0 + i * da;
                c.m_cv[2 * i] = new ControlPoint(pl.PointAt(r * Math.Cos(a), r * Math.Sin(a)), 1);
                if (i < segments)
                {
                    var m = a + da / 2;
                    var rm = r / w;
                    c.m_cv[2 * i + 1] = new ControlPoint(pl.PointAt(rm * Math.Cos(m), rm * Math.Sin(m)), w);
                }
            }
            for (var i = 0; i < c.m_knots.Count; i++) c.m_knots[i] = len * (i / 2) / segments;
            return c;
        }

        public static NurbsCurve CreateFromEllipse(Ellipse ellipse)
        {
            var c = CreateFromCircle(new Circle(Plane.WorldXY, 1));
            var xform = Geometry.Transform.PlaneToPlane(Plane.WorldXY, ellipse.Plane) * Geometry.Transform.Scale(Plane.WorldXY, ellipse.Radius1, ellipse.Radius2, 1);
            c.Transform(xform);
            return c;
        }

        // Global interpolation with chord-length parameters and averaged knots (clamped ends).
        internal static NurbsCurve CreateInterpolated(List<Point3d> pts, int degree)
        {
            if (pts == null)
            {
                return null;
            }
            pts = pts.Where((p, i) => i == 0 || p.DistanceTo(pts[i - 1]) > RhinoMath.ZeroTolerance).ToList();
            if (pts.Count < 2)
            {
                return null;
            }
            degree = Math.Max(1, Math.Min(degree, pts.Count - 1));
            var n = pts.Count;
            var u = new double[n];
            for (var i = 1; i < n; i++) u[i] = u[i - 1] + pts[i].DistanceTo(pts[i - 1]);
            var full = new double[n + degree + 1];
            for (var i = 0; i <= degree; i++)
            {
                full[i] = 0;
                full[n + i] = u[n - 1];
            }
            for (var j = 1; j < n - degree; j++)
            {
                var s = 0.0;
                for (var i = j; i < j + degree; i++) s += u[i];
                full[j + degree] = s / degree;
            }
            var c = new NurbsCurve(degree, n);
            for (var i = 0; i < c.m_knots.Count; i++) c.m_knots[i] = full[i + 1];
            var rows = new double[n][];
            for (var k = 0; k < n; k++) rows[k] = BasisRow(full, degree, n, u[k]);
            var rhs = new double[3][];
            for (var d = 0; d < 3; d++) rhs[d] = pts.Select(p => p[d]).ToArray();
            if (!Solve(rows, rhs, degree))
            {
                return Create(false, degree, pts);
            }
            for (var i = 0; i < n; i++) c.m_cv[i] = new ControlPoint(new Point3d(rhs[0][i], rhs[1][i], rhs[2][i]));
            return c;
        }

        private static double[] BasisRow(double[] full, int p, int n, double t)
        {
            var row = new double[n];
            var span = p;
            while (span < n - 1 && t >= full[span + 1]) span++;
            var nb = new double[p + 1];
            nb[0] = 1;
            var left = new double[p + 1];
            var right = new double[p + 1];
            for (var j = 1; j <= p; j++)
            {
                left[j] = t - full[span + 1 - j];
                right[j] = full[span + j] - t;
                var saved = 0.0;
                for (var r = 0; r < j; r++)
                {
                    var den = right[r + 1] + left[j - r];
                    var temp = den != 0 ? nb[r] / den : 0;
                    nb[r] = saved + right[r + 1] * temp;
                    saved = left[j - r] * temp;
                }
                nb[j] = saved;
            }
            for (var j = 0; j <= p; j++) row[span - p + j] = nb[j];
            return row;
        }

        // Gaussian elimination restricted to the band where the collocation rows are non-zero.
        private static bool Solve(double[][] a, double[][] rhs, int p)
        {
            var n = a.Length;
            for (var col = 0; col < n; col++)
            {
                var pivot = col;
                var limit = Math.Min(n, col + p + 2);
                for (var r = col + 1; r < limit; r++)
                {
                    if (Math.Abs(a[r][col]) > Math.Abs(a[pivot][col])) pivot = r;
                }
                if (Math.Abs(a[pivot][col]) < 1e-14)
                {
                    return false;
                }
                if (pivot != col)
                {
                    var t = a[pivot]; a[pivot] = a[col]; a[col] = t;
                    foreach (var b in rhs)
                    {
                        var s = b[pivot]; b[pivot] = b[col]; b[col] = s;
                    }
                }
                var last = Math.Min(n, col + 2 * p + 3);
                for (var r = col + 1; r < limit; r++)
                {
                    var f = a[r][col] / a[col][col];
                    if (f == 0) continue;
                    for (var k = col; k < last; k++) a[r][k] -= f * a[col][k];
                    foreach (var b in rhs) b[r] -= f * b[col];
                }
            }
            for (var r = n - 1; r >= 0; r--)
            {
                var last = Math.Min(n, r + 2 * p + 3);
                foreach (var b in rhs)
                {
                    var s = b[r];
                    for (var k = r + 1; k < last; k++) s -= a[r][k] * b[k];
                    b[r] = s / a[r][r];
                }
            }
            return true;
        }

        // Negative turn counts turn clockwise around the axis.
        public static NurbsCurve CreateSpiral(Point3d axisStart, Vector3d axisDir, Point3d radiusPoint, double pitch, double turnCount, double radius0, double radius1)
        {
            if (!axisDir.Unitize() || turnCount == 0)
            {
                return null;
            }
            var start = axisStart + axisDir * ((radiusPoint - axisStart) * axisDir);
            var x = radiusPoint - start;
            if (!x.Unitize())
            {
                return null;
            }
            var y = Vector3d.CrossProduct(axisDir, x);
            var n = Math.Max(8, (int)Math.Ceiling(Math.Abs(turnCount) * 16));
            var pts = new List<Point3d>();
            for (var i = 0; i <= n; i++)
            {
                var s = (double)i / n;
                var a = 2 * Math.PI * turnCount * s;
                var r = radius0 + (radius1 - radius0) * s;
                pts.Add(start + axisDir * (pitch * Math.Abs(turnCount) * s) + x * (r * Math.Cos(a)) + y * (r * Math.Sin(a)));
            }
            return CreateInterpolated(pts, 3);
        }

        // Spiral around a rail between two rail parameters; frames are carried along by parallel transport. A turn count of 0
        // takes the turns from the pitch (rail length / pitch); negative values turn clockwise.
        public static NurbsCurve CreateSpiral(Curve railCurve, double t0, double t1, Point3d radiusPoint, double pitch, double turnCount, double radius0, double radius1, int pointsPerTurn)
        {
            if (turnCount == 0 && pitch != 0 && railCurve != null)
            {
                turnCount = railCurve.GetLength(new Interval(Math.Min(t0, t1), Math.Max(t0, t1))) / pitch;
            }
            if (railCurve == null || turnCount == 0)
            {
                return null;
            }
            // Any value below 4 becomes 4 here, including 0 and negative values; RhinoCommon uses
            // its own default number of points per turn when the value is 0 or less.
            var ppt = Math.Max(4, pointsPerTurn);
            var n = Math.Max(8, (int)Math.Ceiling(Math.Abs(turnCount) * ppt));
            var tan = railCurve.TangentAt(t0);
            var x = radiusPoint - railCurve.PointAt(t0);
            x -= tan * (x * tan);
            if (!x.Unitize())
            {
                x.PerpendicularTo(tan);
                x.Unitize();
            }
            var pts = new List<Point3d>();
            var prevTan = tan;
            for (var i = 0; i <= n; i++)
            {
                var s = (double)i / n;
                var t = t0 + (t1 - t0) * s;
                var p = railCurve.PointAt(t);
                tan = railCurve.TangentAt(t);
                var rot = Geometry.Transform.Rotation(prevTan, tan, Point3d.Origin);
                x = rot * x;
                x -= tan * (x * tan);
                x.Unitize();
                prevTan = tan;
                var y = Vector3d.CrossProduct(tan, x);
                var a = 2 * Math.PI * turnCount * s;
                var r = radius0 + (radius1 - radius0) * s;
                pts.Add(p + x * (r * Math.Cos(a)) + y * (r * Math.Sin(a)));
            }
            return CreateInterpolated(pts, 3);
        }

        // Knot i of the full (clamped-end) vector that de Boor's algorithm reads.
        private double U(int i) => m_knots[Math.Min(Math.Max(i - 1, 0), m_knots.Count - 1)];

        public override Point3d PointAt(double t)
        {
            if (!IsValid)
            {
                return Point3d.Unset;
            }
            var p = m_degree;
            var n = m_cv.Count;
            var d = Domain;
            t = RhinoMath.Clamp(t, d.T0, d.T1);
            int lo = p, hi = n - 1;
            while (lo < hi)
            {
                var mid = (lo + hi + 1) / 2;
                if (U(mid) <= t) lo = mid;
                else hi = mid - 1;
            }
            var k = lo;
            var hx = new double[p + 1];
            var hy = new double[p + 1];
            var hz = new double[p + 1];
            var hw = new double[p + 1];
            for (var j = 0; j <= p; j++)
            {
                var cv = m_cv[k - p + j];
                hx[j] = cv.Location.X * cv.Weight;
                hy[j] = cv.Location.Y * cv.Weight;
                hz[j] = cv.Location.Z * cv.Weight;
                hw[j] = cv.Weight;
            }
            for (var r = 1; r <= p; r++)
            {
                for (var j = p; j >= r; j--)
                {
                    var i = k - p + j;
                    var den = U(i + p - r + 1) - U(i);
                    var a = den != 0 ? (t - U(i)) / den : 0;
                    hx[j] = (1 - a) * hx[j - 1] + a * hx[j];
                    hy[j] = (1 - a) * hy[j - 1] + a * hy[j];
                    hz[j] = (1 - a) * hz[j - 1] + a * hz[j];
                    hw[j] = (1 - a) * hw[j - 1] + a * hw[j];
                }
            }
            var w = hw[p] != 0 ? hw[p] : 1;
            return new Point3d(hx[p] / w, hy[p] / w, hz[p] / w);
        }

        internal override double[] SampleParameters()
        {
            var d = Domain;
            var distinct = m_knots.Where(k => k >= d.T0 && k <= d.T1).Distinct().OrderBy(k => k).ToList();
            if (distinct.Count < 2)
            {
                distinct = new List<double> { d.T0, d.T1 };
            }
            var per = m_degree == 1 ? 1 : Math.Max(4, Math.Min(16, 4096 / distinct.Count));
            var r = new List<double>();
            for (var i = 0; i < distinct.Count - 1; i++)
            {
                for (var j = 0; j < per; j++) r.Add(distinct[i] + (distinct[i + 1] - distinct[i]) * j / per);
            }
            r.Add(distinct[distinct.Count - 1]);
            return r.ToArray();
        }

        public override bool Reverse()
        {
            m_cv.Reverse();
            m_knots = m_knots.Select(k => -k).Reverse().ToList();
            return true;
        }

        public override bool Transform(Transform xform)
        {
            for (var i = 0; i < m_cv.Count; i++) m_cv[i] = new ControlPoint(xform * m_cv[i].Location, m_cv[i].Weight);
            return true;
        }

        public override GeometryBase Duplicate() => new NurbsCurve(this);

        public override NurbsCurve ToNurbsCurve() => new NurbsCurve(this);

        public override bool TryGetPolyline(out Polyline polyline)
        {
            polyline = null;
            if (m_degree != 1)
            {
                return false;
            }
            polyline = new Polyline(m_cv.Select(c => c.Location));
            return true;
        }

        public override Curve[] DuplicateSegments()
        {
            if (m_degree != 1)
            {
                return base.DuplicateSegments();
            }
            var r = new List<Curve>();
            for (var i = 1; i < m_cv.Count; i++) r.Add(new LineCurve(m_cv[i - 1].Location, m_cv[i].Location));
            return r.ToArray();
        }
    }
}

namespace Rhino.Geometry.Collections
{
    public class NurbsCurvePointList : IEnumerable<ControlPoint>
    {
        private readonly NurbsCurve m_curve;

        internal NurbsCurvePointList(NurbsCurve curve)
        {
            m_curve = curve;
        }

        public int Count => m_curve.m_cv.Count;

        public ControlPoint this[int index]
        {
            get => m_curve.m_cv[index];
            set => m_curve.m_cv[index] = value;
        }

        /// <summary>
        /// Keeps the control point's current weight; RhinoCommon sets the weight to 1 with this
        /// overload.
        /// </summary>
        public bool SetPoint(int index, Point3d point)
        {
            m_curve.m_cv[index] = new ControlPoint(point, m_curve.m_cv[index].Weight);
            return true;
        }

        public bool SetPoint(int index, Point3d point, double weight)
        {
            m_curve.m_cv[index] = new ControlPoint(point, weight);
            return true;
        }

        public bool SetWeight(int index, double weight)
        {
            m_curve.m_cv[index] = new ControlPoint(m_curve.m_cv[index].Location, weight);
            return true;
        }

        public double GetWeight(int index) => m_curve.m_cv[index].Weight;

        public IEnumerator<ControlPoint> GetEnumerator() => m_curve.m_cv.GetEnumerator();

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class NurbsCurveKnotList : IEnumerable<double>
    {
        private readonly NurbsCurve m_curve;

        internal NurbsCurveKnotList(NurbsCurve curve)
        {
            m_curve = curve;
        }

        public int Count => m_curve.m_knots.Count;

        public double this[int index]
        {
            get => m_curve.m_knots[index];
            set => m_curve.m_knots[index] = value;
        }

        public IEnumerator<double> GetEnumerator() => m_curve.m_knots.GetEnumerator();

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
