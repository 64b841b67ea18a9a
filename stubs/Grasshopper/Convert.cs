// Stand-in for Grasshopper's SDK (casting): the conversions between goo kinds that the components use.
using System;
using System.Drawing;
using System.Globalization;
using System.Linq;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;

namespace Grasshopper.Kernel
{
    public enum GH_Conversion
    {
        Primary,
        Secondary,
        Both
    }

    public static class GH_Convert
    {
        private static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        /// <summary>
        /// These conversions ignore conversion_level: each one always tries every cast that Cast
        /// knows. In Grasshopper the level limits which conversions are allowed, so a Primary
        /// request there can fail where it succeeds here. The same holds for ToSurface.
        /// </summary>
        public static bool ToMesh(object data, ref Mesh rc, GH_Conversion conversion_level) => Assign(data, ref rc);
        public static bool ToPoint3d(object data, ref Point3d rc, GH_Conversion conversion_level) => Assign(data, ref rc);
        public static bool ToCurve(object data, ref Curve rc, GH_Conversion conversion_level) => Assign(data, ref rc);
        public static bool ToInt32(object data, ref int rc, GH_Conversion conversion_level) => Assign(data, ref rc);

        // A surface, or the surface under a one-face Brep.
        public static bool ToSurface(object data, ref Surface rc, GH_Conversion conversion_level)
        {
            Brep brep = null;
            var surface = TryCast(data, out Surface s) ? s : Assign(data, ref brep) && brep.Faces.Count == 1 ? brep.Faces[0].UnderlyingSurface() : null;
            if (surface == null) return false;
            rc = surface;
            return true;
        }

        public static bool Assign<Q>(object data, ref Q rc)
        {
            if (!TryCast(data, out Q value))
            {
                return false;
            }
            rc = value;
            return true;
        }

        public static bool TryCast<Q>(object source, out Q target)
        {
            var result = Cast(source, typeof(Q));
            target = result is Q q ? q : default;
            return result is Q;
        }

        public static object Cast(object source, Type target)
        {
            if (source == null)
            {
                return null;
            }
            if (target.IsInstanceOfType(source))
            {
                return source;
            }
            var raw = source is IGH_Goo goo ? goo.ScriptVariable() : source;
            if (raw == null)
            {
                return null;
            }
            if (target.IsInstanceOfType(raw))
            {
                return raw;
            }
            if (typeof(IGH_Goo).IsAssignableFrom(target))
            {
                if (target == typeof(GH_ObjectWrapper))
                {
                    return new GH_ObjectWrapper(raw);
                }
                var natural = ToGoo(raw);
                if (target.IsInstanceOfType(natural))
                {
                    return natural;
                }
                var valueProperty = target.GetProperty("Value");
                if (!target.IsAbstract && !target.IsInterface && valueProperty != null)
                {
                    var made = (IGH_Goo)Activator.CreateInstance(target);
                    var value = Cast(raw, valueProperty.PropertyType);
                    if (value != null)
                    {
                        valueProperty.SetValue(made, value);
                        return made;
                    }
                }
                return null;
            }
            return CastValue(raw, target);
        }

