// Stand-in for RhinoCommon: Box (a plane and three intervals), plain value math.
using System;
using System.Collections.Generic;

namespace Rhino.Geometry
{
    [Serializable]
    public struct Box : IEquatable<Box>
    {
        public Box(Plane basePlane, Interval xSize, Interval ySize, Interval zSize)
        {
            Plane = basePlane;
            X = xSize;
            Y = ySize;
            Z = zSize;
        }

        // The bounding box is read in the plane's coordinates.
        public Box(Plane basePlane, BoundingBox boundingBox)
            : this(basePlane, new Interval(boundingBox.Min.X, boundingBox.Max.X), new Interval(boundingBox.Min.Y, boundingBox.Max.Y), new Interval(boundingBox.Min.Z, boundingBox.Max.Z))
        {
        }

        public Box(BoundingBox boundingBox) : this(Plane.WorldXY, boundingBox)
        {
        }

        public Box(Plane basePlane, IEnumerable<Point3d> points)
            : this(basePlane, new BoundingBox(points, Geometry.Transform.ChangeBasis(Plane.WorldXY, basePlane)))
        {
        }

        public Box(Plane basePlane, GeometryBase geometry) : this(basePlane, geometry.GetBoundingBox(basePlane))
        {
        }

        public Plane Plane { get; set; }
        public Interval X { get; set; }
        public Interval Y { get; set; }
        public Interval Z { get; set; }

        public static Box Empty => new Box(Plane.WorldXY, new Interval(0, 0), new Interval(0, 0), new Interval(0, 0));
        public static Box Unset => new Box(Plane.Unset, Interval.Unset, Interval.Unset, Interval.Unset);

        /// <summary>
        /// Zero lengths pass this check, so Box.Empty counts as valid in this stub, while
        /// RhinoCommon treats empty boxes as invalid.
        /// </summary>
        public bool IsValid => Plane.IsValid && X.IsValid && Y.IsValid && Z.IsValid && X.Length >= 0 && Y.Length >= 0 && Z.Length >= 0;
        public Point3d Center => Plane.PointAt(X.Mid, Y.Mid, Z.Mid);
        public double Volume => Math.Abs(X.Length * Y.Length * Z.Length);
        public double Area => 2 * (Math.Abs(X.Length * Y.Length) + Math.Abs(Y.Length * Z.Length) + Math.Abs(Z.Length * X.Length));
        public BoundingBox BoundingBox => new BoundingBox(GetCorners() ?? new Point3d[0]);

        public Point3d PointAt(double x, double y, double z) => Plane.PointAt(X.ParameterAt(x), Y.ParameterAt(y), Z.ParameterAt(z));

        public Point3d[] GetCorners()
        {
            if (!Plane.IsValid || !X.IsValid || !Y.IsValid || !Z.IsValid)
            {
                return null;
            }
            var p = Plane;
            return new[]
            {
                p.PointAt(X.T0, Y.T0, Z.T0), p.PointAt(X.T1, Y.T0, Z.T0), p.PointAt(X.T1, Y.T1, Z.T0), p.PointAt(X.T0, Y.T1, Z.T0),
                p.PointAt(X.T0, Y.T0, Z.T1), p.PointAt(X.T1, Y.T0, Z.T1), p.PointAt(X.T1, Y.T1, Z.T1), p.PointAt(X.T0, Y.T1, Z.T1)
            };
        }

        public Point3d ClosestPoint(Point3d point)
        {
            var d = point - Plane.Origin;
            var x = RhinoMath.Clamp(d * Plane.XAxis, X.Min, X.Max);
            var y = RhinoMath.Clamp(d * Plane.YAxis, Y.Min, Y.Max);
            var z = RhinoMath.Clamp(d * Plane.ZAxis, Z.Min, Z.Max);
            return Plane.PointAt(x, y, z);
        }

        public bool Contains(Point3d point) => Contains(point, false);

        public bool Contains(Point3d point, bool strict)
        {
            var d = point - Plane.Origin;
            return X.IncludesParameter(d * Plane.XAxis, strict) && Y.IncludesParameter(d * Plane.YAxis, strict) && Z.IncludesParameter(d * Plane.ZAxis, strict);
        }

        public void Inflate(double amount)
        {
            X = new Interval(X.Min - amount, X.Max + amount);
            Y = new Interval(Y.Min - amount, Y.Max + amount);
            Z = new Interval(Z.Min - amount, Z.Max + amount);
        }

        public void RepositionBasePlane(Point3d origin)
        {
            var d = origin - Plane.Origin;
            double dx = d * Plane.XAxis, dy = d * Plane.YAxis, dz = d * Plane.ZAxis;
            var p = Plane;
            p.Origin = origin;
            Plane = p;
            X -= dx;
            Y -= dy;
            Z -= dz;
        }

        public bool Transform(Transform xform)
        {
            var c = GetCorners();
            if (c == null)
            {
                return false;
            }
            for (var i = 0; i < c.Length; i++) c[i] = xform * c[i];
            var x = c[1] - c[0];
            var y = c[3] - c[0];
            var z = c[4] - c[0];
            double lx = x.Length, ly = y.Length, lz = z.Length;
            if (lx <= 0 || ly <= 0)
            {
                return false;
            }
            var plane = new Plane(c[0], x, y);
            Plane = plane;
            X = new Interval(0, lx);
            Y = new Interval(0, ly);
            Z = z * plane.ZAxis < 0 ? new Interval(-lz, 0) : new Interval(0, lz);
            return true;
        }

        // Six flat faces, one per side.
        public Brep ToBrep()
        {
            var mesh = IsValid ? Mesh.CreateFromBox(this, 1, 1, 1) : null;
            if (mesh == null)
            {
                return null;
            }
            var brep = new Brep();
            for (var i = 0; i < mesh.Faces.Count; i++)
            {
                var f = mesh.Faces[i];
                var loop = new PolylineCurve(new Point3d[] { mesh.Vertices[f.A], mesh.Vertices[f.B], mesh.Vertices[f.C], mesh.Vertices[f.D], mesh.Vertices[f.A] });
                brep.AddFace(mesh.SubMesh(new[] { i }), new[] { loop });
            }
            return brep;
        }

        public static bool operator ==(Box a, Box b) => a.Plane == b.Plane && a.X == b.X && a.Y == b.Y && a.Z == b.Z;
        public static bool operator !=(Box a, Box b) => !(a == b);

        public bool Equals(Box other) => this == other;
        public override bool Equals(object obj) => obj is Box b && this == b;
        public override int GetHashCode() => Plane.GetHashCode() ^ X.GetHashCode() ^ Y.GetHashCode() ^ Z.GetHashCode();
        public override string ToString() => "Box: " + Plane.Origin + " " + X + " x " + Y + " x " + Z;
    }
}
