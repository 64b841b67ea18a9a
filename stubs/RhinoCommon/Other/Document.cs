// Stand-in for RhinoCommon's document, simplified: RhinoDoc.ActiveDoc is an in-memory table of
// geometry by Guid that a host can fill; materials and textures are plain property bags.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Rhino.DocObjects;
using Rhino.DocObjects.Tables;
using Rhino.Geometry;

namespace Rhino
{
    public class RhinoDoc
    {
        private static RhinoDoc s_active;

        public RhinoDoc()
        {
            Objects = new ObjectTable(this);
        }

        public static RhinoDoc ActiveDoc
        {
            // On first read with none set, this stub creates and keeps an empty document, so
            // ActiveDoc is never null here; in Rhino the property returns the application's open
            // document and can be null when there is none.
            get => s_active ?? (s_active = new RhinoDoc());
            set => s_active = value;
        }

        /// <summary>
        /// The template path is ignored here and a blank document with the defaults below is
        /// returned, whereas RhinoCommon builds the headless document from the given template file.
        /// </summary>
        public static RhinoDoc CreateHeadless(string file3dmTemplatePath) => new RhinoDoc();

        public ObjectTable Objects { get; }
        public string Name { get; set; } = "Untitled";
        public double ModelAbsoluteTolerance { get; set; } = 0.001;
        public double ModelAngleToleranceRadians { get; set; } = RhinoMath.ToRadians(1.0);
        public double ModelAngleToleranceDegrees => RhinoMath.ToDegrees(ModelAngleToleranceRadians);
        public double ModelRelativeTolerance { get; set; }
    }
}

namespace Rhino.DocObjects
{
    public class RhinoObject
    {
        internal RhinoObject(RhinoDoc doc, Guid id, GeometryBase geometry)
        {
            Document = doc;
            Id = id;
            Geometry = geometry;
        }

        public RhinoDoc Document { get; }
        public Guid Id { get; }
        public GeometryBase Geometry { get; internal set; }
        public ObjectType ObjectType => Geometry?.ObjectType ?? ObjectType.None;
        public bool IsDeleted { get; internal set; }
    }

    public class ObjRef
    {
        private readonly RhinoDoc m_doc;

        public ObjRef(RhinoDoc doc, Guid id)
        {
            m_doc = doc;
            ObjectId = id;
        }

        public ObjRef(Guid id) : this(RhinoDoc.ActiveDoc, id)
        {
        }

        public ObjRef(RhinoObject rhinoObject) : this(rhinoObject.Document, rhinoObject.Id)
        {
        }

        public Guid ObjectId { get; }
        public RhinoObject Object() => m_doc?.Objects.Find(ObjectId);
        public GeometryBase Geometry() => Object()?.Geometry;
        public Curve Curve() => Geometry() as Curve;
        public Mesh Mesh() => Geometry() as Mesh;
        public Brep Brep() => Geometry() as Brep;
        public Surface Surface() => Geometry() as Surface;
    }

    public class Font
    {
        public Font(string familyName)
        {
            FamilyName = familyName;
        }

        public string FamilyName { get; }
        public string QuartetName => FamilyName;
        public bool Bold { get; set; }
        public bool Italic { get; set; }
    }

    public enum TextHorizontalAlignment
    {
        Left = 0,
        Center = 1,
        Right = 2,
        Auto = 3
    }

    public enum TextVerticalAlignment
    {
        Top = 0,
        MiddleOfTop = 1,
        BottomOfTop = 2,
        Middle = 3,
        MiddleOfBottom = 4,
        Bottom = 5,
        BottomOfBoundingBox = 6
    }

    public enum TextureType
    {
        None = 0,
        Bitmap = 1,
        Diffuse = 1,
        Bump = 2,
        Transparency = 3,
        Opacity = 3,
        Emap = 86
    }

    public class Texture : Runtime.CommonObject
    {
        public string FileName { get; set; }
        public TextureType TextureType { get; set; } = TextureType.Bitmap;
        public bool Enabled { get; set; } = true;
    }

    public class Material
    {
        public const double MaxShine = 255.0;

