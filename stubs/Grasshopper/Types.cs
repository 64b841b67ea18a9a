// Stand-in for Grasshopper's SDK (goo types): each goo keeps its value and casts it through GH_Convert.
using System;
using System.Collections.Generic;
using System.Drawing;
using Rhino.Geometry;

namespace Grasshopper.Kernel.Types
{
    public interface IGH_Goo
    {
        bool IsValid { get; }

        string TypeName { get; }

        bool CastFrom(object source);

        bool CastTo<T>(out T target);

        object ScriptVariable();

        IGH_Goo Duplicate();
    }

    public interface IGH_GeometricGoo : IGH_Goo
    {
        BoundingBox Boundingbox { get; }

        IGH_GeometricGoo DuplicateGeometry();

        IGH_GeometricGoo Transform(Transform xform);
    }

    public abstract class GH_Goo<T> : IGH_Goo
    {
        protected GH_Goo()
        {
        }

        protected GH_Goo(T value)
        {
            Value = value;
        }

        public virtual T Value { get; set; }

        /// <summary>
        /// For a struct value such as Point3d or double, this is never false, so an unset point
        /// counts as valid here; Grasshopper's geometric goo such as GH_Point asks the value itself
        /// whether it is valid.
        /// </summary>
        public virtual bool IsValid => Value != null;

        /// <summary>
        /// Gives the .NET type name, so GH_Number reports Double here where Grasshopper reports
        /// Number; this name appears in the conversion error messages.
        /// </summary>
        public virtual string TypeName => typeof(T).Name;

        public virtual bool CastFrom(object source)
        {
            if (GH_Convert.TryCast(source, out T value))
            {
                Value = value;
                return true;
            }
            return false;
        }

        public virtual bool CastTo<Q>(ref Q target)
        {
            if (GH_Convert.TryCast(this, out Q value))
            {
                target = value;
                return true;
            }
            return false;
        }

        bool IGH_Goo.CastTo<Q>(out Q target)
        {
            target = default;
            return CastTo(ref target);
        }

        public virtual object ScriptVariable() => Value;

        /// <summary>
        /// A shallow copy, so a duplicated GH_Curve, GH_Mesh or GH_Brep shares the same geometry
        /// object as the original; Grasshopper duplicates the geometry of geometric goo, which
        /// DuplicateGeometry does here.
        /// </summary>
        public virtual IGH_Goo Duplicate() => (IGH_Goo)MemberwiseClone();

        public override string ToString() => GH_Convert.Describe(Value);
    }

    public abstract class GH_GeometricGoo<T> : GH_Goo<T>, IGH_GeometricGoo
    {
        protected GH_GeometricGoo()
        {
        }

        protected GH_GeometricGoo(T value) : base(value)
        {
        }

        public BoundingBox Boundingbox => GH_Convert.BoundingBoxOf(Value);

        public IGH_GeometricGoo DuplicateGeometry()
        {
            var copy = (GH_GeometricGoo<T>)MemberwiseClone();
            if (Value is GeometryBase g)
            {
                copy.Value = (T)(object)g.Duplicate();
            }
            return copy;
        }

        // As Grasshopper: the goo itself is transformed, and returned.
        public IGH_GeometricGoo Transform(Transform xform)
        {
            Value = (T)GH_Convert.Transformed(Value, xform);
            return this;
        }
    }

    public class GH_Number : GH_Goo<double>
    {
        public GH_Number() { }
        public GH_Number(double value) : base(value) { }
    }

    public class GH_Integer : GH_Goo<int>
    {
        public GH_Integer() { }
        public GH_Integer(int value) : base(value) { }
    }

    public class GH_Boolean : GH_Goo<bool>
    {
        public GH_Boolean() { }
        public GH_Boolean(bool value) : base(value) { }
    }

    public class GH_String : GH_Goo<string>
    {
        public GH_String() { }
        public GH_String(string value) : base(value) { }
    }

    public class GH_Colour : GH_Goo<Color>
    {
        public GH_Colour() { }
        public GH_Colour(Color value) : base(value) { }
    }

    public class GH_Time : GH_Goo<DateTime>
    {
        public GH_Time() { }
        public GH_Time(DateTime value) : base(value) { }
    }

