// Stand-in for RhinoCommon: GeometryBase, bounding boxes and transforms dispatched to each geometry kind.
using System;
using Rhino.DocObjects;
using Rhino.Runtime;

namespace Rhino.Geometry
{
    [Serializable]
    public abstract class GeometryBase : CommonObject
    {
        public virtual ObjectType ObjectType => ObjectType.None;

        /// <summary>
        /// Always true in this stub; RhinoCommon reports whether the particular geometry can take
        /// non-uniform transforms, which is not true of every kind.
        /// </summary>
        public bool IsDeformable => true;

        public bool MakeDeformable() => true;

        /// <summary>
        /// The accurate flag is ignored in this stub, which always computes the same box; in
        /// RhinoCommon a false value may give a looser box.
        /// </summary>
        public BoundingBox GetBoundingBox(bool accurate) => GetBoundingBox(Geometry.Transform.Identity);

        // The result is expressed in the plane's coordinates.
        public BoundingBox GetBoundingBox(Plane plane) => GetBoundingBox(Geometry.Transform.ChangeBasis(Plane.WorldXY, plane));

        public BoundingBox GetBoundingBox(Plane plane, out Box worldBox)
        {
            var box = GetBoundingBox(plane);
            worldBox = box.IsValid ? new Box(plane, box) : Box.Unset;
            return box;
        }

        public virtual BoundingBox GetBoundingBox(Transform xform) => BoundingBox.Empty;

        public virtual bool Transform(Transform xform) => false;

        public bool Translate(Vector3d translationVector) => Transform(Geometry.Transform.Translation(translationVector));

        public bool Translate(double x, double y, double z) => Translate(new Vector3d(x, y, z));

        public bool Rotate(double angleRadians, Vector3d rotationAxis, Point3d rotationCenter)
        {
            return Transform(Geometry.Transform.Rotation(angleRadians, rotationAxis, rotationCenter));
        }

        public bool Scale(double scaleFactor) => Transform(Geometry.Transform.Scale(Point3d.Origin, scaleFactor));

        /// <summary>
        /// A memberwise clone that shares any referenced objects, unlike RhinoCommon, where
        /// Duplicate makes a deep copy.
        /// </summary>
        public virtual GeometryBase Duplicate() => (GeometryBase)MemberwiseClone();

        public GeometryBase DuplicateShallow() => Duplicate();
    }
}

namespace Rhino.DocObjects
{
    [Flags]
    public enum ObjectType : uint
    {
        None = 0,
        Point = 1,
        PointSet = 2,
        Curve = 4,
        Surface = 8,
        Brep = 0x10,
        Mesh = 0x20,
        Light = 0x100,
        Annotation = 0x200,
        InstanceReference = 0x1000,
        TextDot = 0x2000,
        Hatch = 0x10000,
        SubD = 0x40000,
        Extrusion = 0x40000000,
        AnyObject = 0xFFFFFFFF
    }
}
