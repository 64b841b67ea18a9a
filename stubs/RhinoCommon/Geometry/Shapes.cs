// Stand-in for RhinoCommon: Sphere, Cylinder, Ellipse and Rectangle3d as plain values.
using System;

namespace Rhino.Geometry
{
    [Serializable]
    public partial struct Sphere
    {
        public Sphere(Point3d center, double radius) : this(new Plane(center, Vector3d.XAxis, Vector3d.YAxis), radius)
        {
        }

        public Sphere(Plane equatorialPlane, double radius)
        {
            EquatorialPlane = equatorialPlane;
            Radius = radius;
        }

        public Plane EquatorialPlane { get; set; }
        public double Radius { get; set; }

        public static Sphere Unset => new Sphere(Plane.Unset, RhinoMath.UnsetValue);

        public Point3d Center
        {
            get => EquatorialPlane.Origin;
            set
            {
                var p = EquatorialPlane;
                p.Origin = value;
                EquatorialPlane = p;
            }
        }

        public double Diameter => 2 * Radius;
        public bool IsValid => EquatorialPlane.IsValid && RhinoMath.IsValidDouble(Radius) && Radius > 0;
        public Point3d NorthPole => Center + EquatorialPlane.ZAxis * Radius;
        public Point3d SouthPole => Center - EquatorialPlane.ZAxis * Radius;
        public BoundingBox BoundingBox => new BoundingBox(Center - new Vector3d(Radius, Radius, Radius), Center + new Vector3d(Radius, Radius, Radius));

        public Point3d PointAt(double longitudeRadians, double latitudeRadians)
        {
            var c = Math.Cos(latitudeRadians) * Radius;
            return EquatorialPlane.PointAt(c * Math.Cos(longitudeRadians), c * Math.Sin(longitudeRadians), Math.Sin(latitudeRadians) * Radius);
        }

        public Vector3d NormalAt(double longitudeRadians, double latitudeRadians) => PointAt(longitudeRadians, latitudeRadians) - Center;

        public Point3d ClosestPoint(Point3d testPoint)
        {
            var d = testPoint - Center;
            if (!d.Unitize()) d = EquatorialPlane.XAxis;
            return Center + d * Radius;
        }

        public bool Transform(Transform xform)
        {
            var p = EquatorialPlane;
            var r = (xform * (Center + p.XAxis * Radius) - xform * Center).Length;
            var ok = p.Transform(xform);
            EquatorialPlane = p;
            Radius = r;
            return ok;
        }

        public override string ToString() => "Sphere: center " + Center + ", radius " + Radius.ToString(System.Globalization.CultureInfo.InvariantCulture);
    }

    [Serializable]
    public partial struct Cylinder
    {
        public Cylinder(Circle baseCircle) : this(baseCircle, 0)
        {
        }

        public Cylinder(Circle baseCircle, double height)
        {
            BasePlane = baseCircle.Plane;
            Radius = baseCircle.Radius;
            Height1 = Math.Min(0, height);
            Height2 = Math.Max(0, height);
            if (height < 0)
            {
                var p = BasePlane;
                p.Flip();
                p.Origin = baseCircle.Center;
                BasePlane = p;
                Height1 = 0;
                Height2 = -height;
            }
        }

        public Plane BasePlane { get; set; }
        public double Radius { get; set; }
        public double Height1 { get; set; }
        public double Height2 { get; set; }

        public static Cylinder Unset => new Cylinder { BasePlane = Plane.Unset, Radius = RhinoMath.UnsetValue };

        public bool IsValid => BasePlane.IsValid && Radius > 0 && RhinoMath.IsValidDouble(Height1) && RhinoMath.IsValidDouble(Height2);
        public bool IsFinite => Height1 != Height2;
        public Point3d Center => BasePlane.Origin;
        public Vector3d Axis => BasePlane.ZAxis;
        public double TotalHeight => Height2 - Height1;

        public Circle CircleAt(double linearParameter)
        {
            var p = BasePlane;
            p.Origin = p.Origin + p.ZAxis * linearParameter;
            return new Circle(p, Radius);
        }

        public override string ToString() => "Cylinder: radius " + Radius.ToString(System.Globalization.CultureInfo.InvariantCulture) + ", height " + TotalHeight.ToString(System.Globalization.CultureInfo.InvariantCulture);
    }

    [Serializable]
    public struct Ellipse
    {
        public Ellipse(Plane plane, double radius1, double radius2)
        {
            Plane = plane;
            Radius1 = radius1;
            Radius2 = radius2;
        }