    public class GH_Interval : GH_Goo<Interval>
    {
        public GH_Interval() { }
        public GH_Interval(Interval value) : base(value) { }
    }

    public class GH_Transform : GH_Goo<Transform>
    {
        public GH_Transform() { }
        public GH_Transform(Transform value) : base(value) { }
    }

    public class GH_ObjectWrapper : GH_Goo<object>
    {
        public GH_ObjectWrapper() { }
        public GH_ObjectWrapper(object value) : base(value) { }

        public bool CastTo<Q>(out Q target) => GH_Convert.TryCast(Value, out target);
    }

    public class GH_Point : GH_GeometricGoo<Point3d>
    {
        public GH_Point() { }
        public GH_Point(Point3d value) : base(value) { }
    }

    public class GH_Vector : GH_GeometricGoo<Vector3d>
    {
        public GH_Vector() { }
        public GH_Vector(Vector3d value) : base(value) { }
    }

    public class GH_Plane : GH_GeometricGoo<Plane>
    {
        public GH_Plane() { }
        public GH_Plane(Plane value) : base(value) { }
    }

    public class GH_Line : GH_GeometricGoo<Line>
    {
        public GH_Line() { }
        public GH_Line(Line value) : base(value) { }
    }

    public class GH_Circle : GH_GeometricGoo<Circle>
    {
        public GH_Circle() { }
        public GH_Circle(Circle value) : base(value) { }
    }

    public class GH_Box : GH_GeometricGoo<Box>
    {
        public GH_Box() { }
        public GH_Box(Box value) : base(value) { }
    }

    public class GH_Rectangle : GH_GeometricGoo<Rectangle3d>
    {
        public GH_Rectangle() { }
        public GH_Rectangle(Rectangle3d value) : base(value) { }
    }

    public class GH_Curve : GH_GeometricGoo<Curve>
    {
        public GH_Curve() { }
        public GH_Curve(Curve value) : base(value) { }
    }

    public class GH_Mesh : GH_GeometricGoo<Mesh>
    {
        public GH_Mesh() { }
        public GH_Mesh(Mesh value) : base(value) { }
    }

    public class GH_Brep : GH_GeometricGoo<Brep>
    {
        public GH_Brep() { }
        public GH_Brep(Brep value) : base(value) { }
    }

    // As in Grasshopper, a surface goo holds a one-face Brep.
    public class GH_Surface : GH_GeometricGoo<Brep>
    {
        public GH_Surface() { }
        public GH_Surface(Brep value) : base(value) { }
        public GH_Surface(Surface value) : base(value?.ToBrep()) { }
    }

    public class GH_Material : GH_Goo<Rhino.Render.RenderMaterial>
    {
        public GH_Material() { }
        public GH_Material(Rhino.Render.RenderMaterial value) : base(value) { }
    }

    /// <summary>A field element gives a vector (its force) at any point.</summary>
    public interface IGH_FieldElement
    {
        Vector3d Force(Point3d location);
    }

    /// <summary>A vector field: the sum of its elements, as Grasshopper's Field goo.</summary>
    public class GH_Field : IGH_Goo
    {
        public List<IGH_FieldElement> Elements { get; } = new List<IGH_FieldElement>();

        public bool IsValid => Elements.Count > 0;

        public string TypeName => "Field";

        public bool CastFrom(object source) => false;

        public bool CastTo<T>(out T target)
        {
            target = this is T field ? field : default;
            return this is T;
        }

        public object ScriptVariable() => this;

        public IGH_Goo Duplicate()
        {
            var copy = new GH_Field();
            copy.Elements.AddRange(Elements);
            return copy;
        }

        public Vector3d TensorAt(Point3d location)
        {
            var sum = Vector3d.Zero;
            foreach (var element in Elements)
            {
                sum += element.Force(location);
            }
            return sum;
        }

        public override string ToString() => "Field (" + Elements.Count + " element" + (Elements.Count == 1 ? ")" : "s)");
    }

    public class GH_GeometryGoo : GH_GeometricGoo<GeometryBase>
    {
        public GH_GeometryGoo() { }
        public GH_GeometryGoo(GeometryBase value) : base(value) { }
    }
}