        private static object CastValue(object raw, Type target)
        {
            try
            {
                if (target == typeof(double) || target == typeof(float) || target == typeof(int) || target == typeof(bool) || target == typeof(decimal))
                {
                    double? number = raw switch
                    {
                        double d => d,
                        float f => f,
                        int i => i,
                        long l => l,
                        decimal m => (double)m,
                        bool b => b ? 1 : 0,
                        string s when double.TryParse(s.Trim(), NumberStyles.Float, Inv, out var p) => p,
                        string s when bool.TryParse(s.Trim(), out var b) => b ? 1 : 0,
                        _ => null
                    };
                    if (number == null)
                    {
                        return null;
                    }
                    if (target == typeof(double)) return number.Value;
                    if (target == typeof(float)) return (float)number.Value;
                    if (target == typeof(decimal)) return (decimal)number.Value;
                    if (target == typeof(bool)) return number.Value != 0;
                    return (int)Math.Round(number.Value, MidpointRounding.AwayFromZero);
                }
                if (target == typeof(string))
                {
                    return Describe(raw);
                }
                if (target == typeof(DateTime) && raw is string date)
                {
                    return DateTime.TryParse(date.Trim(), Inv, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out var time) ? (object)time : null;
                }
                if (target == typeof(Color) && raw is string text)
                {
                    // "r,g,b", "a,r,g,b" or a colour name, as Grasshopper reads text.
                    var channels = text.Split(',').Select(c => int.TryParse(c.Trim(), out var v) && v >= 0 && v <= 255 ? v : -1).ToArray();
                    if (channels.All(v => v >= 0) && (channels.Length == 3 || channels.Length == 4))
                    {
                        return channels.Length == 3 ? Color.FromArgb(channels[0], channels[1], channels[2]) : Color.FromArgb(channels[0], channels[1], channels[2], channels[3]);
                    }
                    var named = Color.FromName(text.Trim());
                    return named.IsKnownColor ? (object)named : null;
                }
                if (target == typeof(Point3d))
                {
                    return raw switch
                    {
                        Vector3d v => new Point3d(v),
                        Point3f p => new Point3d(p),
                        Plane pl => pl.Origin,
                        _ => null
                    };
                }
                if (target == typeof(Vector3d))
                {
                    return raw switch
                    {
                        Point3d p => new Vector3d(p),
                        Vector3f v => new Vector3d(v),
                        _ => null
                    };
                }
                if (target == typeof(Plane))
                {
                    return raw is Point3d p ? new Plane(p, Vector3d.ZAxis) : null;
                }
                if (target == typeof(Polyline))
                {
                    if (raw is Curve c && c.TryGetPolyline(out var pl))
                    {
                        return pl;
                    }
                    return raw is Rectangle3d r ? r.ToPolyline() : null;
                }
                if (target == typeof(Line))
                {
                    if (raw is Curve c && c.TryGetPolyline(out var pl) && pl.Count == 2)
                    {
                        return new Line(pl[0], pl[1]);
                    }
                    return null;
                }
                if (target == typeof(Interval))
                {
                    // As Grasshopper: a number N is the domain 0 To N; text reads "a To b".
                    var ends = raw is string t ? t.Split(new[] { "To" }, StringSplitOptions.None) : null;
                    if (ends != null && ends.Length == 2 && double.TryParse(ends[0].Trim(), NumberStyles.Float, Inv, out var a) && double.TryParse(ends[1].Trim(), NumberStyles.Float, Inv, out var b))
                    {
                        return new Interval(a, b);
                    }
                    return raw is double || raw is int ? new Interval(0, Convert.ToDouble(raw, Inv)) : null;
                }
                if (target == typeof(Box))
                {
                    // As Grasshopper's Box parameter: geometry gives its bounding box.
                    var box = raw is Polyline p ? new BoundingBox(p) : BoundingBoxOf(raw);
                    return box.IsValid ? new Box(box) : null;
                }
                if (typeof(GeometryBase).IsAssignableFrom(target))
                {
                    GeometryBase g = raw switch
                    {
                        Polyline pl => new PolylineCurve(pl),
                        Line l => new LineCurve(l),
                        Rectangle3d r => new PolylineCurve(r.ToPolyline()),
                        Circle c => c.ToNurbsCurve(),
                        Arc a => a.ToNurbsCurve(),
                        Sphere s => s.ToBrep(),
                        Surface s when target == typeof(Brep) => s.ToBrep(),
                        Brep b when target == typeof(Surface) && b.Faces.Count == 1 => b.Faces[0].UnderlyingSurface(),
                        _ => null
                    };
                    return target.IsInstanceOfType(g) ? g : null;
                }
            }
            catch (Exception)
            {
            }
            return null;
        }

