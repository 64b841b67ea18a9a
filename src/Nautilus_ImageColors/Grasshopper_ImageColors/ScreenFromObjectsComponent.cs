/*
 * Builds front and back screen meshes sized around a set of objects for a given view direction,
 * for use as film by the X-ray components. Every input that converts to a mesh is merged into one
 * mesh so the screens enclose all of them together. Unconnected width, height and "all" inputs get
 * a slider or toggle created and wired in on the fly before their values are read.
 * MeshAnalysis.MakeScreenAround then builds both screens from the merged mesh.
 */
using System;
using System.Collections.Generic;

using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;

using ELDEREX;

namespace Nautilus
{
    public class ScreenFromObjectsComponent : GH_Component
    {

        /// <summary>
        /// Set at the start of each pass through the input-widget code and passed by reference to
        /// InputTools so it can add widgets to this document and wire them to this component.
        /// </summary>
        GH_Document GrasshopperDocument;
        IGH_Component Component;

        #region Constructor
        public ScreenFromObjectsComponent()
          : base("Screen from Objects", "Screen",
              "Make a screen from objects and view direction, to be used as Radiographic Film for X-Ray component",
              "Nautilus", "ImageColors")
        {
        }
        #endregion

        #region Inputs and Outputs
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddGeometryParameter("Objects", "Objects", "Objects that will be used to dimesion the screen", GH_ParamAccess.list);
            pManager.AddVectorParameter("View direction", "V", "Direction of the projection", GH_ParamAccess.item, Vector3d.XAxis);
            pManager.AddIntegerParameter("Pixels Width", "W", "Number of pixels for the width [2, 10000]", GH_ParamAccess.item, 100);
            pManager.AddIntegerParameter("Pixels Height", "H", "Number of pixels for the height [2, 10000]", GH_ParamAccess.item, 100);
            pManager.AddBooleanParameter("All", "All", "If true, screen include all object", GH_ParamAccess.item, true);
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddMeshParameter("Front Screen", "fScr", "Front Screen represented by a mesh", GH_ParamAccess.item);
            pManager.AddMeshParameter("Back Screen", "bScr", "Back Screen inrepresented by a mesh", GH_ParamAccess.item);
        }
        #endregion


        #region Methods To Solve
        protected override void SolveInstance(Grasshopper.Kernel.IGH_DataAccess DA)
        {
            List<IGH_GeometricGoo> ggoos = new List<IGH_GeometricGoo>();
            List<Mesh> meshes = new List<Mesh>();

            if (!DA.GetDataList(0, ggoos))
                return;

            // count maps each input index to its position in meshes, with -1 for items that do not
            // convert. For example, if the first of three inputs fails, count becomes [-1, 0, 1]
            // and indices [1, 2].
            int[] count = new int[ggoos.Count];
            List<int> indices = new List<int>();
            int n = 0;
            for (int i = 0; i < ggoos.Count; i++)
            {
                count[i] = -1;
                Mesh mesh_i = null;
                if (GH_Convert.ToMesh(ggoos[i], ref mesh_i, GH_Conversion.Both))
                {
                    count[i] = n;
                    indices.Add(i);
                    meshes.Add(mesh_i);
                    n++;
                }
            }

            // If no input converts to a mesh, no screens are produced.
            if (meshes == null || meshes.Count == 0)
                return;

            Mesh meshInput = new Mesh();
            // Merging lets the screen be sized around every object at once instead of around each
            // one separately.
            meshInput.Append(meshes);

            Vector3d direction = Vector3d.XAxis;
            DA.GetData(1, ref direction);

            // A zero-length direction cannot define a view, so it falls back to the X axis, the
            // same as the input default.
            if (direction.Length < double.Epsilon)
                direction = Vector3d.XAxis;

            Component = this;
            GrasshopperDocument = OnPingDocument();

            int w = 100;
            int inputW = 2;
            // A slider is created only while the width input has no source. After that it is
            // connected, so later solves skip this step and read the slider's value.
            if (Component.Params.Input[inputW].SourceCount == 0)
                InputTools.Slider(ref Component, ref GrasshopperDocument, inputW, 11f, 2, 2000, 0, 100);
            // Read after any slider is attached. If reading fails, the width stays at 100.
            DA.GetData(inputW, ref w);

            int h = 100;
            int inputH = 3;
            if (Component.Params.Input[inputH].SourceCount == 0)
                InputTools.Slider(ref Component, ref GrasshopperDocument, inputH, 11f, 2, 2000, 0, 100);
            DA.GetData(inputH, ref h);


            bool all = true;
            int inputall = 4;
            if (Component.Params.Input[inputall].SourceCount == 0)
                InputTools.ToggleButton(ref Component, ref GrasshopperDocument, inputall, 11f, all);
            DA.GetData(inputall, ref all);

            // The helper returns the back screen before the front one. The outputs below put the
            // front screen first to match the registered order.
            MeshAnalysis.MakeScreenAround(meshInput, direction, w, h, all, out Mesh backScreen, out Mesh frontScreen);

            DA.SetData(0, frontScreen);
            DA.SetData(1, backScreen);
        }
        #endregion

        #region (Nautilus Icon & Guid)
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Nautilus.Properties.Resources.ObjectToScreenComponent;
            }
        }

        public override Guid ComponentGuid
        {
            get { return new Guid("BB251367-5EC6-4E10-8D84-493F1252741C"); }
        }
        #endregion
    }
}
