// Stand-in for Grasshopper's SDK (kernel): documents, objects, attributes and the plug-in's registration.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GH_IO.Serialization;

namespace Grasshopper.Kernel
{
    /// <summary>
    /// Documents here are plain in-memory lists, and several members do less than Grasshopper's:
    /// layout expiry and solution expiry are empty, and serialization writes nothing and reports
    /// success.
    /// </summary>
    public enum GH_Exposure
    {
        hidden = -1,
        primary = 2,
        secondary = 4,
        tertiary = 8,
        quarternary = 16,
        quinary = 32,
        senary = 64,
        septenary = 128,
        octonary = 256,
        obscure = 65536
    }

    public enum GH_RuntimeMessageLevel
    {
        Blank,
        Remark,
        Warning,
        Error
    }

    public enum GH_LoadingInstruction
    {
        Proceed,
        Abort
    }

    public interface IGH_InstanceDescription
    {
        Guid InstanceGuid { get; }

        string Name { get; set; }

        string NickName { get; set; }

        string Description { get; set; }

        string Category { get; set; }

        string SubCategory { get; set; }
    }

    public interface IGH_DocumentObject : IGH_InstanceDescription
    {
        IGH_Attributes Attributes { get; set; }

        void CreateAttributes();

        GH_Document OnPingDocument();
    }

    public interface IGH_ActiveObject : IGH_DocumentObject
    {
        void CollectData();

        void ComputeData();
    }

    public interface IGH_Attributes
    {
        PointF Pivot { get; set; }

        IGH_DocumentObject DocObject { get; }

        IGH_Attributes Parent { get; }

        IGH_Attributes GetTopLevel { get; }

        void ExpireLayout();
    }

    public class GH_Attributes : IGH_Attributes
    {
        public GH_Attributes(IGH_DocumentObject owner, IGH_Attributes parent = null)
        {
            DocObject = owner;
            Parent = parent;
        }

        public PointF Pivot { get; set; }

        public IGH_DocumentObject DocObject { get; }

        public IGH_Attributes Parent { get; }

        public IGH_Attributes GetTopLevel => Parent?.GetTopLevel ?? this;

        public void ExpireLayout()
        {
        }
    }

    public abstract class GH_InstanceDescription : IGH_InstanceDescription
    {
        protected GH_InstanceDescription()
        {
        }

        protected GH_InstanceDescription(string name, string nickname, string description, string category, string subCategory)
        {
            Name = name;
            NickName = nickname;
            Description = description;
            Category = category;
            SubCategory = subCategory;
        }

        public Guid InstanceGuid { get; } = Guid.NewGuid();

        public string Name { get; set; }

        public string NickName { get; set; }

        public string Description { get; set; }

        public string Category { get; set; }

        public string SubCategory { get; set; }

        public virtual bool Write(GH_IWriter writer) => true;

        public virtual bool Read(GH_IReader reader) => true;
    }

    public abstract class GH_DocumentObject : GH_InstanceDescription, IGH_DocumentObject
    {
        protected GH_DocumentObject()
        {
        }

        protected GH_DocumentObject(string name, string nickname, string description, string category, string subCategory)
            : base(name, nickname, description, category, subCategory)
        {
        }

        /// <summary>
        /// Grasshopper makes ComponentGuid abstract; this stub falls back to the type's GUID, so a
        /// class without a Guid attribute gets one the runtime derives.
        /// </summary>
        public virtual Guid ComponentGuid => GetType().GUID;

        public virtual GH_Exposure Exposure => GH_Exposure.primary;

        protected virtual Bitmap Icon => null;

        public Bitmap Icon_24x24 => Icon;

        public IGH_Attributes Attributes { get; set; }

        internal GH_Document Document { get; set; }

        public virtual void CreateAttributes() => Attributes = new GH_Attributes(this);

        /// <summary>
        /// Unlike Grasshopper, which returns null for an object outside any document, this stub
        /// adds the orphan to a new GH_Document, so the call does not return null.
        /// </summary>
        public virtual GH_Document OnPingDocument()
        {
            if (Document == null)
            {
                new GH_Document().AddObject(this, false);
            }
            return Document;
        }

