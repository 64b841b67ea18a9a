// Stand-in for RhinoCommon: two-dimensional points and vectors, plain value math.
using System;
using System.Globalization;

namespace Rhino.Geometry
{
    /// <summary>
    /// Two-dimensional double and float points and a double vector, with component-wise arithmetic,
    /// exact coordinate equality, unset values built from the RhinoMath unset constants, and
    /// invariant-culture "x,y" text; Point2f widens to Point2d implicitly.
    /// </summary>
    [Serializable]
    public struct Point2d : IEquatable<Point2d>
    {
        public Point2d(double x, double y)
        {
            X = x;
            Y = y;
        }

        public Point2d(Point3d point) : this(point.X, point.Y)
        {
        }

        public double X { get; set; }
        public double Y { get; set; }

        public static Point2d Origin => new Point2d(0, 0);
        public static Point2d Unset => new Point2d(RhinoMath.UnsetValue, RhinoMath.UnsetValue);
        public bool IsValid => RhinoMath.IsValidDouble(X) && RhinoMath.IsValidDouble(Y);

        public double DistanceTo(Point2d other) => Math.Sqrt((X - other.X) * (X - other.X) + (Y - other.Y) * (Y - other.Y));

        public static Point2d operator +(Point2d a, Vector2d b) => new Point2d(a.X + b.X, a.Y + b.Y);
        public static Point2d operator +(Point2d a, Point2d b) => new Point2d(a.X + b.X, a.Y + b.Y);
        public static Vector2d operator -(Point2d a, Point2d b) => new Vector2d(a.X - b.X, a.Y - b.Y);
        public static Point2d operator -(Point2d a, Vector2d b) => new Point2d(a.X - b.X, a.Y - b.Y);
        public static Point2d operator *(Point2d a, double t) => new Point2d(a.X * t, a.Y * t);
        public static Point2d operator /(Point2d a, double t) => new Point2d(a.X / t, a.Y / t);
        public static bool operator ==(Point2d a, Point2d b) => a.X == b.X && a.Y == b.Y;
        public static bool operator !=(Point2d a, Point2d b) => !(a == b);

        public bool Equals(Point2d other) => this == other;
        public override bool Equals(object obj) => obj is Point2d p && this == p;
        public override int GetHashCode() => X.GetHashCode() ^ (Y.GetHashCode() * 397);
        public override string ToString() => X.ToString(CultureInfo.InvariantCulture) + "," + Y.ToString(CultureInfo.InvariantCulture);
    }

    [Serializable]
    public struct Point2f : IEquatable<Point2f>
    {
        public Point2f(float x, float y)
        {
            X = x;
            Y = y;
        }

        public Point2f(double x, double y) : this((float)x, (float)y)
        {
        }

        public float X { get; set; }
        public float Y { get; set; }

        public static Point2f Unset => new Point2f(RhinoMath.UnsetSingle, RhinoMath.UnsetSingle);
        public bool IsValid => RhinoMath.IsValidSingle(X) && RhinoMath.IsValidSingle(Y);

        public static bool operator ==(Point2f a, Point2f b) => a.X == b.X && a.Y == b.Y;
        public static bool operator !=(Point2f a, Point2f b) => !(a == b);
        public static implicit operator Point2d(Point2f p) => new Point2d(p.X, p.Y);

        public bool Equals(Point2f other) => this == other;
        public override bool Equals(object obj) => obj is Point2f p && this == p;
        public override int GetHashCode() => X.GetHashCode() ^ (Y.GetHashCode() * 397);
        public override string ToString() => X.ToString(CultureInfo.InvariantCulture) + "," + Y.ToString(CultureInfo.InvariantCulture);
    }

    [Serializable]
    public struct Vector2d : IEquatable<Vector2d>
    {
        public Vector2d(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; set; }
        public double Y { get; set; }

        public static Vector2d Zero => new Vector2d(0, 0);
        public double Length => Math.Sqrt(X * X + Y * Y);

        public bool Unitize()
        {
            var len = Length;
            if (len <= 0)
            {
                return false;
            }
            X /= len;
            Y /= len;
            return true;
        }

        public static Vector2d operator +(Vector2d a, Vector2d b) => new Vector2d(a.X + b.X, a.Y + b.Y);
        public static Vector2d operator -(Vector2d a, Vector2d b) => new Vector2d(a.X - b.X, a.Y - b.Y);
        public static Vector2d operator -(Vector2d a) => new Vector2d(-a.X, -a.Y);
        public static Vector2d operator *(Vector2d a, double t) => new Vector2d(a.X * t, a.Y * t);
        public static Vector2d operator *(double t, Vector2d a) => new Vector2d(a.X * t, a.Y * t);
        public static double operator *(Vector2d a, Vector2d b) => a.X * b.X + a.Y * b.Y;
        public static Vector2d operator /(Vector2d a, double t) => new Vector2d(a.X / t, a.Y / t);
        public static bool operator ==(Vector2d a, Vector2d b) => a.X == b.X && a.Y == b.Y;
        public static bool operator !=(Vector2d a, Vector2d b) => !(a == b);

        public bool Equals(Vector2d other) => this == other;
        public override bool Equals(object obj) => obj is Vector2d v && this == v;
        public override int GetHashCode() => X.GetHashCode() ^ (Y.GetHashCode() * 397);
        public override string ToString() => X.ToString(CultureInfo.InvariantCulture) + "," + Y.ToString(CultureInfo.InvariantCulture);
    }
}