        public Plane Plane { get; set; }
        public double Radius1 { get; set; }
        public double Radius2 { get; set; }

        public bool IsValid => Plane.IsValid && Radius1 > 0 && Radius2 > 0;

        public Point3d PointAt(double t) => Plane.PointAt(Radius1 * Math.Cos(t), Radius2 * Math.Sin(t));

        public NurbsCurve ToNurbsCurve() => IsValid ? NurbsCurve.CreateFromEllipse(this) : null;
    }

    [Serializable]
    public struct Rectangle3d
    {
        public Rectangle3d(Plane plane, double width, double height) : this(plane, new Interval(0, width), new Interval(0, height))
        {
        }

        public Rectangle3d(Plane plane, Interval width, Interval height)
        {
            Plane = plane;
            X = width;
            Y = height;
        }

        // Both corners are projected to the plane; the plane's origin stays where it is.
        public Rectangle3d(Plane plane, Point3d cornerA, Point3d cornerB)
        {
            plane.ClosestParameter(cornerA, out var x0, out var y0);
            plane.ClosestParameter(cornerB, out var x1, out var y1);
            Plane = plane;
            X = new Interval(x0, x1);
            Y = new Interval(y0, y1);
        }

        public Plane Plane { get; set; }
        public Interval X { get; set; }
        public Interval Y { get; set; }

        public static Rectangle3d Unset => new Rectangle3d(Plane.Unset, Interval.Unset, Interval.Unset);

        public bool IsValid => Plane.IsValid && X.IsValid && Y.IsValid && X.Length != 0 && Y.Length != 0;
        public double Width => Math.Abs(X.Length);
        public double Height => Math.Abs(Y.Length);
        public double Area => Width * Height;
        public double Circumference => 2 * (Width + Height);
        public Point3d Center => Plane.PointAt(X.Mid, Y.Mid);
        public BoundingBox BoundingBox => new BoundingBox(new[] { Corner(0), Corner(1), Corner(2), Corner(3) });

        public Point3d Corner(int index)
        {
            switch (index)
            {
                case 0: return Plane.PointAt(X.T0, Y.T0);
                case 1: return Plane.PointAt(X.T1, Y.T0);
                case 2: return Plane.PointAt(X.T1, Y.T1);
                case 3: return Plane.PointAt(X.T0, Y.T1);
                default: return Point3d.Unset;
            }
        }

        public Point3d PointAt(double x, double y) => Plane.PointAt(X.ParameterAt(x), Y.ParameterAt(y));

        /// <summary>
        /// Returns a bool and counts a point on the edge as inside whenever the interval check
        /// includes its ends. RhinoCommon's Contains instead returns a PointContainment value,
        /// which tells edge points apart from inner ones.
        /// </summary>
        public bool Contains(Point3d pt)
        {
            Plane.ClosestParameter(pt, out var s, out var t);
            return X.IncludesParameter(s) && Y.IncludesParameter(t);
        }

        public Point3d ClosestPoint(Point3d point)
        {
            Plane.ClosestParameter(point, out var s, out var t);
            return Plane.PointAt(RhinoMath.Clamp(s, X.Min, X.Max), RhinoMath.Clamp(t, Y.Min, Y.Max));
        }

        public bool Transform(Transform xform)
        {
            var a = xform * Corner(0);
            var b = xform * Corner(1);
            var d = xform * Corner(3);
            var plane = Plane;
            if (!plane.Transform(xform))
            {
                return false;
            }
            Plane = plane;
            plane.ClosestParameter(a, out var x0, out var y0);
            plane.ClosestParameter(b, out var x1, out _);
            plane.ClosestParameter(d, out _, out var y1);
            X = new Interval(x0, x1);
            Y = new Interval(y0, y1);
            return true;
        }

        public Polyline ToPolyline() => new Polyline(new[] { Corner(0), Corner(1), Corner(2), Corner(3), Corner(0) });

        public NurbsCurve ToNurbsCurve() => ToPolyline().ToNurbsCurve();

        public static Rectangle3d CreateFromPolyline(Polyline polyline)
        {
            if (polyline == null || polyline.Count < 4)
            {
                return Unset;
            }
            var plane = new Plane(polyline[0], polyline[1] - polyline[0], polyline[3] - polyline[0]);
            return new Rectangle3d(plane, polyline[0], polyline[2]);
        }
    }
}
