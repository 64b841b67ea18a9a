// Stand-in for RhinoCommon: Vector3d and Vector3f, plain value math.
using System;
using System.Globalization;

namespace Rhino.Geometry
{
    /// <summary>
    /// Three-dimensional double and float vectors with component arithmetic, dot products through
    /// the * operator between two vectors, cross products, and in-place Unitize, Reverse, Rotate
    /// and Transform that overwrite the struct; Vector3d also measures angles and tests parallel
    /// and perpendicular directions against an angle tolerance.
    /// </summary>
    [Serializable]
    public struct Vector3d : IEquatable<Vector3d>, IComparable<Vector3d>
    {
        public Vector3d(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public Vector3d(Vector3d vector) : this(vector.X, vector.Y, vector.Z)
        {
        }

        public Vector3d(Vector3f vector) : this(vector.X, vector.Y, vector.Z)
        {
        }

        public Vector3d(Point3d point) : this(point.X, point.Y, point.Z)
        {
        }

        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }

        public static Vector3d Zero => new Vector3d(0, 0, 0);
        public static Vector3d XAxis => new Vector3d(1, 0, 0);
        public static Vector3d YAxis => new Vector3d(0, 1, 0);
        public static Vector3d ZAxis => new Vector3d(0, 0, 1);
        public static Vector3d Unset => new Vector3d(RhinoMath.UnsetValue, RhinoMath.UnsetValue, RhinoMath.UnsetValue);

        public double this[int index]
        {
            get => index == 0 ? X : index == 1 ? Y : index == 2 ? Z : throw new IndexOutOfRangeException();
            set
            {
                if (index == 0) X = value;
                else if (index == 1) Y = value;
                else if (index == 2) Z = value;
                else throw new IndexOutOfRangeException();
            }
        }

        public bool IsValid => RhinoMath.IsValidDouble(X) && RhinoMath.IsValidDouble(Y) && RhinoMath.IsValidDouble(Z);
        public double Length => Math.Sqrt(X * X + Y * Y + Z * Z);
        public double SquareLength => X * X + Y * Y + Z * Z;
        public bool IsZero => X == 0 && Y == 0 && Z == 0;
        public bool IsUnitVector => Math.Abs(Length - 1.0) <= RhinoMath.SqrtEpsilon;
        public double MaximumCoordinate => Math.Max(Math.Abs(X), Math.Max(Math.Abs(Y), Math.Abs(Z)));

        public bool IsTiny(double tolerance) => Math.Abs(X) <= tolerance && Math.Abs(Y) <= tolerance && Math.Abs(Z) <= tolerance;
        public bool IsTiny() => IsTiny(RhinoMath.ZeroTolerance);

        public bool Unitize()
        {
            var len = Length;
            if (len <= 0 || !IsValid)
            {
                return false;
            }
            X /= len;
            Y /= len;
            Z /= len;
            return true;
        }

        /// <summary>
        /// RhinoCommon leaves a vector with an invalid coordinate unchanged and returns false,
        /// while this stub negates every coordinate and always returns true.
        /// </summary>
        public bool Reverse()
        {
            X = -X;
            Y = -Y;
            Z = -Z;
            return true;
        }

        public bool Rotate(double angleRadians, Vector3d rotationAxis)
        {
            if (!rotationAxis.Unitize())
            {
                return false;
            }
            this = Geometry.Transform.Rotation(angleRadians, rotationAxis, Point3d.Origin) * this;
            return true;
        }

        public void Transform(Transform xform)
        {
            this = xform * this;
        }

        // Zeroes the smallest coordinate and swaps the two largest with a sign change,
        // which for the world axes gives the same X axes that Rhino's planes use.
        public bool PerpendicularTo(Vector3d other)
        {
            var a = new[] { Math.Abs(other.X), Math.Abs(other.Y), Math.Abs(other.Z) };
            var i = 0;
            if (a[1] > a[i]) i = 1;
            if (a[2] > a[i]) i = 2;
            var j = (i + 1) % 3;
            var k = (i + 2) % 3;
            if (a[k] > a[j])
            {
                var s = j;
                j = k;
                k = s;
            }
            var r = new Vector3d();
            r[i] = -other[j];
            r[j] = other[i];
            r[k] = 0;
            this = r;
            return other[i] != 0;
        }

