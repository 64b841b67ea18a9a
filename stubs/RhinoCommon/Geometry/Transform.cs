// Stand-in for RhinoCommon: Transform, a plain 4x4 matrix acting on column vectors.
using System;
using System.Globalization;

namespace Rhino.Geometry
{
    [Serializable]
    public struct Transform : IEquatable<Transform>
    {
        public Transform(double diagonalValue) : this()
        {
            M00 = M11 = M22 = M33 = diagonalValue;
        }

        public double M00 { get; set; }
        public double M01 { get; set; }
        public double M02 { get; set; }
        public double M03 { get; set; }
        public double M10 { get; set; }
        public double M11 { get; set; }
        public double M12 { get; set; }
        public double M13 { get; set; }
        public double M20 { get; set; }
        public double M21 { get; set; }
        public double M22 { get; set; }
        public double M23 { get; set; }
        public double M30 { get; set; }
        public double M31 { get; set; }
        public double M32 { get; set; }
        public double M33 { get; set; }

        public double this[int row, int column]
        {
            get
            {
                switch (row * 4 + column)
                {
                    case 0: return M00;
                    case 1: return M01;
                    case 2: return M02;
                    case 3: return M03;
                    case 4: return M10;
                    case 5: return M11;
                    case 6: return M12;
                    case 7: return M13;
                    case 8: return M20;
                    case 9: return M21;
                    case 10: return M22;
                    case 11: return M23;
                    case 12: return M30;
                    case 13: return M31;
                    case 14: return M32;
                    case 15: return M33;
                    default: throw new IndexOutOfRangeException();
                }
            }
            set
            {
                switch (row * 4 + column)
                {
                    case 0: M00 = value; break;
                    case 1: M01 = value; break;
                    case 2: M02 = value; break;
                    case 3: M03 = value; break;
                    case 4: M10 = value; break;
                    case 5: M11 = value; break;
                    case 6: M12 = value; break;
                    case 7: M13 = value; break;
                    case 8: M20 = value; break;
                    case 9: M21 = value; break;
                    case 10: M22 = value; break;
                    case 11: M23 = value; break;
                    case 12: M30 = value; break;
                    case 13: M31 = value; break;
                    case 14: M32 = value; break;
                    case 15: M33 = value; break;
                    default: throw new IndexOutOfRangeException();
                }
            }
        }

        public static Transform Identity => new Transform(1.0);
        /// <summary>
        /// Every entry is zero here, M33 included. RhinoCommon's ZeroTransformation keeps M33 at 1.
        /// </summary>
        public static Transform ZeroTransformation => new Transform();

        public static Transform Unset
        {
            get
            {
                var t = new Transform();
                for (var i = 0; i < 16; i++) t[i / 4, i % 4] = RhinoMath.UnsetValue;
                return t;
            }
        }

        public bool IsValid
        {
            get
            {
                for (var i = 0; i < 16; i++)
                {
                    if (!RhinoMath.IsValidDouble(this[i / 4, i % 4])) return false;
                }
                return true;
            }
        }

        public bool IsIdentity => this == Identity;
        public bool IsZero => this == ZeroTransformation;

        public double Determinant
        {
            get
            {
                var m = ToArray();
                Invert(m, out var det);
                return det;
            }
        }

        public static Transform Translation(Vector3d motion) => Translation(motion.X, motion.Y, motion.Z);

        public static Transform Translation(double dx, double dy, double dz)
        {
            var t = Identity;
            t.M03 = dx;
            t.M13 = dy;
            t.M23 = dz;
            return t;
        }

        public static Transform Rotation(double angleRadians, Point3d rotationCenter)
        {
            return Rotation(angleRadians, Vector3d.ZAxis, rotationCenter);
        }

        public static Transform Rotation(double angleRadians, Vector3d rotationAxis, Point3d rotationCenter)
        {
            return Rotation(Math.Sin(angleRadians), Math.Cos(angleRadians), rotationAxis, rotationCenter);
        }

        public static Transform Rotation(double sinAngle, double cosAngle, Vector3d rotationAxis, Point3d rotationCenter)
        {
            var a = rotationAxis;
            if (!a.Unitize())
            {
                return Identity;
            }
            double s = sinAngle, c = cosAngle, k = 1 - c;
            var r = Identity;
            r.M00 = c + a.X * a.X * k;
            r.M01 = a.X * a.Y * k - a.Z * s;
            r.M02 = a.X * a.Z * k + a.Y * s;
            r.M10 = a.Y * a.X * k + a.Z * s;
            r.M11 = c + a.Y * a.Y * k;
            r.M12 = a.Y * a.Z * k - a.X * s;
            r.M20 = a.Z * a.X * k - a.Y * s;
            r.M21 = a.Z * a.Y * k + a.X * s;
            r.M22 = c + a.Z * a.Z * k;
            var p = rotationCenter;
            r.M03 = p.X - (r.M00 * p.X + r.M01 * p.Y + r.M02 * p.Z);
            r.M13 = p.Y - (r.M10 * p.X + r.M11 * p.Y + r.M12 * p.Z);
            r.M23 = p.Z - (r.M20 * p.X + r.M21 * p.Y + r.M22 * p.Z);
            return r;
        }

