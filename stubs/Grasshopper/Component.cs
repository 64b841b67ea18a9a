// Stand-in for Grasshopper's SDK (components): registration, solving by longest list, outputs collected as trees.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;

namespace Grasshopper.Kernel
{
    public interface IGH_Component : IGH_ActiveObject
    {
        GH_ComponentParamServer Params { get; }
    }

    // Viewport drawing is not done here: a preview only names the display it would draw on.
    public interface IGH_PreviewArgs
    {
        Rhino.Display.DisplayPipeline Display { get; }
    }

    public interface IGH_DataAccess
    {
        bool GetData<T>(int index, ref T destination);

        bool GetData<T>(string name, ref T destination);

        bool GetDataList<T>(int index, List<T> list);

        bool GetDataList<T>(string name, List<T> list);

        bool GetDataTree<T>(int index, out GH_Structure<T> tree) where T : IGH_Goo;

        bool GetDataTree<T>(string name, out GH_Structure<T> tree) where T : IGH_Goo;

        bool SetData(int paramIndex, object data);

        bool SetData(string paramName, object data);

        bool SetDataList(int paramIndex, IEnumerable data);

        bool SetDataList(string paramName, IEnumerable data);

        bool SetDataTree(int paramIndex, IGH_DataTree tree);

        bool SetDataTree(int paramIndex, IGH_Structure tree);

        bool SetDataTree(string paramName, IGH_DataTree tree);
    }

    public abstract class GH_Component : GH_ActiveObject, IGH_Component
    {
        protected GH_Component(string name, string nickname, string description, string category, string subCategory)
            : base(name, nickname, description, category, subCategory)
        {
            CreateAttributes();
            RegisterInputParams(new GH_InputParamManager(this));
            RegisterOutputParams(new GH_OutputParamManager(this));
        }

        public GH_ComponentParamServer Params { get; } = new GH_ComponentParamServer();

        public bool Hidden { get; set; }

        protected abstract void RegisterInputParams(GH_InputParamManager pManager);

        protected abstract void RegisterOutputParams(GH_OutputParamManager pManager);

        protected abstract void SolveInstance(IGH_DataAccess DA);

        protected virtual void AppendAdditionalComponentMenuItems(ToolStripDropDown menu)
        {
        }

        public virtual BoundingBox ClippingBox => BoundingBox.Empty;

        public virtual void DrawViewportMeshes(IGH_PreviewArgs args)
        {
        }

        public override void CollectData()
        {
            foreach (var input in Params.Input)
            {
                input.CollectData();
            }
        }

        public override void ComputeData()
        {
            ClearRuntimeMessages();
            foreach (var output in Params.Output)
            {
                output.ClearData();
            }
            var missing = Params.Input.Where(p => !p.Optional && p.VolatileData.IsEmpty).ToList();
            foreach (var input in missing)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Input parameter " + input.NickName + " failed to collect data");
            }
            if (missing.Count > 0)
            {
                return;
            }
            var matched = Params.Input.Where(p => p.Access != GH_ParamAccess.tree).ToList();
            var lead = matched.OrderByDescending(p => p.VolatileData.PathCount).FirstOrDefault();
            var branchCount = Math.Max(1, lead?.VolatileData.PathCount ?? 1);
            for (var b = 0; b < branchCount; b++)
            {
                var itemCount = Math.Max(1, Params.Input.Where(p => p.Access == GH_ParamAccess.item).Select(p => GH_DataAccess.BranchOf(p, b)?.Count ?? 0).DefaultIfEmpty(1).Max());
                var leadPath = lead == null || lead.VolatileData.PathCount == 0 ? new GH_Path(0) : lead.VolatileData.Paths[Math.Min(b, lead.VolatileData.PathCount - 1)];
                for (var i = 0; i < itemCount; i++)
                {
                    var access = new GH_DataAccess(this, b, i);
                    try
                    {
                        SolveInstance(access);
                    }
                    catch (Exception e) when (!(e is OutOfMemoryException))
                    {
                        // As Grasshopper does: the exception becomes an error message on the component.
                        AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Solution exception:" + e.Message);
                    }
                    access.Flush(leadPath, itemCount > 1 ? i : -1);
                }
            }
        }

        /// <summary>
        /// With false nothing happens in this stub, and with true only this component is collected
        /// and solved at once; Grasshopper's ExpireSolution also expires the components downstream
        /// and, with true, asks the document for a new solution.
        /// </summary>
        public override void ExpireSolution(bool recompute)
        {
            if (recompute)
            {
                CollectData();
                ComputeData();
            }
        }

        public class GH_ParamManager
        {
            internal GH_ParamManager(GH_Component owner, List<IGH_Param> list)
            {
                Owner = owner;
                List = list;
            }

