/*
 * Grasshopper component that clusters a mesh from seed points and returns both the cluster meshes
 * and the raw index array. It calls ELDEREX.MeshTools.GetPuzzleClustersIndexes with the seed,
 * limit, iteration cap, row count and border flag. It then wraps the mesh and indices in a
 * MeshMultiMaterial with fixed borders and separates it into meshes without subdivision. A
 * colorMeshes flag, saved with the document and toggled from the context menu, decides whether
 * those meshes are coloured randomly.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Grasshopper.Kernel;
using ELDEREX;

namespace Nautilus
{
    public class MeshClusterExtComponent : GH_Component
    {
        /// <summary>
        /// Saved under "Color Meshes"; it affects only the mesh output, never the index list.
        /// </summary>
        private bool colorMeshes = true;
        public MeshClusterExtComponent()
          : base("Cluster Mesh Extended", "ClusterMeshExt",
              "Split a mesh into clusters",
              "Nautilus", "Mesh")
        { }
        public override GH_Exposure Exposure => GH_Exposure.senary;
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddMeshParameter("Mesh", "M", "Mesh", GH_ParamAccess.item);
            pManager.AddPointParameter("Seeds", "P", "Points as seed for the clusters, if in list all points are seed if in tree, list is for a face", GH_ParamAccess.tree);
            pManager.AddIntegerParameter("RowsNumber", "R", "Number of rows", GH_ParamAccess.item, 10);
            pManager.AddIntegerParameter("Limit", "L", "Limit", GH_ParamAccess.item, 10);
            pManager.AddIntegerParameter("Max", "M", "Maximum number of iterations", GH_ParamAccess.item, 30);
            pManager.AddBooleanParameter("Border", "Ab", "Accept the border for clustering", GH_ParamAccess.item, false);
            pManager.AddIntegerParameter("Seed", "Rs", "Seed used for the randomness", GH_ParamAccess.item, 0);
        }
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddMeshParameter("Clusters", "C", "Clusters as mesh", GH_ParamAccess.list);
            pManager.AddIntegerParameter("Materials", "IF", "Material index per face", GH_ParamAccess.list);
        }
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            Rhino.Geometry.Mesh mesh = null; if (!DA.GetData(0, ref mesh)) { return; }
            Grasshopper.Kernel.Data.GH_Structure<Grasshopper.Kernel.Types.GH_Point> points; if (!DA.GetDataTree(1, out points)) { return; }
            int rowsNumber = 10; DA.GetData(2, ref rowsNumber);
            // These zeros apply only if GetData fails; the registered defaults are 10 and 30.
            int bMinNumber = 0; DA.GetData(3, ref bMinNumber);
            int maxNumberIt = 0; DA.GetData(4, ref maxNumberIt);
            bool AcceptBorders = false; DA.GetData(5, ref AcceptBorders);
            int seed = 0; DA.GetData(6, ref seed);

            // The same array feeds MeshMultiMaterial and is also sent out unchanged on output 1.
            int[] intIndexes = ELDEREX.MeshTools.GetPuzzleClustersIndexes(mesh, points, seed, bMinNumber, maxNumberIt, rowsNumber, AcceptBorders);

            // The border argument is fixed to true here, while the smoothing variant takes it from
            // an input. The values 0.01 and 5 are passed as constants.
            ELDEREX.MeshMultiMaterial meshMultiMaterial = new ELDEREX.MeshMultiMaterial(mesh, intIndexes.ToList(), true, 0.01, 5);
            // Both branches call GetSeparateMeshes straight on the wrapper, with no subdivision
            // step; colouring reuses the clustering seed.
            if (colorMeshes)
            {
                DA.SetDataList(0, ELDEREX.MeshTools.ColorMeshesRandomlySystemColor(meshMultiMaterial.GetSeparateMeshes().ToList(), seed));
            }
            else
            {
                DA.SetDataList(0, meshMultiMaterial.GetSeparateMeshes().ToList());
            }
            // The index list is written whatever the colour flag.
            DA.SetDataList(1, intIndexes);
        }
        protected override System.Drawing.Bitmap Icon => Nautilus.Properties.Resources.ClusterMesExtendedComponent;
        public override Guid ComponentGuid => new Guid("2FA1D647-5167-47BD-A377-9F443327ABF7");
        public override bool Write(GH_IO.Serialization.GH_IWriter writer)
        {
            writer.SetBoolean("Color Meshes", colorMeshes);
            return base.Write(writer);
        }
        public override bool Read(GH_IO.Serialization.GH_IReader reader)
        {
            // Reset to true first, so files saved without the key load with colouring on.
            colorMeshes = true;
            reader.TryGetBoolean("Color Meshes", ref colorMeshes);
            return base.Read(reader);
        }
        protected override void AppendAdditionalComponentMenuItems(ToolStripDropDown menu)
        {
            base.AppendAdditionalComponentMenuItems(menu);
            // Adds a checked item bound to colorMeshes; clicking it runs FooHandler.
            Menu_AppendItem(menu, "Color Meshes", new EventHandler(this.FooHandler), true, this.colorMeshes).ToolTipText = "Color Meshes";
        }
        /// <summary>
        /// Inverts the flag and triggers a recompute.
        /// </summary>
        protected void FooHandler(object sender, EventArgs e)
        {
            this.colorMeshes = !this.colorMeshes;
            this.ExpireSolution(true);
        }
    }
}