        public static Transform Rotation(Vector3d startDirection, Vector3d endDirection, Point3d rotationCenter)
        {
            if (!startDirection.Unitize() || !endDirection.Unitize())
            {
                return Identity;
            }
            var axis = Vector3d.CrossProduct(startDirection, endDirection);
            var s = axis.Length;
            var c = startDirection * endDirection;
            if (s < 1e-12)
            {
                if (c > 0)
                {
                    return Identity;
                }
                axis.PerpendicularTo(startDirection);
                return Rotation(0.0, -1.0, axis, rotationCenter);
            }
            return Rotation(s, c, axis, rotationCenter);
        }

        public static Transform Scale(Point3d anchor, double scaleFactor)
        {
            return Scale(new Plane(anchor, Vector3d.XAxis, Vector3d.YAxis), scaleFactor, scaleFactor, scaleFactor);
        }

        public static Transform Scale(Plane plane, double xScaleFactor, double yScaleFactor, double zScaleFactor)
        {
            var s = Identity;
            s.M00 = xScaleFactor;
            s.M11 = yScaleFactor;
            s.M22 = zScaleFactor;
            return ChangeBasis(plane, Plane.WorldXY) * s * ChangeBasis(Plane.WorldXY, plane);
        }

        public static Transform Mirror(Point3d pointOnMirrorPlane, Vector3d normalToMirrorPlane)
        {
            var n = normalToMirrorPlane;
            n.Unitize();
            var t = Identity;
            var d = (Vector3d)pointOnMirrorPlane * n;
            for (var i = 0; i < 3; i++)
            {
                for (var j = 0; j < 3; j++)
                {
                    t[i, j] = (i == j ? 1 : 0) - 2 * n[i] * n[j];
                }
                t[i, 3] = 2 * d * n[i];
            }
            return t;
        }

        public static Transform Mirror(Plane mirrorPlane) => Mirror(mirrorPlane.Origin, mirrorPlane.ZAxis);

        // Maps plane0 onto plane1: origin to origin, axes to axes.
        public static Transform PlaneToPlane(Plane plane0, Plane plane1)
        {
            return ChangeBasis(plane1, Plane.WorldXY) * ChangeBasis(Plane.WorldXY, plane0);
        }

        // Coordinates relative to plane0 become coordinates relative to plane1.
        public static Transform ChangeBasis(Plane plane0, Plane plane1)
        {
            var f0 = Frame(plane0);
            var f1 = Frame(plane1);
            f1.TryGetInverse(out var inv1);
            return inv1 * f0;
        }

        public static Transform ChangeBasis(Vector3d initialBasisX, Vector3d initialBasisY, Vector3d initialBasisZ, Vector3d finalBasisX, Vector3d finalBasisY, Vector3d finalBasisZ)
        {
            var f0 = Frame(new Plane { Origin = Point3d.Origin, XAxis = initialBasisX, YAxis = initialBasisY, ZAxis = initialBasisZ });
            var f1 = Frame(new Plane { Origin = Point3d.Origin, XAxis = finalBasisX, YAxis = finalBasisY, ZAxis = finalBasisZ });
            f1.TryGetInverse(out var inv1);
            return inv1 * f0;
        }

        private static Transform Frame(Plane p)
        {
            var t = Identity;
            for (var i = 0; i < 3; i++)
            {
                t[i, 0] = p.XAxis[i];
                t[i, 1] = p.YAxis[i];
                t[i, 2] = p.ZAxis[i];
                t[i, 3] = p.Origin[i];
            }
            return t;
        }

        public static Transform Multiply(Transform a, Transform b) => a * b;

        public static Transform operator *(Transform a, Transform b)
        {
            var r = new Transform();
            for (var i = 0; i < 4; i++)
            {
                for (var j = 0; j < 4; j++)
                {
                    r[i, j] = a[i, 0] * b[0, j] + a[i, 1] * b[1, j] + a[i, 2] * b[2, j] + a[i, 3] * b[3, j];
                }
            }
            return r;
        }