        /// <summary>
        /// Empty here; Grasshopper's ExpireSolution clears the object's data and, when recompute is
        /// true, schedules a new solution.
        /// </summary>
        public virtual void ExpireSolution(bool recompute)
        {
        }

        public static ToolStripMenuItem Menu_AppendItem(ToolStrip menu, string text, EventHandler click, bool enabled, bool @checked)
        {
            var item = new ToolStripMenuItem(text, null, click) { Enabled = enabled, Checked = @checked };
            menu?.Items.Add(item);
            return item;
        }
    }

    public class GH_Document
    {
        private readonly List<IGH_DocumentObject> objects = new List<IGH_DocumentObject>();

        public string FilePath { get; set; }

        public IList<IGH_DocumentObject> Objects => objects;

        public bool AddObject(IGH_DocumentObject docObject, bool update, int index = -1)
        {
            if (docObject.Attributes == null)
            {
                docObject.CreateAttributes();
            }
            if (docObject is GH_DocumentObject owned)
            {
                owned.Document = this;
            }
            objects.Add(docObject);
            return true;
        }

        /// <summary>
        /// topLevelOnly is ignored, and only objects added to the list are searched, so a
        /// component's own parameters are not found, unlike Grasshopper when topLevelOnly is false.
        /// </summary>
        public IGH_DocumentObject FindObject(Guid id, bool topLevelOnly)
        {
            return objects.FirstOrDefault(o => o.InstanceGuid == id);
        }
    }

    public abstract class GH_AssemblyInfo
    {
        public virtual string Name => null;

        public virtual Bitmap Icon => null;

        public virtual string Description => null;

        public virtual Guid Id => Guid.Empty;

        public virtual string AuthorName => null;

        public virtual string AuthorContact => null;

        public virtual string Version => null;

        public virtual string AssemblyVersion => null;
    }

    public abstract class GH_AssemblyPriority
    {
        public abstract GH_LoadingInstruction PriorityLoad();
    }

    public class GH_ComponentServer
    {
        public Dictionary<string, Bitmap> CategoryIcons { get; } = new Dictionary<string, Bitmap>();

        public Dictionary<string, char> CategorySymbols { get; } = new Dictionary<string, char>();

        public void AddCategoryIcon(string fullCategoryName, Bitmap icon) => CategoryIcons[fullCategoryName] = icon;

        public void AddCategorySymbolName(string fullCategoryName, char symbol) => CategorySymbols[fullCategoryName] = symbol;

        public List<IGH_ObjectProxy> ObjectProxies { get; } = new List<IGH_ObjectProxy>();

        public bool AddProxy(IGH_ObjectProxy proxy)
        {
            if (proxy == null || EmitObjectProxy(proxy.Guid) != null)
            {
                return false;
            }
            ObjectProxies.Add(proxy);
            return true;
        }

        public IGH_ObjectProxy EmitObjectProxy(Guid id) => ObjectProxies.FirstOrDefault(p => p.Guid == id);
    }

    public interface IGH_ObjectProxy
    {
        Guid Guid { get; }

        IGH_InstanceDescription Desc { get; }

        Type Type { get; }

        IGH_DocumentObject CreateInstance();
    }

    // What the component server keeps of a loaded object: its id, its description and how to make another.
    public class GH_ObjectProxy : IGH_ObjectProxy
    {
        public GH_ObjectProxy(IGH_DocumentObject obj)
        {
            Guid = obj is GH_DocumentObject d ? d.ComponentGuid : Guid.Empty;
            Desc = obj;
            Type = obj.GetType();
        }

        public Guid Guid { get; }

        public IGH_InstanceDescription Desc { get; }

        public Type Type { get; }

        public IGH_DocumentObject CreateInstance() => (IGH_DocumentObject)Activator.CreateInstance(Type);
    }
}

namespace Grasshopper
{
    public static class Instances
    {
        public static Kernel.GH_ComponentServer ComponentServer { get; } = new Kernel.GH_ComponentServer();
    }
}

namespace GH_IO.Serialization
{
    public interface GH_IWriter
    {
        void SetBoolean(string item_name, bool item_value);
    }

    public interface GH_IReader
    {
        bool TryGetBoolean(string item_name, ref bool value);
    }
}