        public static IGH_Goo ToGoo(object raw)
        {
            return raw switch
            {
                null => null,
                IGH_Goo g => g,
                double d => new GH_Number(d),
                float f => new GH_Number(f),
                decimal m => new GH_Number((double)m),
                int i => new GH_Integer(i),
                long l => new GH_Integer((int)l),
                bool b => new GH_Boolean(b),
                string s => new GH_String(s),
                Color c => new GH_Colour(c),
                DateTime t => new GH_Time(t),
                Interval i => new GH_Interval(i),
                Transform x => new GH_Transform(x),
                Point3d p => new GH_Point(p),
                Point3f p => new GH_Point(new Point3d(p)),
                Vector3d v => new GH_Vector(v),
                Vector3f v => new GH_Vector(new Vector3d(v)),
                Plane p => new GH_Plane(p),
                Line l => new GH_Line(l),
                Circle c => new GH_Circle(c),
                Box b => new GH_Box(b),
                Rectangle3d r => new GH_Rectangle(r),
                Polyline pl => new GH_Curve(new PolylineCurve(pl)),
                Arc a => new GH_Curve(a.ToNurbsCurve()),
                Curve c => new GH_Curve(c),
                Mesh m => new GH_Mesh(m),
                Brep b => new GH_Brep(b),
                Surface s => new GH_Surface(s),
                GeometryBase g => new GH_GeometryGoo(g),
                _ => new GH_ObjectWrapper(raw)
            };
        }

        public static string Describe(object value)
        {
            switch (value)
            {
                case null:
                    return "<null>";
                case IGH_Goo goo:
                    return Describe(goo.ScriptVariable());
                case double d:
                    return d.ToString("G10", Inv);
                case float f:
                    return f.ToString("G7", Inv);
                case Point3d p:
                    return "{" + Describe(p.X) + ", " + Describe(p.Y) + ", " + Describe(p.Z) + "}";
                case Vector3d v:
                    return "{" + Describe(v.X) + ", " + Describe(v.Y) + ", " + Describe(v.Z) + "}";
                case Plane pl:
                    return "Plane O" + Describe(pl.Origin) + " Z" + Describe(pl.ZAxis);
                case Line l:
                    return "Line " + Describe(l.From) + " to " + Describe(l.To);
                case Circle c:
                    return "Circle C" + Describe(c.Center) + " R=" + Describe(c.Radius);
                case Mesh m:
                    return "Mesh (" + m.Vertices.Count + " vertices, " + m.Faces.Count + " faces)";
                case Brep b:
                    var box = b.GetBoundingBox(true);
                    return "Brep (" + b.Faces.Count + " faces, area " + Describe(b.GetArea()) + ", box " + Describe(box.Min) + " to " + Describe(box.Max) + ")";
                case Surface s:
                    return s.GetType().Name + " (area " + Describe(s.ToBrep().GetArea()) + ")";
                case Curve c:
                    var closed = c.IsClosed ? "closed" : "open";
                    return c.GetType().Name + " (" + closed + ", length " + Describe(c.GetLength()) + ", from " + Describe(c.PointAtStart) + " to " + Describe(c.PointAtEnd) + ")";
                case Color col:
                    return col.A + "," + col.R + "," + col.G + "," + col.B;
                case IFormattable f:
                    return f.ToString(null, Inv);
                default:
                    return value.ToString();
            }
        }

        internal static BoundingBox BoundingBoxOf(object value)
        {
            return value switch
            {
                GeometryBase g => g.GetBoundingBox(true),
                Point3d p => new BoundingBox(p, p),
                Plane p => new BoundingBox(p.Origin, p.Origin),
                Line l => l.BoundingBox,
                Circle c => c.BoundingBox,
                Box b => b.BoundingBox,
                _ => BoundingBox.Empty
            };
        }

        internal static object Transformed(object value, Transform xform)
        {
            switch (value)
            {
                case GeometryBase g:
                    g.Transform(xform);
                    return g;
                case Point3d p:
                    p.Transform(xform);
                    return p;
                case Vector3d v:
                    v.Transform(xform);
                    return v;
                case Plane pl:
                    pl.Transform(xform);
                    return pl;
                case Line l:
                    l.Transform(xform);
                    return l;
                case Circle c:
                    c.Transform(xform);
                    return c;
                case Box b:
                    b.Transform(xform);
                    return b;
                default:
                    return value;
            }
        }
    }
}
