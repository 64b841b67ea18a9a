// Stand-in for RhinoCommon: Circle and Arc, plain value math.
using System;

namespace Rhino.Geometry
{
    [Serializable]
    public struct Circle : IEquatable<Circle>
    {
        public Circle(double radius) : this(Plane.WorldXY, radius)
        {
        }

        public Circle(Plane plane, double radius)
        {
            Plane = plane;
            Radius = radius;
        }

        public Circle(Point3d center, double radius) : this(new Plane(center, Vector3d.XAxis, Vector3d.YAxis), radius)
        {
        }

        public Circle(Plane plane, Point3d center, double radius)
        {
            plane.Origin = center;
            Plane = plane;
            Radius = radius;
        }

        public Circle(Point3d point1, Point3d point2, Point3d point3)
        {
            this = Unset;
            var a = point2 - point1;
            var b = point3 - point1;
            var n = Vector3d.CrossProduct(a, b);
            var n2 = n.SquareLength;
            if (n2 <= 1e-24)
            {
                return;
            }
            var offset = (Vector3d.CrossProduct(n, a) * b.SquareLength + Vector3d.CrossProduct(b, n) * a.SquareLength) / (2 * n2);
            var center = point1 + offset;
            Plane = new Plane(center, point1 - center, Vector3d.CrossProduct(n, point1 - center));
            Radius = offset.Length;
        }

        public Plane Plane { get; set; }
        public double Radius { get; set; }

        public static Circle Unset => new Circle(Plane.Unset, RhinoMath.UnsetValue);

        public Point3d Center
        {
            get => Plane.Origin;
            set
            {
                var p = Plane;
                p.Origin = value;
                Plane = p;
            }
        }

        public Vector3d Normal => Plane.ZAxis;
        public double Diameter
        {
            get => 2 * Radius;
            set => Radius = value / 2;
        }

        public double Circumference => 2 * Math.PI * Math.Abs(Radius);
        public bool IsValid => RhinoMath.IsValidDouble(Radius) && Radius > 0 && Plane.IsValid;
        public BoundingBox BoundingBox
        {
            get
            {
                var r = new double[3];
                for (var i = 0; i < 3; i++)
                {
                    r[i] = Radius * Math.Sqrt(Math.Max(0, 1 - Plane.ZAxis[i] * Plane.ZAxis[i]));
                }
                var c = Center;
                return new BoundingBox(c.X - r[0], c.Y - r[1], c.Z - r[2], c.X + r[0], c.Y + r[1], c.Z + r[2]);
            }
        }

        public Point3d PointAt(double t) => Plane.PointAt(Radius * Math.Cos(t), Radius * Math.Sin(t));

        public Vector3d TangentAt(double t) => Plane.XAxis * -Math.Sin(t) + Plane.YAxis * Math.Cos(t);

        public Vector3d DerivativeAt(int derivative, double t)
        {
            var k = derivative % 4;
            var c = Math.Cos(t) * Radius;
            var s = Math.Sin(t) * Radius;
            switch (k)
            {
                case 0: return Plane.XAxis * c + Plane.YAxis * s;
                case 1: return Plane.XAxis * -s + Plane.YAxis * c;
                case 2: return Plane.XAxis * -c + Plane.YAxis * -s;
                default: return Plane.XAxis * s + Plane.YAxis * -c;
            }
        }

        public bool ClosestParameter(Point3d testPoint, out double t)
        {
            Plane.ClosestParameter(testPoint, out var u, out var v);
            t = (u == 0 && v == 0) ? 0 : Math.Atan2(v, u);
            if (t < 0) t += 2 * Math.PI;
            return true;
        }

        public Point3d ClosestPoint(Point3d testPoint)
        {
            ClosestParameter(testPoint, out var t);
            return PointAt(t);
        }

        public bool Transform(Transform xform)
        {
            var c = xform * Center;
            var p = Plane;
            var ok = p.Transform(xform);
            var r = (xform * (Center + Plane.XAxis * Radius) - c).Length;
            Plane = p;
            Radius = r;
            return ok;
        }

        public bool Translate(Vector3d delta)
        {
            Center += delta;
            return true;
        }

        public bool Rotate(double angle, Vector3d axis, Point3d point) => Transform(Geometry.Transform.Rotation(angle, axis, point));

        public void Reverse()
        {
            var p = Plane;
            p.YAxis = -p.YAxis;
            p.ZAxis = -p.ZAxis;
            Plane = p;
        }

        public NurbsCurve ToNurbsCurve() => NurbsCurve.CreateFromCircle(this);

        public static bool operator ==(Circle a, Circle b) => a.Plane == b.Plane && a.Radius == b.Radius;
        public static bool operator !=(Circle a, Circle b) => !(a == b);

        public bool Equals(Circle other) => this == other;
        public override bool Equals(object obj) => obj is Circle c && this == c;
        public override int GetHashCode() => Plane.GetHashCode() ^ Radius.GetHashCode();
        public override string ToString() => "Circle: center " + Center + ", radius " + Radius.ToString(System.Globalization.CultureInfo.InvariantCulture);
    }

    [Serializable]
    public struct Arc : IEquatable<Arc>
    {
        public Arc(Circle circle, double angleRadians) : this(circle, new Interval(0, angleRadians))
        {
        }

        public Arc(Circle circle, Interval angleIntervalRadians)
        {
            Plane = circle.Plane;
            Radius = circle.Radius;
            AngleDomain = angleIntervalRadians;
        }