            protected GH_Component Owner { get; }

            protected List<IGH_Param> List { get; }

            public IGH_Param this[int index] => List[index];

            public int ParamCount => List.Count;

            /// <summary>
            /// Does nothing in this stub; in Grasshopper it turns off the viewport preview of the
            /// parameter at that index.
            /// </summary>
            public void HideParameter(int index)
            {
            }

            protected int Add<P>(string name, string nickname, string description, GH_ParamAccess access, params object[] defaults) where P : IGH_Param, new()
            {
                var param = new P { Name = name, NickName = nickname, Description = description, Access = access };
                param.Attributes = new GH_Attributes(param, Owner.Attributes);
                if (defaults.Length > 0)
                {
                    param.SetPersistentData(defaults);
                }
                List.Add(param);
                return List.Count - 1;
            }
        }

        public class GH_InputParamManager : GH_ParamManager
        {
            internal GH_InputParamManager(GH_Component owner) : base(owner, owner.Params.Input)
            {
            }

            public int AddAngleParameter(string name, string nickname, string description, GH_ParamAccess access, double @default)
            {
                var index = Add<Param_Number>(name, nickname, description, access, @default);
                ((Param_Number)List[index]).AngleParameter = true;
                return index;
            }

            public int AddBooleanParameter(string name, string nickname, string description, GH_ParamAccess access) => Add<Param_Boolean>(name, nickname, description, access);
            public int AddBooleanParameter(string name, string nickname, string description, GH_ParamAccess access, bool @default) => Add<Param_Boolean>(name, nickname, description, access, @default);
            public int AddBoxParameter(string name, string nickname, string description, GH_ParamAccess access) => Add<Param_Box>(name, nickname, description, access);
            public int AddBrepParameter(string name, string nickname, string description, GH_ParamAccess access) => Add<Param_Brep>(name, nickname, description, access);
            public int AddCircleParameter(string name, string nickname, string description, GH_ParamAccess access) => Add<Param_Circle>(name, nickname, description, access);
            public int AddCircleParameter(string name, string nickname, string description, GH_ParamAccess access, Circle @default) => Add<Param_Circle>(name, nickname, description, access, @default);
            public int AddColourParameter(string name, string nickname, string description, GH_ParamAccess access) => Add<Param_Colour>(name, nickname, description, access);
            public int AddColourParameter(string name, string nickname, string description, GH_ParamAccess access, Color @default) => Add<Param_Colour>(name, nickname, description, access, @default);
            public int AddCurveParameter(string name, string nickname, string description, GH_ParamAccess access) => Add<Param_Curve>(name, nickname, description, access);
            public int AddGenericParameter(string name, string nickname, string description, GH_ParamAccess access) => Add<Param_GenericObject>(name, nickname, description, access);
            public int AddFieldParameter(string name, string nickname, string description, GH_ParamAccess access) => Add<Param_Field>(name, nickname, description, access);
            public int AddGeometryParameter(string name, string nickname, string description, GH_ParamAccess access) => Add<Param_Geometry>(name, nickname, description, access);
            public int AddIntegerParameter(string name, string nickname, string description, GH_ParamAccess access) => Add<Param_Integer>(name, nickname, description, access);
            public int AddIntegerParameter(string name, string nickname, string description, GH_ParamAccess access, int @default) => Add<Param_Integer>(name, nickname, description, access, @default);
            public int AddIntervalParameter(string name, string nickname, string description, GH_ParamAccess access) => Add<Param_Interval>(name, nickname, description, access);
            public int AddIntervalParameter(string name, string nickname, string description, GH_ParamAccess access, Interval @default) => Add<Param_Interval>(name, nickname, description, access, @default);
            public int AddLineParameter(string name, string nickname, string description, GH_ParamAccess access) => Add<Param_Line>(name, nickname, description, access);
            public int AddMeshParameter(string name, string nickname, string description, GH_ParamAccess access) => Add<Param_Mesh>(name, nickname, description, access);
            public int AddNumberParameter(string name, string nickname, string description, GH_ParamAccess access) => Add<Param_Number>(name, nickname, description, access);
            public int AddNumberParameter(string name, string nickname, string description, GH_ParamAccess access, double @default) => Add<Param_Number>(name, nickname, description, access, @default);
            public int AddNumberParameter(string name, string nickname, string description, GH_ParamAccess access, IEnumerable<double> @default) => Add<Param_Number>(name, nickname, description, access, @default.Cast<object>().ToArray());
            public int AddPlaneParameter(string name, string nickname, string description, GH_ParamAccess access) => Add<Param_Plane>(name, nickname, description, access);
            public int AddPlaneParameter(string name, string nickname, string description, GH_ParamAccess access, Plane @default) => Add<Param_Plane>(name, nickname, description, access, @default);
            public int AddPointParameter(string name, string nickname, string description, GH_ParamAccess access) => Add<Param_Point>(name, nickname, description, access);
            public int AddPointParameter(string name, string nickname, string description, GH_ParamAccess access, Point3d @default) => Add<Param_Point>(name, nickname, description, access, @default);
            public int AddSurfaceParameter(string name, string nickname, string description, GH_ParamAccess access) => Add<Param_Surface>(name, nickname, description, access);
            public int AddTextParameter(string name, string nickname, string description, GH_ParamAccess access) => Add<Param_String>(name, nickname, description, access);
            public int AddTextParameter(string name, string nickname, string description, GH_ParamAccess access, string @default) => Add<Param_String>(name, nickname, description, access, @default);
            public int AddTimeParameter(string name, string nickname, string description, GH_ParamAccess access) => Add<Param_Time>(name, nickname, description, access);
            public int AddTimeParameter(string name, string nickname, string description, GH_ParamAccess access, DateTime @default) => Add<Param_Time>(name, nickname, description, access, @default);
            public int AddTransformParameter(string name, string nickname, string description, GH_ParamAccess access) => Add<Param_Transform>(name, nickname, description, access);
            public int AddVectorParameter(string name, string nickname, string description, GH_ParamAccess access) => Add<Param_Vector>(name, nickname, description, access);
            public int AddVectorParameter(string name, string nickname, string description, GH_ParamAccess access, Vector3d @default) => Add<Param_Vector>(name, nickname, description, access, @default);
        }