        private readonly Dictionary<TextureType, Texture> m_textures = new Dictionary<TextureType, Texture>();

        public string Name { get; set; }
        public Guid Id { get; set; } = Guid.NewGuid();
        public Color AmbientColor { get; set; } = Color.Black;
        public Color DiffuseColor { get; set; } = Color.FromArgb(128, 128, 128);
        public Color EmissionColor { get; set; } = Color.Black;
        public Color ReflectionColor { get; set; } = Color.White;
        public Color SpecularColor { get; set; } = Color.White;
        public Color TransparentColor { get; set; } = Color.White;
        public bool AlphaTransparency { get; set; }
        public bool DisableLighting { get; set; }
        public bool FresnelReflections { get; set; }
        public double FresnelIndexOfRefraction { get; set; } = 1.56;
        public double IndexOfRefraction { get; set; } = 1.0;
        public double ReflectionGlossiness { get; set; }
        public double RefractionGlossiness { get; set; }
        public double Reflectivity { get; set; }
        public double Shine { get; set; }
        public double Transparency { get; set; }

        public bool SetTexture(Texture texture, TextureType which)
        {
            if (texture == null)
            {
                return false;
            }
            texture.TextureType = which;
            m_textures[which] = texture;
            return true;
        }

        public Texture GetTexture(TextureType which) => m_textures.TryGetValue(which, out var t) ? t : null;

        public Texture[] GetTextures() => m_textures.Values.ToArray();
    }
}

namespace Rhino.DocObjects.Tables
{
    public class ObjectTable : IEnumerable<RhinoObject>
    {
        private readonly RhinoDoc m_doc;
        private readonly Dictionary<Guid, RhinoObject> m_objects = new Dictionary<Guid, RhinoObject>();
        private readonly List<Guid> m_order = new List<Guid>();

        internal ObjectTable(RhinoDoc doc)
        {
            m_doc = doc;
        }

        public int Count => m_objects.Count;

        public Guid Add(GeometryBase geometry)
        {
            if (geometry == null)
            {
                return Guid.Empty;
            }
            var id = Guid.NewGuid();
            m_objects[id] = new RhinoObject(m_doc, id, geometry.Duplicate());
            m_order.Add(id);
            return id;
        }

        public Guid AddCurve(Curve curve) => Add(curve);
        public Guid AddMesh(Mesh mesh) => Add(mesh);
        public Guid AddBrep(Brep brep) => Add(brep);
        public Guid AddSurface(Surface surface) => Add(surface);
        public Guid AddCircle(Circle circle) => Add(new ArcCurve(circle));
        public Guid AddLine(Line line) => Add(new LineCurve(line));
        public Guid AddPolyline(IEnumerable<Point3d> points) => Add(new PolylineCurve(points));

        public RhinoObject Find(Guid objectId) => m_objects.TryGetValue(objectId, out var o) ? o : null;

        public bool Delete(Guid objectId, bool quiet)
        {
            if (!m_objects.TryGetValue(objectId, out var o))
            {
                return false;
            }
            o.IsDeleted = true;
            m_order.Remove(objectId);
            return m_objects.Remove(objectId);
        }

        // Transforms the object in place, or adds a transformed copy when the original is kept.
        public Guid Transform(ObjRef objref, Transform xform, bool deleteOriginal) => objref == null ? Guid.Empty : Transform(objref.ObjectId, xform, deleteOriginal);

        public Guid Transform(Guid objectId, Transform xform, bool deleteOriginal)
        {
            var o = Find(objectId);
            if (o?.Geometry == null)
            {
                return Guid.Empty;
            }
            var g = o.Geometry.Duplicate();
            if (!g.Transform(xform))
            {
                return Guid.Empty;
            }
            if (deleteOriginal)
            {
                o.Geometry = g;
                return objectId;
            }
            return Add(g);
        }

        public bool Replace(Guid objectId, GeometryBase geometry)
        {
            var o = Find(objectId);
            if (o == null || geometry == null)
            {
                return false;
            }
            o.Geometry = geometry.Duplicate();
            return true;
        }

        public IEnumerator<RhinoObject> GetEnumerator() => m_order.Select(id => m_objects[id]).ToList().GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
