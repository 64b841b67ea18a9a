// Stand-in for RhinoCommon: PolylineCurve, LineCurve, ArcCurve and PolyCurve, evaluated exactly.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Rhino.Geometry
{
    [Serializable]
    public class PolylineCurve : Curve
    {
        private List<Point3d> m_points;
        private List<double> m_t;

        public PolylineCurve()
        {
            m_points = new List<Point3d>();
            m_t = new List<double>();
        }

        public PolylineCurve(IEnumerable<Point3d> points)
        {
            m_points = points?.ToList() ?? new List<Point3d>();
            m_t = Enumerable.Range(0, m_points.Count).Select(i => (double)i).ToList();
        }

        public PolylineCurve(IEnumerable<Point3d> points, IEnumerable<double> parameters)
        {
            m_points = points?.ToList() ?? new List<Point3d>();
            m_t = parameters?.ToList() ?? new List<double>();
        }

        public PolylineCurve(PolylineCurve other) : this(other.m_points, other.m_t)
        {
        }

        public int PointCount => m_points.Count;

        public Point3d Point(int index) => m_points[index];

        public void SetPoint(int index, Point3d point) => m_points[index] = point;

        public double Parameter(int index) => m_t[index];

        public Polyline ToPolyline() => new Polyline(m_points);

        public override Interval Domain
        {
            get => m_t.Count >= 2 ? new Interval(m_t[0], m_t[m_t.Count - 1]) : new Interval(0, 0);
            set
            {
                var d = Domain;
                for (var i = 0; i < m_t.Count; i++) m_t[i] = value.ParameterAt(d.NormalizedParameterAt(m_t[i]));
            }
        }

        public override bool IsValid => m_points.Count >= 2 && m_t.Count == m_points.Count && Domain.IsIncreasing;

        public override bool IsClosed => m_points.Count >= 4 && m_points[0].DistanceTo(m_points[m_points.Count - 1]) <= RhinoMath.ZeroTolerance;

        internal override bool SamplesAreExact => true;

        internal override double[] SampleParameters() => m_t.ToArray();

        private int Span(double t)
        {
            int lo = 0, hi = Math.Max(0, m_t.Count - 2);
            while (lo < hi)
            {
                var mid = (lo + hi) / 2;
                if (t > m_t[mid + 1]) lo = mid + 1;
                else hi = mid;
            }
            return lo;
        }

        public override Point3d PointAt(double t)
        {
            if (m_points.Count == 0)
            {
                return Point3d.Unset;
            }
            if (m_points.Count == 1)
            {
                return m_points[0];
            }
            var i = Span(t);
            var len = m_t[i + 1] - m_t[i];
            var f = len != 0 ? (t - m_t[i]) / len : 0;
            return m_points[i] + (m_points[i + 1] - m_points[i]) * f;
        }

        public override Vector3d TangentAt(double t)
        {
            if (m_points.Count < 2)
            {
                return Vector3d.Zero;
            }
            var v = m_points[Span(t) + 1] - m_points[Span(t)];
            v.Unitize();
            return v;
        }

        public override double GetLength()
        {
            var l = 0.0;
            for (var i = 1; i < m_points.Count; i++) l += m_points[i].DistanceTo(m_points[i - 1]);
            return l;
        }

        public override bool Reverse()
        {
            m_points.Reverse();
            var r = m_t.Select(x => -x).Reverse().ToList();
            m_t = r;
            return true;
        }

        public override bool Transform(Transform xform)
        {
            for (var i = 0; i < m_points.Count; i++) m_points[i] = xform * m_points[i];
            return true;
        }

        public override GeometryBase Duplicate() => new PolylineCurve(this);

        public override bool TryGetPolyline(out Polyline polyline)
        {
            polyline = new Polyline(m_points);
            return true;
        }

        public override Curve[] DuplicateSegments()
        {
            var r = new Curve[Math.Max(0, m_points.Count - 1)];
            for (var i = 0; i < r.Length; i++) r[i] = new LineCurve(m_points[i], m_points[i + 1]);
            return r;
        }

        public override NurbsCurve ToNurbsCurve()
        {
            var n = NurbsCurve.Create(false, 1, m_points);
            n?.SetKnots(m_t.ToArray());
            return n;
        }
    }

    [Serializable]
    public class LineCurve : Curve
    {
        private Interval m_domain;

        public LineCurve()
        {
        }

        public LineCurve(Point3d from, Point3d to) : this(new Line(from, to))
        {
        }

        public LineCurve(Line line) : this(line, 0, line.Length)
        {
        }

        public LineCurve(Line line, double t0, double t1)
        {
            Line = line;
            m_domain = new Interval(t0, t1);
        }

        public LineCurve(Point2d a, Point2d b) : this(new Point3d(a.X, a.Y, 0), new Point3d(b.X, b.Y, 0))
        {
        }

        public Line Line { get; set; }

        public override Interval Domain
        {
            get => m_domain;
            set => m_domain = value;
        }

        public override bool IsValid => Line.IsValid && m_domain.IsIncreasing;

        public override bool IsClosed => false;

        internal override bool SamplesAreExact => true;

        internal override double[] SampleParameters() => new[] { m_domain.T0, m_domain.T1 };

        public override Point3d PointAt(double t) => Line.PointAt(m_domain.NormalizedParameterAt(t));

        public override Vector3d TangentAt(double t) => Line.UnitTangent;

        public override double GetLength() => Line.Length;

        public override bool Reverse()
        {
            var l = Line;
            l.Flip();
            Line = l;
            m_domain = new Interval(-m_domain.T1, -m_domain.T0);
            return true;
        }

        public override bool Transform(Transform xform)
        {
            var l = Line;
            l.Transform(xform);
            Line = l;
            return true;
        }

        public override GeometryBase Duplicate() => new LineCurve(Line, m_domain.T0, m_domain.T1);

        public override bool TryGetPolyline(out Polyline polyline)
        {
            polyline = new Polyline(new[] { Line.From, Line.To });
            return true;
        }

        public override NurbsCurve ToNurbsCurve()
        {
            var n = NurbsCurve.CreateFromLine(Line);
            n.Domain = m_domain;
            return n;
        }
    }

    [Serializable]
    public class ArcCurve : Curve
    {
        private Interval m_domain;

        public ArcCurve()
        {
        }

        public ArcCurve(Arc arc) : this(arc, arc.AngleDomain.T0, arc.AngleDomain.T1)
        {
        }

        public ArcCurve(Arc arc, double t0, double t1)
        {
            Arc = arc;
            m_domain = new Interval(t0, t1);
        }

        public ArcCurve(Circle circle) : this(new Arc(circle, 2 * Math.PI))
        {
        }

        public ArcCurve(ArcCurve other) : this(other.Arc, other.m_domain.T0, other.m_domain.T1)
        {
        }

        public Arc Arc { get; private set; }
        public double Radius => Arc.Radius;
        public double AngleRadians => Arc.Angle;
        public double AngleDegrees => Arc.AngleDegrees;
        public bool IsCompleteCircle => Arc.IsCircle;

        public override Interval Domain
        {
            get => m_domain;
            set => m_domain = value;
        }

        public override int Degree => 2;

        public override bool IsValid => Arc.IsValid && m_domain.IsIncreasing;

        public override bool IsClosed => IsCompleteCircle;

        private double AngleAt(double t) => Arc.AngleDomain.ParameterAt(m_domain.NormalizedParameterAt(t));

        internal override double[] SampleParameters()
        {
            var n = Math.Max(8, (int)Math.Ceiling(Math.Abs(Arc.Angle) / (2 * Math.PI) * 256));
            return Enumerable.Range(0, n + 1).Select(i => m_domain.ParameterAt((double)i / n)).ToArray();
        }

        public override Point3d PointAt(double t) => Arc.PointAt(AngleAt(t));

        public override Vector3d TangentAt(double t) => Arc.TangentAt(AngleAt(t));

        public override double GetLength() => Arc.Length;

        public override bool Reverse()
        {
            var a = Arc;
            a.Reverse();
            Arc = a;
            m_domain = new Interval(-m_domain.T1, -m_domain.T0);
            return true;
        }

        public override bool Transform(Transform xform)
        {
            var a = Arc;
            var ok = a.Transform(xform);
            Arc = a;
            return ok;
        }

        public override GeometryBase Duplicate() => new ArcCurve(this);

        public override bool TryGetCircle(out Circle circle, double tolerance)
        {
            circle = IsCompleteCircle ? new Circle(Arc.Plane, Arc.Radius) : Circle.Unset;
            return IsCompleteCircle;
        }

        public override bool TryGetArc(out Arc arc, double tolerance)
        {
            arc = Arc;
            return true;
        }

        public override NurbsCurve ToNurbsCurve()
        {
            var n = NurbsCurve.CreateFromArc(Arc);
            n.Domain = m_domain;
            return n;
        }
    }

    [Serializable]
    public class PolyCurve : Curve
    {
        private readonly List<Curve> m_segments = new List<Curve>();
        private double m_t0;

        public PolyCurve()
        {
        }

        public int SegmentCount => m_segments.Count;

        public Curve SegmentCurve(int index) => index >= 0 && index < m_segments.Count ? m_segments[index] : null;

        public Curve[] Explode() => m_segments.Select(s => s.DuplicateCurve()).ToArray();

        /// <summary>
        /// Copies the curve unchanged and accepts it even when it or this polycurve is closed.
        /// RhinoCommon's Append moves the new segment's start onto the polycurve's end, and fails
        /// when the polycurve is closed or when a closed segment is added to a non-empty one.
        /// </summary>
        public bool Append(Curve curve)
        {
            if (curve == null)
            {
                return false;
            }
            if (curve is PolyCurve pc)
            {
                foreach (var s in pc.m_segments) m_segments.Add(s.DuplicateCurve());
            }
            else
            {
                m_segments.Add(curve.DuplicateCurve());
            }
            return true;
        }

        public bool Append(Line line) => Append(new LineCurve(line));

        public bool Append(Arc arc) => Append(new ArcCurve(arc));

        /// <summary>
        /// Does just what Append does here, with no check on closed curves. RhinoCommon's
        /// AppendSegment leaves the segment's geometry unmoved but fails when the polycurve is
        /// closed or when a closed segment is added to a non-empty one.
        /// </summary>
        public bool AppendSegment(Curve curve) => Append(curve);

        public override Interval Domain
        {
            get => new Interval(m_t0, m_t0 + m_segments.Sum(s => s.Domain.Length));
            set
            {
                var d = Domain;
                var scale = d.Length != 0 ? value.Length / d.Length : 1;
                foreach (var s in m_segments) s.Domain = new Interval(s.Domain.T0, s.Domain.T0 + s.Domain.Length * scale);
                m_t0 = value.T0;
            }
        }

        public override int Degree => m_segments.Count == 0 ? 1 : m_segments.Max(s => s.Degree);

        public override bool IsValid => m_segments.Count > 0 && m_segments.All(s => s.IsValid);

        internal override bool SamplesAreExact => m_segments.All(s => s.SamplesAreExact);

        private int Locate(double t, out double local)
        {
            var start = m_t0;
            for (var i = 0; i < m_segments.Count; i++)
            {
                var d = m_segments[i].Domain;
                if (t <= start + d.Length || i == m_segments.Count - 1)
                {
                    local = d.T0 + (t - start);
                    return i;
                }
                start += d.Length;
            }
            local = 0;
            return -1;
        }

        internal override double[] SampleParameters()
        {
            var r = new List<double>();
            var start = m_t0;
            foreach (var s in m_segments)
            {
                var d = s.Domain;
                foreach (var t in s.SampleParameters())
                {
                    var g = start + (t - d.T0);
                    if (r.Count == 0 || g > r[r.Count - 1]) r.Add(g);
                }
                start += d.Length;
            }
            if (r.Count == 0) r.Add(m_t0);
            return r.ToArray();
        }

        public override Point3d PointAt(double t)
        {
            var i = Locate(t, out var local);
            return i < 0 ? Point3d.Unset : m_segments[i].PointAt(local);
        }

        public override Vector3d TangentAt(double t)
        {
            var i = Locate(t, out var local);
            return i < 0 ? Vector3d.Zero : m_segments[i].TangentAt(local);
        }

        public override double GetLength() => m_segments.Sum(s => s.GetLength());

        public override bool Reverse()
        {
            var end = Domain.T1;
            m_segments.Reverse();
            foreach (var s in m_segments) s.Reverse();
            m_t0 = -end;
            return true;
        }

        public override bool Transform(Transform xform)
        {
            var ok = true;
            foreach (var s in m_segments) ok &= s.Transform(xform);
            return ok;
        }

        public override GeometryBase Duplicate()
        {
            var p = new PolyCurve { m_t0 = m_t0 };
            foreach (var s in m_segments) p.m_segments.Add(s.DuplicateCurve());
            return p;
        }

        public override bool TryGetPolyline(out Polyline polyline)
        {
            polyline = new Polyline();
            foreach (var s in m_segments)
            {
                if (!s.TryGetPolyline(out var pl))
                {
                    polyline = null;
                    return false;
                }
                for (var i = polyline.Count == 0 ? 0 : 1; i < pl.Count; i++) polyline.Add(pl[i]);
            }
            return polyline.Count >= 2;
        }

        public override Curve[] DuplicateSegments() => m_segments.SelectMany(s => s.DuplicateSegments()).ToArray();
    }
}
