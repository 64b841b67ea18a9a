// Stand-in for RhinoCommon: Plane, plain value math (orthonormal frames).
using System;
using System.Collections.Generic;
using System.Linq;

namespace Rhino.Geometry
{
    public enum PlaneFitResult
    {
        Success = 0,
        Inconclusive = 1,
        Failure = -1
    }

    [Serializable]
    public struct Plane : IEquatable<Plane>
    {
        public Plane(Point3d origin, Vector3d normal)
        {
            var z = normal;
            z.Unitize();
            var x = new Vector3d();
            x.PerpendicularTo(z);
            x.Unitize();
            Origin = origin;
            XAxis = x;
            YAxis = Vector3d.CrossProduct(z, x);
            ZAxis = z;
        }

        public Plane(Point3d origin, Vector3d xDirection, Vector3d yDirection)
        {
            var x = xDirection;
            x.Unitize();
            var y = yDirection - x * (yDirection * x);
            y.Unitize();
            Origin = origin;
            XAxis = x;
            YAxis = y;
            ZAxis = Vector3d.CrossProduct(x, y);
        }

        public Plane(Point3d origin, Point3d xPoint, Point3d yPoint) : this(origin, xPoint - origin, yPoint - origin)
        {
        }

        public Plane(Plane other)
        {
            this = other;
        }

        public Plane(double a, double b, double c, double d) : this(Point3d.Origin, new Vector3d(a, b, c))
        {
            var n = new Vector3d(a, b, c);
            Origin = (Point3d)(n * (-d / n.SquareLength));
        }

        public Point3d Origin { get; set; }
        public Vector3d XAxis { get; set; }
        public Vector3d YAxis { get; set; }
        public Vector3d ZAxis { get; set; }
        public Vector3d Normal => ZAxis;
        public double OriginX => Origin.X;
        public double OriginY => Origin.Y;
        public double OriginZ => Origin.Z;

        public static Plane WorldXY => Frame(Vector3d.XAxis, Vector3d.YAxis, Vector3d.ZAxis);
        public static Plane WorldYZ => Frame(Vector3d.YAxis, Vector3d.ZAxis, Vector3d.XAxis);
        public static Plane WorldZX => Frame(Vector3d.ZAxis, Vector3d.XAxis, Vector3d.YAxis);
        public static Plane Unset => new Plane { Origin = Point3d.Unset, XAxis = Vector3d.Unset, YAxis = Vector3d.Unset, ZAxis = Vector3d.Unset };

        private static Plane Frame(Vector3d x, Vector3d y, Vector3d z)
        {
            return new Plane { Origin = Point3d.Origin, XAxis = x, YAxis = y, ZAxis = z };
        }

        public bool IsValid
        {
            get
            {
                if (!Origin.IsValid || !XAxis.IsValid || !YAxis.IsValid || !ZAxis.IsValid)
                {
                    return false;
                }
                var tol = RhinoMath.SqrtEpsilon * 10;
                return Math.Abs(XAxis.Length - 1) < tol && Math.Abs(YAxis.Length - 1) < tol && Math.Abs(ZAxis.Length - 1) < tol
                    && Math.Abs(XAxis * YAxis) < tol && Math.Abs(YAxis * ZAxis) < tol && Math.Abs(ZAxis * XAxis) < tol;
            }
        }

        public Point3d PointAt(double u, double v) => Origin + XAxis * u + YAxis * v;

        public Point3d PointAt(double u, double v, double w) => Origin + XAxis * u + YAxis * v + ZAxis * w;

        public bool ClosestParameter(Point3d testPoint, out double s, out double t)
        {
            var d = testPoint - Origin;
            s = d * XAxis;
            t = d * YAxis;
            return true;
        }

        public Point3d ClosestPoint(Point3d testPoint)
        {
            ClosestParameter(testPoint, out var s, out var t);
            return PointAt(s, t);
        }

        public double DistanceTo(Point3d testPoint) => (testPoint - Origin) * ZAxis;

        public double ValueAt(Point3d p) => DistanceTo(p);

        public double[] GetPlaneEquation()
        {
            return new[] { ZAxis.X, ZAxis.Y, ZAxis.Z, -(ZAxis * (Vector3d)Origin) };
        }

        public bool RemapToPlaneSpace(Point3d ptSample, out Point3d ptPlane)
        {
            var d = ptSample - Origin;
            ptPlane = new Point3d(d * XAxis, d * YAxis, d * ZAxis);
            return true;
        }

        public void Flip()
        {
            var x = XAxis;
            XAxis = YAxis;
            YAxis = x;
            ZAxis = -ZAxis;
        }

        public bool Transform(Transform xform)
        {
            var o = xform * Origin;
            var x = xform * (Origin + XAxis) - o;
            var y = xform * (Origin + YAxis) - o;
            if (x.IsTiny() || y.IsTiny())
            {
                return false;
            }
            this = new Plane(o, x, y);
            return IsValid;
        }

        public bool Translate(Vector3d delta)
        {
            Origin += delta;
            return true;
        }

        public bool Rotate(double angle, Vector3d axis) => Rotate(angle, axis, Origin);

