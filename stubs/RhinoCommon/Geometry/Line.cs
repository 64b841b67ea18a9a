// Stand-in for RhinoCommon: Line, plain value math.
using System;

namespace Rhino.Geometry
{
    [Serializable]
    public struct Line : IEquatable<Line>
    {
        public Line(Point3d from, Point3d to)
        {
            From = from;
            To = to;
        }

        public Line(Point3d start, Vector3d span) : this(start, start + span)
        {
        }

        public Line(Point3d start, Vector3d direction, double length) : this(start, start + Unit(direction) * length)
        {
        }

        public Line(double x0, double y0, double z0, double x1, double y1, double z1)
            : this(new Point3d(x0, y0, z0), new Point3d(x1, y1, z1))
        {
        }

        private static Vector3d Unit(Vector3d v)
        {
            v.Unitize();
            return v;
        }

        public Point3d From { get; set; }
        public Point3d To { get; set; }
        public double FromX => From.X;
        public double FromY => From.Y;
        public double FromZ => From.Z;
        public double ToX => To.X;
        public double ToY => To.Y;
        public double ToZ => To.Z;

        public static Line Unset => new Line(Point3d.Unset, Point3d.Unset);

        public bool IsValid => From.IsValid && To.IsValid && From != To;
        public Vector3d Direction => To - From;
        public Vector3d UnitTangent => Unit(Direction);

        public double Length
        {
            get => From.DistanceTo(To);
            set => To = From + UnitTangent * value;
        }

        public BoundingBox BoundingBox => new BoundingBox(new[] { From, To });

        public Point3d PointAt(double t) => From + (To - From) * t;

        public Point3d PointAtLength(double distance) => From + UnitTangent * distance;

        public double ClosestParameter(Point3d testPoint)
        {
            var d = Direction;
            var l2 = d.SquareLength;
            return l2 > 0 ? ((testPoint - From) * d) / l2 : 0.0;
        }

        public Point3d ClosestPoint(Point3d testPoint, bool limitToFiniteSegment)
        {
            var t = ClosestParameter(testPoint);
            if (limitToFiniteSegment)
            {
                t = RhinoMath.Clamp(t, 0, 1);
            }
            return PointAt(t);
        }

        public double DistanceTo(Point3d testPoint, bool limitToFiniteSegment)
        {
            return ClosestPoint(testPoint, limitToFiniteSegment).DistanceTo(testPoint);
        }

        public double MinimumDistanceTo(Point3d testPoint) => DistanceTo(testPoint, true);

        public void Flip()
        {
            var f = From;
            From = To;
            To = f;
        }

        public bool Extend(double startLength, double endLength)
        {
            var u = UnitTangent;
            if (u.IsZero)
            {
                return false;
            }
            var f = From - u * startLength;
            To = To + u * endLength;
            From = f;
            return true;
        }

        public bool Transform(Transform xform)
        {
            From = xform * From;
            To = xform * To;
            return true;
        }

        public NurbsCurve ToNurbsCurve() => NurbsCurve.CreateFromLine(this);

        public static bool operator ==(Line a, Line b) => a.From == b.From && a.To == b.To;
        public static bool operator !=(Line a, Line b) => !(a == b);

        public bool Equals(Line other) => this == other;
        public override bool Equals(object obj) => obj is Line l && this == l;
        public override int GetHashCode() => From.GetHashCode() ^ (To.GetHashCode() * 397);
        public override string ToString() => From + "," + To;
    }
}