        public static Point3d operator *(Transform m, Point3d p)
        {
            var x = m.M00 * p.X + m.M01 * p.Y + m.M02 * p.Z + m.M03;
            var y = m.M10 * p.X + m.M11 * p.Y + m.M12 * p.Z + m.M13;
            var z = m.M20 * p.X + m.M21 * p.Y + m.M22 * p.Z + m.M23;
            var w = m.M30 * p.X + m.M31 * p.Y + m.M32 * p.Z + m.M33;
            return w != 0 && w != 1 ? new Point3d(x / w, y / w, z / w) : new Point3d(x, y, z);
        }

        public static Vector3d operator *(Transform m, Vector3d v)
        {
            return new Vector3d(
                m.M00 * v.X + m.M01 * v.Y + m.M02 * v.Z,
                m.M10 * v.X + m.M11 * v.Y + m.M12 * v.Z,
                m.M20 * v.X + m.M21 * v.Y + m.M22 * v.Z);
        }

        public static bool operator ==(Transform a, Transform b)
        {
            for (var i = 0; i < 16; i++)
            {
                if (a[i / 4, i % 4] != b[i / 4, i % 4]) return false;
            }
            return true;
        }

        public static bool operator !=(Transform a, Transform b) => !(a == b);

        public bool TryGetInverse(out Transform inverseTransform)
        {
            var m = ToArray();
            var ok = Invert(m, out _);
            inverseTransform = new Transform();
            for (var i = 0; i < 16; i++) inverseTransform[i / 4, i % 4] = ok ? m[i / 4, i % 4] : 0;
            return ok;
        }

        public Transform Transpose()
        {
            var t = new Transform();
            for (var i = 0; i < 16; i++) t[i / 4, i % 4] = this[i % 4, i / 4];
            return t;
        }

        /// <summary>
        /// Returns doubles at full precision. RhinoCommon's ToFloatArray returns a float[] rounded
        /// to single precision.
        /// </summary>
        public double[] ToFloatArray(bool rowDominant)
        {
            var r = new double[16];
            for (var i = 0; i < 16; i++) r[i] = rowDominant ? this[i / 4, i % 4] : this[i % 4, i / 4];
            return r;
        }

        private double[,] ToArray()
        {
            var m = new double[4, 4];
            for (var i = 0; i < 16; i++) m[i / 4, i % 4] = this[i / 4, i % 4];
            return m;
        }

        // Gauss-Jordan elimination with partial pivoting; m is replaced by its inverse.
        private static bool Invert(double[,] m, out double determinant)
        {
            var inv = new double[4, 4];
            for (var i = 0; i < 4; i++) inv[i, i] = 1;
            determinant = 1;
            for (var col = 0; col < 4; col++)
            {
                var pivot = col;
                for (var r = col + 1; r < 4; r++)
                {
                    if (Math.Abs(m[r, col]) > Math.Abs(m[pivot, col])) pivot = r;
                }
                if (Math.Abs(m[pivot, col]) < 1e-300)
                {
                    determinant = 0;
                    return false;
                }
                if (pivot != col)
                {
                    determinant = -determinant;
                    for (var k = 0; k < 4; k++)
                    {
                        var s = m[col, k]; m[col, k] = m[pivot, k]; m[pivot, k] = s;
                        s = inv[col, k]; inv[col, k] = inv[pivot, k]; inv[pivot, k] = s;
                    }
                }
                var d = m[col, col];
                determinant *= d;
                for (var k = 0; k < 4; k++)
                {
                    m[col, k] /= d;
                    inv[col, k] /= d;
                }
                for (var r = 0; r < 4; r++)
                {
                    if (r == col || m[r, col] == 0) continue;
                    var f = m[r, col];
                    for (var k = 0; k < 4; k++)
                    {
                        m[r, k] -= f * m[col, k];
                        inv[r, k] -= f * inv[col, k];
                    }
                }
            }
            for (var i = 0; i < 16; i++) m[i / 4, i % 4] = inv[i / 4, i % 4];
            return true;
        }

        public bool Equals(Transform other) => this == other;
        public override bool Equals(object obj) => obj is Transform t && this == t;
        public override int GetHashCode() => M00.GetHashCode() ^ M11.GetHashCode() ^ M22.GetHashCode() ^ M03.GetHashCode() ^ M13.GetHashCode();

        public override string ToString()
        {
            var c = CultureInfo.InvariantCulture;
            var s = new string[4];
            for (var i = 0; i < 4; i++)
            {
                s[i] = string.Format(c, "{0},{1},{2},{3}", this[i, 0], this[i, 1], this[i, 2], this[i, 3]);
            }
            return "R0=(" + s[0] + "), R1=(" + s[1] + "), R2=(" + s[2] + "), R3=(" + s[3] + ")";
        }
    }
}