        public bool Rotate(double angle, Vector3d axis, Point3d centerOfRotation)
        {
            return Transform(Geometry.Transform.Rotation(angle, axis, centerOfRotation));
        }

        public bool EpsilonEquals(Plane other, double epsilon)
        {
            return Origin.EpsilonEquals(other.Origin, epsilon) && XAxis.EpsilonEquals(other.XAxis, epsilon)
                && YAxis.EpsilonEquals(other.YAxis, epsilon) && ZAxis.EpsilonEquals(other.ZAxis, epsilon);
        }

        public static PlaneFitResult FitPlaneToPoints(IEnumerable<Point3d> points, out Plane plane)
        {
            return FitPlaneToPoints(points, out plane, out _);
        }

        // Centroid and the eigenvector of the covariance matrix with the smallest eigenvalue.
        public static PlaneFitResult FitPlaneToPoints(IEnumerable<Point3d> points, out Plane plane, out double maximumDeviation)
        {
            plane = Unset;
            maximumDeviation = 0;
            var pts = points?.ToList() ?? new List<Point3d>();
            if (pts.Count < 2)
            {
                return PlaneFitResult.Failure;
            }
            var c = new Point3d();
            foreach (var p in pts) c += p;
            c /= pts.Count;
            var m = new double[3, 3];
            foreach (var p in pts)
            {
                var d = p - c;
                for (var i = 0; i < 3; i++)
                    for (var j = 0; j < 3; j++)
                        m[i, j] += d[i] * d[j];
            }
            JacobiEigen(m, out var values, out var vectors);
            var order = Enumerable.Range(0, 3).OrderByDescending(i => values[i]).ToArray();
            var x = new Vector3d(vectors[0, order[0]], vectors[1, order[0]], vectors[2, order[0]]);
            var y = new Vector3d(vectors[0, order[1]], vectors[1, order[1]], vectors[2, order[1]]);
            if (values[order[1]] <= 1e-20 * Math.Max(1, values[order[0]]))
            {
                if (values[order[0]] <= 0)
                {
                    return PlaneFitResult.Failure;
                }
                var fit = new Plane(c, x);
                plane = new Plane(c, x, fit.XAxis);
                return PlaneFitResult.Inconclusive;
            }
            plane = new Plane(c, x, y);
            var pl = plane;
            maximumDeviation = pts.Max(p => Math.Abs(pl.DistanceTo(p)));
            return PlaneFitResult.Success;
        }

        internal static void JacobiEigen(double[,] input, out double[] values, out double[,] vectors)
        {
            var a = (double[,])input.Clone();
            var v = new double[3, 3];
            for (var i = 0; i < 3; i++) v[i, i] = 1;
            for (var sweep = 0; sweep < 60; sweep++)
            {
                var off = Math.Abs(a[0, 1]) + Math.Abs(a[0, 2]) + Math.Abs(a[1, 2]);
                if (off < 1e-300)
                {
                    break;
                }
                for (var p = 0; p < 2; p++)
                {
                    for (var q = p + 1; q < 3; q++)
                    {
                        if (Math.Abs(a[p, q]) < 1e-300)
                        {
                            continue;
                        }
                        var theta = (a[q, q] - a[p, p]) / (2 * a[p, q]);
                        var t = Math.Sign(theta) / (Math.Abs(theta) + Math.Sqrt(theta * theta + 1));
                        if (theta == 0) t = 1;
                        var cs = 1 / Math.Sqrt(t * t + 1);
                        var sn = t * cs;
                        for (var k = 0; k < 3; k++)
                        {
                            var akp = a[k, p];
                            var akq = a[k, q];
                            a[k, p] = cs * akp - sn * akq;
                            a[k, q] = sn * akp + cs * akq;
                        }
                        for (var k = 0; k < 3; k++)
                        {
                            var apk = a[p, k];
                            var aqk = a[q, k];
                            a[p, k] = cs * apk - sn * aqk;
                            a[q, k] = sn * apk + cs * aqk;
                        }
                        for (var k = 0; k < 3; k++)
                        {
                            var vkp = v[k, p];
                            var vkq = v[k, q];
                            v[k, p] = cs * vkp - sn * vkq;
                            v[k, q] = sn * vkp + cs * vkq;
                        }
                    }
                }
            }
            values = new[] { a[0, 0], a[1, 1], a[2, 2] };
            vectors = v;
        }

        public static bool operator ==(Plane a, Plane b) => a.Origin == b.Origin && a.XAxis == b.XAxis && a.YAxis == b.YAxis && a.ZAxis == b.ZAxis;
        public static bool operator !=(Plane a, Plane b) => !(a == b);

        public bool Equals(Plane other) => this == other;
        public override bool Equals(object obj) => obj is Plane p && this == p;
        public override int GetHashCode() => Origin.GetHashCode() ^ XAxis.GetHashCode() ^ YAxis.GetHashCode();

        public override string ToString()
        {
            return "Origin=" + Origin + " XAxis=" + XAxis + ", YAxis=" + YAxis + ", ZAxis=" + ZAxis;
        }
    }
}
