/*
 * Splits one welded mesh into several meshes along iso values of a scalar given per vertex, and
 * returns them as a list. SolveInstance reads the mesh, weights, iso values, tolerance, parallel
 * flag and seed, checks that there is exactly one weight per mesh vertex, then hands everything to
 * MeshTools.MeshIsoSplitting. The colorMeshes field decides whether the resulting list is also
 * passed with the seed to ColorMeshesRandomlySystemColor; it is toggled from the context menu and
 * written to and read from the saved document.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Grasshopper.Kernel;
using Rhino.Geometry;
using System.Drawing;
using Grasshopper.Kernel.Types;
using ELDEREX;
using GH_IO.Serialization;
using Grasshopper.Kernel.Parameters;
using System.Windows.Forms;
using Grasshopper.Kernel.Attributes;

namespace Nautilus
{
    public class MeshIsoSplittingComponent : GH_Component
    {
        /// <summary>
        /// Shared by SolveInstance, the menu handler and Write/Read; it starts as true, so a new
        /// component takes the coloring branch.
        /// </summary>
        private bool colorMeshes = true;

        /// <summary>
        /// Initializes a new instance of the MeshIsoSplittingComponent class.
        /// </summary>
        public MeshIsoSplittingComponent()
          : base("Mesh Iso Splitting to Meshes", "MeshIsoSplit",
              "Split a mesh in multiples parts",
              "Nautilus", "Mesh")
        { }

        public override GH_Exposure Exposure => GH_Exposure.septenary;

        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddMeshParameter("Mesh", "M", "Mesh than is welded, there is the same amount of vertex ad topology vertex", GH_ParamAccess.item);
            // The weights input is required; when it gives no data SolveInstance returns without
            // setting any output.
            pManager.AddNumberParameter("Weigts Vertices", "Wv", "Weigts on Vertices, a double for each vertex of the mesh", GH_ParamAccess.list);
            pManager[1].Optional = false;
            // Optional iso list; when it yields no data, SolveInstance supplies a single value
            // itself.
            var listIso = pManager.AddNumberParameter("Iso Values", "I", "Iso values, if not value, median value is choosen", GH_ParamAccess.list);
            pManager[listIso].Optional = true;
            pManager.AddNumberParameter("Tolerance", "T", "Tolerance", GH_ParamAccess.item, 0.000001);
            pManager.AddBooleanParameter("Parallel", "P", "If true parallel calculation", GH_ParamAccess.item, true);
            pManager.AddIntegerParameter("Seed", "S", "Seed for the random colors", GH_ParamAccess.item, 555);
        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddMeshParameter("Meshes", "M", "Iso Split Meshes", GH_ParamAccess.list);
        }

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        /// <param name="DA">The DA object is used to retrieve from inputs and store in outputs.</param>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            //Get all the input data
            Mesh mesh = null;
            if (!DA.GetData(0, ref mesh)) { return; }
            List<double> weightsVertices = new List<double>();
            if (!DA.GetDataList(1, weightsVertices)) { return; }
            // Weights are matched to mesh vertices by index, so the counts must be equal; 99
            // weights on a 100-vertex mesh stops here with an error and no output.
            if (weightsVertices.Count != mesh.Vertices.Count)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "The number of weights is not the same as the number of vertice of the mesh !!");
                return;
            }

            List<double> listIsoValues = new List<double>();
            // The fallback iso value is the midpoint of the weight range, not a statistical
            // median: weights spanning 2 to 10 give a single iso value of 6.
            if (!DA.GetDataList(2, listIsoValues)) { listIsoValues.Add((weightsVertices.Min() + weightsVertices.Max()) / 2); }

            double tolerance = 0.000001;
            DA.GetData(3, ref tolerance);

            bool parallel = true;
            DA.GetData(4, ref parallel);

            int seed = 555;
            DA.GetData(5, ref seed);

            // Both branches compute the same split; they differ only in whether the list of meshes
            // is passed on with the seed for coloring.
            if (colorMeshes)
            {
                var listMeshes = MeshTools.ColorMeshesRandomlySystemColor(MeshTools.MeshIsoSplitting(mesh, weightsVertices, listIsoValues, tolerance, parallel).ToList(), seed);
                DA.SetDataList("Meshes", listMeshes);
            }
            else
            {
                var listMeshes = MeshTools.MeshIsoSplitting(mesh, weightsVertices, listIsoValues, tolerance, parallel).ToList();
                DA.SetDataList("Meshes", listMeshes);
            }

            return;

        }

        /// <summary>
        /// Provides an Icon for the component.
        /// </summary>
        protected override System.Drawing.Bitmap Icon => Properties.Resources.MeshIsoSplittingComponent;

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("D14BC3B0-206A-4F01-BFC2-1192E224835C"); }
        }

        /// <summary>
        /// Stores the menu toggle under the key that Read looks for, so the two key strings must
        /// stay identical.
        /// </summary>
        public override bool Write(GH_IWriter writer)
        {
            writer.SetBoolean("Color Meshes", colorMeshes);
            return base.Write(writer);
        }

        public override bool Read(GH_IReader reader)
        {
            // Reset before reading, so a document saved without the key loads with coloring on
            // instead of keeping the current value.
            colorMeshes = true;
            reader.TryGetBoolean("Color Meshes", ref colorMeshes);
            return base.Read(reader);
        }
        protected override void AppendAdditionalComponentMenuItems(ToolStripDropDown menu)
        {
            base.AppendAdditionalComponentMenuItems(menu);
            // The check mark mirrors colorMeshes, and clicking the item calls FooHandler.
            ToolStripMenuItem item = Menu_AppendItem(menu,"Color Meshes", FooHandler, true, colorMeshes);
            item.ToolTipText = "Color Meshes";
        }
        protected void FooHandler(Object sender, EventArgs e)
        {
            // Flipping the flag alone changes nothing on the canvas; ExpireSolution(true) makes
            // SolveInstance run again with the new setting.
            colorMeshes = !colorMeshes;
            ExpireSolution(true);
        }
    }
}