        public Arc(Plane plane, double radius, double angleRadians) : this(new Circle(plane, radius), angleRadians)
        {
        }

        public Arc(Point3d center, double radius, double angleRadians) : this(new Circle(center, radius), angleRadians)
        {
        }

        public Arc(Plane plane, Point3d center, double radius, double angleRadians) : this(new Circle(plane, center, radius), angleRadians)
        {
        }

        // Circle through the three points, swept from the start through the interior point to the end.
        public Arc(Point3d startPoint, Point3d pointOnInterior, Point3d endPoint)
        {
            var c = new Circle(startPoint, pointOnInterior, endPoint);
            Plane = c.Plane;
            Radius = c.Radius;
            AngleDomain = Interval.Unset;
            if (!c.IsValid)
            {
                return;
            }
            c.ClosestParameter(endPoint, out var te);
            AngleDomain = new Interval(0, te);
        }

        public Arc(Point3d pointA, Vector3d tangentA, Point3d pointB)
        {
            this = Unset;
            var chord = pointB - pointA;
            var n = Vector3d.CrossProduct(tangentA, chord);
            if (!n.Unitize() || !tangentA.Unitize())
            {
                return;
            }
            var toCenter = Vector3d.CrossProduct(n, tangentA);
            var r = chord.SquareLength / (2 * (chord * toCenter));
            var center = pointA + toCenter * r;
            var circle = new Circle(new Plane(center, pointA - center, tangentA), Math.Abs(r));
            circle.ClosestParameter(pointB, out var te);
            Plane = circle.Plane;
            Radius = circle.Radius;
            AngleDomain = new Interval(0, te);
        }

        public Plane Plane { get; set; }
        public double Radius { get; set; }
        public Interval AngleDomain { get; set; }

        public static Arc Unset => new Arc(Circle.Unset, Interval.Unset);

        public Point3d Center
        {
            get => Plane.Origin;
            set
            {
                var p = Plane;
                p.Origin = value;
                Plane = p;
            }
        }

        public double Angle
        {
            get => AngleDomain.Length;
            set => AngleDomain = new Interval(AngleDomain.T0, AngleDomain.T0 + value);
        }

        public double AngleDegrees => RhinoMath.ToDegrees(Angle);
        public double StartAngle => AngleDomain.T0;
        public double EndAngle => AngleDomain.T1;
        public double Diameter => 2 * Radius;
        public double Length => Math.Abs(Angle * Radius);
        public bool IsValid => RhinoMath.IsValidDouble(Radius) && Radius > 0 && Plane.IsValid && AngleDomain.IsIncreasing && Angle <= 2 * Math.PI + RhinoMath.ZeroTolerance;
        public bool IsCircle => Math.Abs(Math.Abs(Angle) - 2 * Math.PI) <= RhinoMath.ZeroTolerance;
        public Point3d StartPoint => PointAt(AngleDomain.T0);
        public Point3d MidPoint => PointAt(AngleDomain.Mid);
        public Point3d EndPoint => PointAt(AngleDomain.T1);
        public BoundingBox BoundingBox
        {
            get
            {
                var b = new BoundingBox(new[] { StartPoint, EndPoint });
                for (var i = 0; i <= 64; i++) b.Union(PointAt(AngleDomain.ParameterAt(i / 64.0)));
                return b;
            }
        }

        public Point3d PointAt(double t) => Plane.PointAt(Radius * Math.Cos(t), Radius * Math.Sin(t));

        public Vector3d TangentAt(double t) => Plane.XAxis * -Math.Sin(t) + Plane.YAxis * Math.Cos(t);

        public double ClosestParameter(Point3d testPoint)
        {
            new Circle(Plane, Radius).ClosestParameter(testPoint, out var t);
            var d = AngleDomain;
            while (t < d.T0) t += 2 * Math.PI;
            while (t > d.T0 + 2 * Math.PI) t -= 2 * Math.PI;
            if (t <= d.T1)
            {
                return t;
            }
            return PointAt(d.T0).DistanceTo(testPoint) <= PointAt(d.T1).DistanceTo(testPoint) ? d.T0 : d.T1;
        }

        public Point3d ClosestPoint(Point3d testPoint) => PointAt(ClosestParameter(testPoint));

        public bool Transform(Transform xform)
        {
            var c = new Circle(Plane, Radius);
            var ok = c.Transform(xform);
            Plane = c.Plane;
            Radius = c.Radius;
            return ok;
        }

        public void Reverse()
        {
            var c = new Circle(Plane, Radius);
            c.Reverse();
            Plane = c.Plane;
            AngleDomain = new Interval(-AngleDomain.T1, -AngleDomain.T0);
        }

        public NurbsCurve ToNurbsCurve() => NurbsCurve.CreateFromArc(this);

        public static bool operator ==(Arc a, Arc b) => a.Plane == b.Plane && a.Radius == b.Radius && a.AngleDomain == b.AngleDomain;
        public static bool operator !=(Arc a, Arc b) => !(a == b);

        public bool Equals(Arc other) => this == other;
        public override bool Equals(object obj) => obj is Arc a && this == a;
        public override int GetHashCode() => Plane.GetHashCode() ^ Radius.GetHashCode() ^ AngleDomain.GetHashCode();
        public override string ToString() => "Arc: center " + Center + ", radius " + Radius.ToString(System.Globalization.CultureInfo.InvariantCulture) + ", angle " + Angle.ToString(System.Globalization.CultureInfo.InvariantCulture);
    }
}