        public int IsParallelTo(Vector3d other) => IsParallelTo(other, RhinoMath.DefaultAngleTolerance);

        public int IsParallelTo(Vector3d other, double angleTolerance)
        {
            var l = Length * other.Length;
            if (l <= 0)
            {
                return 0;
            }
            var c = (this * other) / l;
            var ct = Math.Cos(angleTolerance);
            return c >= ct ? 1 : c <= -ct ? -1 : 0;
        }

        public bool IsPerpendicularTo(Vector3d other) => IsPerpendicularTo(other, RhinoMath.DefaultAngleTolerance);

        public bool IsPerpendicularTo(Vector3d other, double angleTolerance)
        {
            var l = Length * other.Length;
            return l > 0 && Math.Abs((this * other) / l) <= Math.Sin(angleTolerance);
        }

        public bool EpsilonEquals(Vector3d other, double epsilon)
        {
            return Math.Abs(X - other.X) <= epsilon && Math.Abs(Y - other.Y) <= epsilon && Math.Abs(Z - other.Z) <= epsilon;
        }

        public static Vector3d CrossProduct(Vector3d a, Vector3d b)
        {
            return new Vector3d(a.Y * b.Z - a.Z * b.Y, a.Z * b.X - a.X * b.Z, a.X * b.Y - a.Y * b.X);
        }

        public static double Multiply(Vector3d a, Vector3d b) => a * b;
        public static Vector3d Multiply(Vector3d a, double t) => a * t;
        public static Vector3d Add(Vector3d a, Vector3d b) => a + b;
        public static Vector3d Subtract(Vector3d a, Vector3d b) => a - b;
        public static Vector3d Negate(Vector3d a) => -a;
        public static Vector3d Divide(Vector3d a, double t) => a / t;

        public static double VectorAngle(Vector3d a, Vector3d b)
        {
            if (!a.Unitize() || !b.Unitize())
            {
                return RhinoMath.UnsetValue;
            }
            var d = a * b;
            return d >= 1.0 ? 0.0 : d <= -1.0 ? Math.PI : Math.Acos(d);
        }

        // Angle from a to b turning around the normal, in [0, 2pi).
        public static double VectorAngle(Vector3d a, Vector3d b, Vector3d vNormal)
        {
            var angle = VectorAngle(a, b);
            if (angle == RhinoMath.UnsetValue)
            {
                return angle;
            }
            return CrossProduct(a, b) * vNormal < 0 ? 2.0 * Math.PI - angle : angle;
        }

        public static double VectorAngle(Vector3d a, Vector3d b, Plane plane)
        {
            a = a - plane.ZAxis * (a * plane.ZAxis);
            b = b - plane.ZAxis * (b * plane.ZAxis);
            return VectorAngle(a, b, plane.ZAxis);
        }