        public class GH_OutputParamManager : GH_ParamManager
        {
            internal GH_OutputParamManager(GH_Component owner) : base(owner, owner.Params.Output)
            {
            }

            public int AddBooleanParameter(string name, string nickname, string description, GH_ParamAccess access) => Add<Param_Boolean>(name, nickname, description, access);
            public int AddBoxParameter(string name, string nickname, string description, GH_ParamAccess access) => Add<Param_Box>(name, nickname, description, access);
            public int AddBrepParameter(string name, string nickname, string description, GH_ParamAccess access) => Add<Param_Brep>(name, nickname, description, access);
            public int AddCircleParameter(string name, string nickname, string description, GH_ParamAccess access) => Add<Param_Circle>(name, nickname, description, access);
            public int AddColourParameter(string name, string nickname, string description, GH_ParamAccess access) => Add<Param_Colour>(name, nickname, description, access);
            public int AddCurveParameter(string name, string nickname, string description, GH_ParamAccess access) => Add<Param_Curve>(name, nickname, description, access);
            public int AddGenericParameter(string name, string nickname, string description, GH_ParamAccess access) => Add<Param_GenericObject>(name, nickname, description, access);
            public int AddFieldParameter(string name, string nickname, string description, GH_ParamAccess access) => Add<Param_Field>(name, nickname, description, access);
            public int AddGeometryParameter(string name, string nickname, string description, GH_ParamAccess access) => Add<Param_Geometry>(name, nickname, description, access);
            public int AddIntegerParameter(string name, string nickname, string description, GH_ParamAccess access) => Add<Param_Integer>(name, nickname, description, access);
            public int AddLineParameter(string name, string nickname, string description, GH_ParamAccess access) => Add<Param_Line>(name, nickname, description, access);
            public int AddMeshParameter(string name, string nickname, string description, GH_ParamAccess access) => Add<Param_Mesh>(name, nickname, description, access);
            public int AddNumberParameter(string name, string nickname, string description, GH_ParamAccess access) => Add<Param_Number>(name, nickname, description, access);
            public int AddPlaneParameter(string name, string nickname, string description, GH_ParamAccess access) => Add<Param_Plane>(name, nickname, description, access);
            public int AddPointParameter(string name, string nickname, string description, GH_ParamAccess access) => Add<Param_Point>(name, nickname, description, access);
            public int AddRectangleParameter(string name, string nickname, string description, GH_ParamAccess access) => Add<Param_Rectangle>(name, nickname, description, access);
            public int AddSurfaceParameter(string name, string nickname, string description, GH_ParamAccess access) => Add<Param_Surface>(name, nickname, description, access);
            public int AddTextParameter(string name, string nickname, string description, GH_ParamAccess access) => Add<Param_String>(name, nickname, description, access);
            public int AddTransformParameter(string name, string nickname, string description, GH_ParamAccess access) => Add<Param_Transform>(name, nickname, description, access);
            public int AddVectorParameter(string name, string nickname, string description, GH_ParamAccess access) => Add<Param_Vector>(name, nickname, description, access);
        }
    }

    internal class GH_DataAccess : IGH_DataAccess
    {
        private readonly GH_Component component;
        private readonly int branch;
        private readonly int item;
        private readonly Dictionary<int, List<(GH_Path Path, object Data)>> written = new Dictionary<int, List<(GH_Path, object)>>();
        private readonly HashSet<int> asList = new HashSet<int>();

        internal GH_DataAccess(GH_Component component, int branch, int item)
        {
            this.component = component;
            this.branch = branch;
            this.item = item;
        }

        internal static List<IGH_Goo> BranchOf(IGH_Param param, int branch)
        {
            var data = param.VolatileData;
            return data.PathCount == 0 ? null : data[data.Paths[Math.Min(branch, data.PathCount - 1)]];
        }

        private int InputIndex(string name) => component.Params.Input.FindIndex(p => p.Name == name || p.NickName == name);

        private int OutputIndex(string name) => component.Params.Output.FindIndex(p => p.Name == name || p.NickName == name);

        private bool Convert<T>(IGH_Goo goo, out T value)
        {
            if (goo != null && GH_Convert.TryCast(goo, out value))
            {
                return true;
            }
            value = default;
            if (goo != null)
            {
                component.AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Data conversion failed from " + goo.TypeName + " to " + typeof(T).Name);
            }
            return false;
        }

        public bool GetData<T>(int index, ref T destination)
        {
            var list = BranchOf(component.Params.Input[index], branch);
            if (list == null || list.Count == 0)
            {
                return false;
            }
            var goo = component.Params.Input[index].Access == GH_ParamAccess.item ? list[Math.Min(item, list.Count - 1)] : list[0];
            if (!Convert(goo, out T value))
            {
                return false;
            }
            destination = value;
            return true;
        }

        public bool GetData<T>(string name, ref T destination) => GetData(InputIndex(name), ref destination);

        public bool GetDataList<T>(int index, List<T> list)
        {
            var data = BranchOf(component.Params.Input[index], branch);
            if (data == null || data.Count == 0)
            {
                return false;
            }
            list.Clear(); // as Grasshopper: what the list held (a caller's default) gives way to the data
            foreach (var goo in data)
            {
                if (Convert(goo, out T value))
                {
                    list.Add(value);
                }
            }
            return true;
        }

        public bool GetDataList<T>(string name, List<T> list) => GetDataList(InputIndex(name), list);

        public bool GetDataTree<T>(int index, out GH_Structure<T> tree) where T : IGH_Goo
        {
            tree = new GH_Structure<T>();
            var data = component.Params.Input[index].VolatileData;
            foreach (var path in data.Paths)
            {
                var branchList = tree.EnsurePath(path);
                foreach (var goo in data[path])
                {
                    if (Convert(goo, out T value))
                    {
                        branchList.Add(value);
                    }
                }
            }
            return !data.IsEmpty;
        }

        public bool GetDataTree<T>(string name, out GH_Structure<T> tree) where T : IGH_Goo => GetDataTree(InputIndex(name), out tree);

        private bool Write(int index, IEnumerable<(GH_Path, object)> data, bool list)
        {
            if (index < 0 || index >= component.Params.Output.Count)
            {
                return false;
            }
            written[index] = data.ToList();
            if (list)
            {
                asList.Add(index);
            }
            return true;
        }

        public bool SetData(int paramIndex, object data) => Write(paramIndex, new[] { ((GH_Path)null, data) }, false);

        public bool SetData(string paramName, object data) => SetData(OutputIndex(paramName), data);

        public bool SetDataList(int paramIndex, IEnumerable data) => data != null && Write(paramIndex, data.Cast<object>().Select(d => ((GH_Path)null, d)), true);

        public bool SetDataList(string paramName, IEnumerable data) => SetDataList(OutputIndex(paramName), data);

        public bool SetDataTree(int paramIndex, IGH_DataTree tree) => tree != null && Write(paramIndex, tree.Paths.SelectMany(p => tree.BranchObjects(p).Select(d => (p, d))), false);

        public bool SetDataTree(string paramName, IGH_DataTree tree) => SetDataTree(OutputIndex(paramName), tree);

        public bool SetDataTree(int paramIndex, IGH_Structure tree) => tree != null && Write(paramIndex, tree.Paths.SelectMany(p => tree.BranchObjects(p).Select(d => (p, d))), false);

        internal void Flush(GH_Path leadPath, int iteration)
        {
            foreach (var pair in written)
            {
                var output = component.Params.Output[pair.Key];
                var listPath = iteration >= 0 && asList.Contains(pair.Key) ? leadPath.AppendElement(iteration) : leadPath;
                foreach (var (path, data) in pair.Value)
                {
                    output.AddVolatileData(path ?? listPath, data);
                }
            }
        }
    }
}
