// Stand-in for Grasshopper's SDK (parameters): real parameters with access, defaults, sources and collected data.
using System;
using System.Collections.Generic;
using System.Linq;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;

namespace Grasshopper.Kernel
{
    /// <summary>
    /// Parameters gather data when CollectData is called: an unwired parameter copies its
    /// persistent values, and a wired one converts each item of its sources' volatile data. In
    /// Grasshopper, stored values and SetPersistentData belong only to persistent parameters, but
    /// here every GH_Param carries PersistentData.
    /// </summary>
    public enum GH_ParamAccess
    {
        item,
        list,
        tree
    }

    public interface IGH_Param : IGH_ActiveObject
    {
        Type Type { get; }

        GH_ParamAccess Access { get; set; }

        bool Optional { get; set; }

        IList<IGH_Param> Sources { get; }

        int SourceCount { get; }

        IList<IGH_Param> Recipients { get; }

        GH_Structure<IGH_Goo> VolatileData { get; }

        void AddSource(IGH_Param source);

        void RemoveAllSources();

        void ClearData();

        void AddVolatileData(GH_Path path, object data);

        void SetPersistentData(params object[] values);
    }

    public abstract class GH_ActiveObject : GH_DocumentObject, IGH_ActiveObject
    {
        private readonly List<(GH_RuntimeMessageLevel Level, string Text)> messages = new List<(GH_RuntimeMessageLevel, string)>();

        protected GH_ActiveObject()
        {
        }

        protected GH_ActiveObject(string name, string nickname, string description, string category, string subCategory)
            : base(name, nickname, description, category, subCategory)
        {
        }

        public bool Locked { get; set; }

        public GH_RuntimeMessageLevel RuntimeMessageLevel => messages.Count == 0 ? GH_RuntimeMessageLevel.Blank : messages.Max(m => m.Level);

        public void AddRuntimeMessage(GH_RuntimeMessageLevel level, string text) => messages.Add((level, text));

        public IList<string> RuntimeMessages(GH_RuntimeMessageLevel level) => messages.Where(m => m.Level == level).Select(m => m.Text).ToList();

        public void ClearRuntimeMessages() => messages.Clear();

        public virtual void CollectData()
        {
        }

        public virtual void ComputeData()
        {
        }
    }

    // Objects whose geometry Grasshopper previews; hidden ones are not drawn.
    public interface IGH_PreviewObject
    {
        bool Hidden { get; set; }
    }

    public class GH_Param<T> : GH_ActiveObject, IGH_Param, IGH_PreviewObject where T : class, IGH_Goo
    {
        public bool Hidden { get; set; }

        private readonly GH_Structure<IGH_Goo> volatileData = new GH_Structure<IGH_Goo>();

        public GH_Param()
        {
        }

        public GH_Param(string name, string nickname, string description, GH_ParamAccess access)
        {
            Name = name;
            NickName = nickname;
            Description = description;
            Access = access;
        }

        public Type Type => typeof(T);

        public GH_ParamAccess Access { get; set; }

        public bool Optional { get; set; }

        public GH_Structure<T> PersistentData { get; } = new GH_Structure<T>();

        public IList<IGH_Param> Sources { get; } = new List<IGH_Param>();

        public int SourceCount => Sources.Count;

        public IList<IGH_Param> Recipients { get; } = new List<IGH_Param>();

        public virtual GH_Structure<IGH_Goo> VolatileData => volatileData;

        public void AddSource(IGH_Param source)
        {
            Sources.Add(source);
            source.Recipients.Add(this);
        }

        public void RemoveAllSources()
        {
            foreach (var source in Sources)
            {
                source.Recipients.Remove(this);
            }
            Sources.Clear();
        }

        public void ClearData()
        {
            volatileData.Clear();
        }

        public void SetPersistentData(params object[] values)
        {
            PersistentData.Clear();
            foreach (var value in values)
            {
                PersistentData.Append((T)GH_Convert.Cast(value, typeof(T)), new GH_Path(0));
            }
        }

        public override void CollectData()
        {
            volatileData.Clear();
            if (Sources.Count == 0)
            {
                foreach (var path in PersistentData.Paths)
                {
                    volatileData.AppendRange(PersistentData[path], path);
                }
                return;
            }
            foreach (var source in Sources)
            {
                var data = source.VolatileData;
                foreach (var path in data.Paths)
                {
                    foreach (var item in data[path])
                    {
                        AddVolatileData(path, item);
                    }
                }
            }
        }

        public void AddVolatileData(GH_Path path, object data)
        {
            if (data == null)
            {
                volatileData.Append(null, path);
                return;
            }
            var goo = GH_Convert.Cast(data, typeof(T)) as IGH_Goo;
            if (goo == null && typeof(T).IsAssignableFrom(typeof(GH_ObjectWrapper)))
            {
                goo = GH_Convert.ToGoo(data);
            }
            if (goo == null)
            {
                var owner = Attributes?.GetTopLevel?.DocObject as GH_ActiveObject ?? this;
                owner.AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Data conversion failed from " + data.GetType().Name + " to " + typeof(T).Name + " in " + Name);
                return;
            }
            volatileData.Append(goo, path);
        }
    }

    public class GH_ComponentParamServer
    {
        public List<IGH_Param> Input { get; } = new List<IGH_Param>();

        public List<IGH_Param> Output { get; } = new List<IGH_Param>();
    }
}

namespace Grasshopper.Kernel.Parameters
{
    public class Param_Number : GH_Param<GH_Number>
    {
        public bool AngleParameter { get; set; }

        public bool UseDegrees { get; set; }
    }

    public class Param_Integer : GH_Param<GH_Integer> { }
    public class Param_Boolean : GH_Param<GH_Boolean> { }
    public class Param_String : GH_Param<GH_String> { }
    public class Param_Colour : GH_Param<GH_Colour> { }
    public class Param_Time : GH_Param<GH_Time> { }
    public class Param_Interval : GH_Param<GH_Interval> { }
    public class Param_Transform : GH_Param<GH_Transform> { }
    public class Param_Point : GH_Param<GH_Point> { }
    public class Param_Vector : GH_Param<GH_Vector> { }
    public class Param_Plane : GH_Param<GH_Plane> { }
    public class Param_Line : GH_Param<GH_Line> { }
    public class Param_Circle : GH_Param<GH_Circle> { }
    public class Param_Box : GH_Param<GH_Box> { }
    public class Param_Rectangle : GH_Param<GH_Rectangle> { }
    public class Param_Curve : GH_Param<GH_Curve> { }
    public class Param_Mesh : GH_Param<GH_Mesh> { }
    public class Param_Surface : GH_Param<GH_Surface> { }
    public class Param_Brep : GH_Param<GH_Brep> { }
    public class Param_Geometry : GH_Param<IGH_GeometricGoo> { }
    public class Param_GenericObject : GH_Param<IGH_Goo> { }
    public class Param_Field : GH_Param<GH_Field> { }
}