        public static Vector3d operator +(Vector3d a, Vector3d b) => new Vector3d(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
        public static Vector3d operator -(Vector3d a, Vector3d b) => new Vector3d(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
        public static Vector3d operator -(Vector3d a) => new Vector3d(-a.X, -a.Y, -a.Z);
        public static Vector3d operator *(Vector3d a, double t) => new Vector3d(a.X * t, a.Y * t, a.Z * t);
        public static Vector3d operator *(double t, Vector3d a) => new Vector3d(a.X * t, a.Y * t, a.Z * t);
        public static double operator *(Vector3d a, Vector3d b) => a.X * b.X + a.Y * b.Y + a.Z * b.Z;
        public static Vector3d operator /(Vector3d a, double t) => new Vector3d(a.X / t, a.Y / t, a.Z / t);
        public static bool operator ==(Vector3d a, Vector3d b) => a.X == b.X && a.Y == b.Y && a.Z == b.Z;
        public static bool operator !=(Vector3d a, Vector3d b) => !(a == b);

        public static explicit operator Vector3d(Point3d p) => new Vector3d(p.X, p.Y, p.Z);
        public static implicit operator Vector3d(Vector3f v) => new Vector3d(v.X, v.Y, v.Z);

        public int CompareTo(Vector3d other)
        {
            var c = X.CompareTo(other.X);
            if (c != 0) return c;
            c = Y.CompareTo(other.Y);
            return c != 0 ? c : Z.CompareTo(other.Z);
        }

        public bool Equals(Vector3d other) => this == other;
        public override bool Equals(object obj) => obj is Vector3d v && this == v;
        public override int GetHashCode() => X.GetHashCode() ^ (Y.GetHashCode() * 397) ^ (Z.GetHashCode() * 7919);

        public override string ToString()
        {
            var c = CultureInfo.InvariantCulture;
            return string.Format(c, "{0},{1},{2}", X.ToString(c), Y.ToString(c), Z.ToString(c));
        }
    }

    [Serializable]
    public struct Vector3f : IEquatable<Vector3f>
    {
        public Vector3f(float x, float y, float z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public float X { get; set; }
        public float Y { get; set; }
        public float Z { get; set; }

        public static Vector3f Zero => new Vector3f(0, 0, 0);
        public static Vector3f XAxis => new Vector3f(1, 0, 0);
        public static Vector3f YAxis => new Vector3f(0, 1, 0);
        public static Vector3f ZAxis => new Vector3f(0, 0, 1);
        public static Vector3f Unset => new Vector3f(RhinoMath.UnsetSingle, RhinoMath.UnsetSingle, RhinoMath.UnsetSingle);

        public bool IsValid => RhinoMath.IsValidSingle(X) && RhinoMath.IsValidSingle(Y) && RhinoMath.IsValidSingle(Z);
        public double Length => Math.Sqrt((double)X * X + (double)Y * Y + (double)Z * Z);

        public bool Unitize()
        {
            var len = Length;
            if (len <= 0)
            {
                return false;
            }
            X = (float)(X / len);
            Y = (float)(Y / len);
            Z = (float)(Z / len);
            return true;
        }

        public bool Reverse()
        {
            X = -X;
            Y = -Y;
            Z = -Z;
            return true;
        }

        public void Transform(Transform xform)
        {
            var v = xform * (Vector3d)this;
            this = new Vector3f((float)v.X, (float)v.Y, (float)v.Z);
        }

        public static Vector3f CrossProduct(Vector3f a, Vector3f b)
        {
            return new Vector3f(a.Y * b.Z - a.Z * b.Y, a.Z * b.X - a.X * b.Z, a.X * b.Y - a.Y * b.X);
        }

        public static Vector3f operator +(Vector3f a, Vector3f b) => new Vector3f(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
        public static Vector3f operator -(Vector3f a, Vector3f b) => new Vector3f(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
        public static Vector3f operator -(Vector3f a) => new Vector3f(-a.X, -a.Y, -a.Z);
        public static Vector3f operator *(Vector3f a, float t) => new Vector3f(a.X * t, a.Y * t, a.Z * t);
        public static Vector3f operator *(float t, Vector3f a) => new Vector3f(a.X * t, a.Y * t, a.Z * t);
        public static Vector3f operator *(Vector3f a, double t) => new Vector3f((float)(a.X * t), (float)(a.Y * t), (float)(a.Z * t));
        public static Vector3f operator /(Vector3f a, double t) => new Vector3f((float)(a.X / t), (float)(a.Y / t), (float)(a.Z / t));
        public static float operator *(Vector3f a, Vector3f b) => a.X * b.X + a.Y * b.Y + a.Z * b.Z;
        public static bool operator ==(Vector3f a, Vector3f b) => a.X == b.X && a.Y == b.Y && a.Z == b.Z;
        public static bool operator !=(Vector3f a, Vector3f b) => !(a == b);

        public static explicit operator Vector3f(Vector3d v) => new Vector3f((float)v.X, (float)v.Y, (float)v.Z);

        public bool Equals(Vector3f other) => this == other;
        public override bool Equals(object obj) => obj is Vector3f v && this == v;
        public override int GetHashCode() => X.GetHashCode() ^ (Y.GetHashCode() * 397) ^ (Z.GetHashCode() * 7919);

        public override string ToString()
        {
            var c = CultureInfo.InvariantCulture;
            return string.Format(c, "{0},{1},{2}", X.ToString(c), Y.ToString(c), Z.ToString(c));
        }
    }
}
