using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GH_IO.Serialization;
using Grasshopper.Kernel;
using ELDEREX;
using Nautilus.Properties;
using Rhino.Geometry;

namespace Nautilus
{
    /// <summary>
    /// Grasshopper component that subdivides a mesh while keeping a per-face material index, then
    /// outputs one mesh per material plus the whole subdivided mesh.
    /// </summary>
    public class MeshSubdivideWithMaterialsComponent : GH_Component
    {
        /// <summary>
        /// Saved as "Color Meshes" by Write and Read, and flipped from the context menu; when true,
        /// each per-material part gets a random color.
        /// </summary>
        private bool colorMeshes = true;
        private GH_Document GrasshopperDocument;
        private IGH_Component Component;

        /// <summary>
        ///     Initializes a new instance of the MeshSubdivideWithMaterialsComponent class.
        /// </summary>
        public MeshSubdivideWithMaterialsComponent()
            : base("Subdivide With Materials", "SubdivideMeshMat",
                "Subdivide a mesh using Catmull & Clark, each face can have an index in order to group parts of mesh",
                "Nautilus", "Mesh")
        {
        }
        public override GH_Exposure Exposure => GH_Exposure.senary;
        /// <summary>
        ///     Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddMeshParameter("Mesh", "M", "Mesh", GH_ParamAccess.item);
            pManager.AddIntegerParameter("Materials", "Mf", "Index of metrials per face, by default a single material",
                GH_ParamAccess.list);
            pManager.AddIntegerParameter("Level", "Ls", "The number of subdividing iterations [0, 1, 2, 4]",
                GH_ParamAccess.item, 0);
            pManager.AddNumberParameter("Factor", "F", "Factor of smoothness [0,1]", GH_ParamAccess.item, 1);
            pManager.AddBooleanParameter("FixedBorder", "Fb", "If fixed not smoothed", GH_ParamAccess.item, true);
        }

        /// <summary>
        ///     Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddMeshParameter("Meshes", "Mm", "Mesh Part foreach Material", GH_ParamAccess.list);
            pManager.AddMeshParameter("Mesh", "M", "Mesh (hidden)", GH_ParamAccess.item);
            pManager.HideParameter(1);
        }

        /// <summary>
        ///     This is the method that actually does the work.
        /// </summary>
        /// <param name="DA">
        ///     The DA object can be used to retrieve data from input parameters and
        ///     to store data in output parameters.
        /// </param>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // A licence below 1 only warns here; solving goes on, and the licence calls below
            // decide how much reaches the outputs.
            if (SingletonLicence.Instance.GetLicenceLevel() < 1)
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning,
                    "Licence < 1 => Component will output partial results");
            // Refreshed on every solve so InputTools can attach default sliders or toggles to this
            // component in its current document.
            Component = this;
            GrasshopperDocument = OnPingDocument();

            // inputs

            Mesh mesh = null;
            if (!DA.GetData(0, ref mesh)) return;
           

            var faceMat = new List<int>();
            DA.GetDataList(1, faceMat);
            // Every face needs an index, so a shorter list, including an empty one, is extended to
            // mesh.Faces.Count entries. A longer list is passed on unchanged.
            if(faceMat.Count < mesh.Faces.Count) faceMat = faceMat.FillListRepeatLast(mesh.Faces.Count, 0);

            var iter = 0;
            // A slider is created only when nothing is wired to Level; the value read next comes
            // from that slider, or is the default 0.
            if (Params.Input[2].SourceCount == 0) InputTools.Slider(ref Component, ref GrasshopperDocument, 2, 11, 0, 2, 0, iter);
            DA.GetData(2, ref iter);

            double factor = 1;
            if (Params.Input[3].SourceCount == 0) InputTools.Slider(ref Component, ref GrasshopperDocument, 3, 11, 0, 1, 2, factor);
            DA.GetData(3, ref factor);

            var fix = true;
            if (Params.Input[4].SourceCount == 0) InputTools.ToggleButton(ref Component, ref GrasshopperDocument, 4, 11, fix);
            DA.GetData(4, ref fix);


            var mmesh = new MeshMultiMaterial(mesh, faceMat, fix, 0.01, 5);
            var mMesh = mmesh.GetSubdividedMesh(iter, factor);
            // The same value 1 is given to both licence calls and to the coloring below.
            var limLic = 1;
            var meshes = SingletonLicence.Instance.ApplyLicenceToListOfMeshes(mMesh.GetSeparateMeshes().ToList(), limLic);
           

            if (colorMeshes)
                DA.SetDataList(0, MeshTools.ColorMeshesRandomlySystemColor(meshes, limLic));
            else
                DA.SetDataList(0, meshes);

            // The whole mesh goes to the hidden output, so by default only the per-material parts
            // are previewed.
            DA.SetData(1, SingletonLicence.Instance.ApplyLicenceToMesh(mMesh.GetMesh(), limLic));
           
        }

        /// <summary>
        ///     Provides an Icon for every component that will be visible in the User Interface.
        ///     Icons need to be 24x24 pixels.
        /// </summary>
        protected override Bitmap Icon => Resources.SubdivideMultimaterialMeshComponent;

        /// <summary>
        ///     Each component must have a unique Guid to identify it.
        ///     It is vital this Guid doesn't change otherwise old ghx files
        ///     that use the old ID will partially fail during loading.
        /// </summary>
        public override Guid ComponentGuid => new Guid("4D4D7BFC-C2C2-4BE9-B20A-8FEF65F71049");

        #region Options

        /// <summary>
        ///     Write additional component data.
        /// </summary>
        public override bool Write(GH_IWriter writer)
        {
            writer.SetBoolean("Color Meshes", colorMeshes);
            return base.Write(writer);
        }

        /// <summary>
        ///     Read additional component data.
        /// </summary>
        public override bool Read(GH_IReader reader)
        {
            // First I'll set to default value. If the value was stored in the file, it will be overwritten
            // if not it will stay at the default value
            colorMeshes = true;
            reader.TryGetBoolean("Color Meshes", ref colorMeshes);
            return base.Read(reader);
        }

        /// <summary>
        ///     Add a new entry to the components contextual menu.
        /// </summary>
        protected override void AppendAdditionalComponentMenuItems(ToolStripDropDown menu)
        {
            base.AppendAdditionalComponentMenuItems(menu);
            Menu_AppendItem(menu, "Color Meshes", FooHandler, true, colorMeshes).ToolTipText = "Color Meshes";
        }

        /// <summary>
        /// Flips coloring and expires the solution so the outputs are recomputed at once; Write
        /// then saves the new state.
        /// </summary>
        protected void FooHandler(object sender, EventArgs e)
        {
            colorMeshes = !colorMeshes;
            ExpireSolution(true);
        }

        #endregion
    }
}
