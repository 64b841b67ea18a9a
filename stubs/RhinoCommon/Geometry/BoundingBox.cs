// Stand-in for RhinoCommon: BoundingBox, plain value math (world-aligned boxes).
using System;
using System.Collections.Generic;

namespace Rhino.Geometry
{
    [Serializable]
    public struct BoundingBox : IEquatable<BoundingBox>
    {
        public BoundingBox(Point3d min, Point3d max)
        {
            Min = min;
            Max = max;
        }

        public BoundingBox(double minX, double minY, double minZ, double maxX, double maxY, double maxZ)
            : this(new Point3d(minX, minY, minZ), new Point3d(maxX, maxY, maxZ))
        {
        }

        public BoundingBox(IEnumerable<Point3d> points) : this(points, Geometry.Transform.Identity)
        {
        }

        public BoundingBox(IEnumerable<Point3d> points, Transform xform)
        {
            Min = Empty.Min;
            Max = Empty.Max;
            if (points == null)
            {
                return;
            }
            var identity = xform.IsIdentity;
            foreach (var p in points)
            {
                Union(identity ? p : xform * p);
            }
        }

        public Point3d Min { get; set; }
        public Point3d Max { get; set; }

        public static BoundingBox Empty => new BoundingBox(new Point3d(1, 0, 0), new Point3d(-1, 0, 0));
        public static BoundingBox Unset => new BoundingBox(Point3d.Unset, Point3d.Unset);

        public bool IsValid => Min.IsValid && Max.IsValid && Min.X <= Max.X && Min.Y <= Max.Y && Min.Z <= Max.Z;
        public Point3d Center => 0.5 * (Min + Max);
        public Vector3d Diagonal => Max - Min;
        public double Volume => IsValid ? Diagonal.X * Diagonal.Y * Diagonal.Z : 0;
        public double Area
        {
            get
            {
                var d = Diagonal;
                return IsValid ? 2 * (d.X * d.Y + d.Y * d.Z + d.Z * d.X) : 0;
            }
        }

        /// <summary>
        /// Here this returns a bool that is true when any side of the diagonal is at most the
        /// tolerance. RhinoCommon returns an int instead: 0 for a non-degenerate box, 1 for a flat
        /// box, 2 for a line, 3 for a point and 4 for an invalid box.
        /// </summary>
        public bool IsDegenerate(double tolerance)
        {
            var d = Diagonal;
            var n = 0;
            if (d.X <= tolerance) n++;
            if (d.Y <= tolerance) n++;
            if (d.Z <= tolerance) n++;
            return n > 0;
        }

        public Point3d Corner(bool minX, bool minY, bool minZ)
        {
            return new Point3d(minX ? Min.X : Max.X, minY ? Min.Y : Max.Y, minZ ? Min.Z : Max.Z);
        }

        // Bottom face counter-clockwise from Min, then the top face in the same order.
        public Point3d[] GetCorners()
        {
            if (!IsValid)
            {
                return null;
            }
            double x0 = Min.X, y0 = Min.Y, z0 = Min.Z, x1 = Max.X, y1 = Max.Y, z1 = Max.Z;
            return new[]
            {
                new Point3d(x0, y0, z0), new Point3d(x1, y0, z0), new Point3d(x1, y1, z0), new Point3d(x0, y1, z0),
                new Point3d(x0, y0, z1), new Point3d(x1, y0, z1), new Point3d(x1, y1, z1), new Point3d(x0, y1, z1)
            };
        }

        public Line[] GetEdges()
        {
            var c = GetCorners();
            if (c == null)
            {
                return null;
            }
            return new[]
            {
                new Line(c[0], c[1]), new Line(c[1], c[2]), new Line(c[2], c[3]), new Line(c[3], c[0]),
                new Line(c[4], c[5]), new Line(c[5], c[6]), new Line(c[6], c[7]), new Line(c[7], c[4]),
                new Line(c[0], c[4]), new Line(c[1], c[5]), new Line(c[2], c[6]), new Line(c[3], c[7])
            };
        }

        public Point3d PointAt(double tx, double ty, double tz)
        {
            return new Point3d(
                (1 - tx) * Min.X + tx * Max.X,
                (1 - ty) * Min.Y + ty * Max.Y,
                (1 - tz) * Min.Z + tz * Max.Z);
        }

        public Point3d ClosestPoint(Point3d point)
        {
            return new Point3d(
                RhinoMath.Clamp(point.X, Min.X, Max.X),
                RhinoMath.Clamp(point.Y, Min.Y, Max.Y),
                RhinoMath.Clamp(point.Z, Min.Z, Max.Z));
        }

        public bool Contains(Point3d point) => Contains(point, false);

        public bool Contains(Point3d point, bool strict)
        {
            if (!IsValid)
            {
                return false;
            }
            if (strict)
            {
                return point.X > Min.X && point.X < Max.X && point.Y > Min.Y && point.Y < Max.Y && point.Z > Min.Z && point.Z < Max.Z;
            }
            return point.X >= Min.X && point.X <= Max.X && point.Y >= Min.Y && point.Y <= Max.Y && point.Z >= Min.Z && point.Z <= Max.Z;
        }

        public bool Contains(BoundingBox box) => Contains(box.Min) && Contains(box.Max);

        public void Inflate(double amount) => Inflate(amount, amount, amount);

        public void Inflate(double xAmount, double yAmount, double zAmount)
        {
            if (!IsValid)
            {
                return;
            }
            Min = new Point3d(Min.X - xAmount, Min.Y - yAmount, Min.Z - zAmount);
            Max = new Point3d(Max.X + xAmount, Max.Y + yAmount, Max.Z + zAmount);
        }

        public void Union(Point3d point)
        {
            if (!point.IsValid)
            {
                return;
            }
            if (!IsValid)
            {
                Min = point;
                Max = point;
                return;
            }
            Min = new Point3d(Math.Min(Min.X, point.X), Math.Min(Min.Y, point.Y), Math.Min(Min.Z, point.Z));
            Max = new Point3d(Math.Max(Max.X, point.X), Math.Max(Max.Y, point.Y), Math.Max(Max.Z, point.Z));
        }

        public void Union(BoundingBox other)
        {
            if (!other.IsValid)
            {
                return;
            }
            if (!IsValid)
            {
                this = other;
                return;
            }
            Union(other.Min);
            Union(other.Max);
        }

        public static BoundingBox Union(BoundingBox a, BoundingBox b)
        {
            a.Union(b);
            return a;
        }

        public static BoundingBox Union(BoundingBox box, Point3d point)
        {
            box.Union(point);
            return box;
        }

        public bool Transform(Transform xform)
        {
            var c = GetCorners();
            if (c == null)
            {
                return false;
            }
            this = new BoundingBox(c, xform);
            return IsValid;
        }

        public static bool operator ==(BoundingBox a, BoundingBox b) => a.Min == b.Min && a.Max == b.Max;
        public static bool operator !=(BoundingBox a, BoundingBox b) => !(a == b);

        public bool Equals(BoundingBox other) => this == other;
        public override bool Equals(object obj) => obj is BoundingBox b && this == b;
        public override int GetHashCode() => Min.GetHashCode() ^ (Max.GetHashCode() * 397);
        public override string ToString() => Min + " - " + Max;
    }
}
