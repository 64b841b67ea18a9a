/*
 * Grasshopper component that grows mesh clusters from a tree of seed points through
 * ELDEREX.MeshTools.GrowMeshFromDataTreeOfPoints. That call returns the cluster meshes and fills a
 * line tree passed by ref. Lines go to output 0. Meshes go to output 1, coloured randomly with the
 * seed input when the colorMeshes flag is on. The flag is saved with the document and toggled from
 * the context menu.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;

namespace Nautilus
{
    public class MeshClusterComponent : GH_Component
    {
        /// <summary>
        /// Saved under "Color Meshes"; it affects only output 1, never the lines.
        /// </summary>
        private bool colorMeshes = true;
        public MeshClusterComponent()
          : base("Cluster Mesh", "ClusterMesh",
              "Cluster a mesh in differents meshes",
              "Nautilus", "Mesh")
        { }
        public override GH_Exposure Exposure => GH_Exposure.senary;
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddMeshParameter("Mesh", "M", "Mesh", GH_ParamAccess.item);
            pManager.AddPointParameter("Seeds", "P", "Points as seed for the clusters, if in list all points are seed if in tree, list is for a face", GH_ParamAccess.tree);
            pManager.AddIntegerParameter("RowsNumber", "R", "Number of rows", GH_ParamAccess.item, 10);
            pManager.AddIntegerParameter("Seed", "S", "Seed for the coloring", GH_ParamAccess.item, 111);
        }
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddLineParameter("Lines", "L", "Lines linking the faces", GH_ParamAccess.tree);
            pManager.AddMeshParameter("Meshes Clusters", "M", "Mesh clusters", GH_ParamAccess.list);
        }
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // rowsNumber starts at 1 here, not at the registered default of 10; the input normally
            // overwrites it.
            Rhino.Geometry.Mesh mesh = null; int rowsNumber = 1; int seed = 111;
            if (!DA.GetData(0, ref mesh)) { return; }
            Grasshopper.Kernel.Data.GH_Structure<Grasshopper.Kernel.Types.GH_Point> points; if (!DA.GetDataTree(1, out points)) { return; }
            DA.GetData(2, ref rowsNumber);
            // The seed is used only for colouring; it is not passed to the growth call.
            DA.GetData(3, ref seed);

            // Created empty and passed by ref, so the growth call can fill it with the linking
            // lines.
            Grasshopper.DataTree<Rhino.Geometry.Line> lines = new Grasshopper.DataTree<Rhino.Geometry.Line>();
            System.Collections.Generic.List<Rhino.Geometry.Mesh> meshes = ELDEREX.MeshTools.GrowMeshFromDataTreeOfPoints(mesh, points, rowsNumber, ref lines);

            DA.SetDataTree(0, lines);

            if (colorMeshes)
            {
                DA.SetDataList(1, ELDEREX.MeshTools.ColorMeshesRandomlySystemColor(meshes, seed));
            }
            else
            {
                DA.SetDataList(1, meshes);
            }
        }
        protected override System.Drawing.Bitmap Icon => Nautilus.Properties.Resources.ClusterMeshComponent;
        public override Guid ComponentGuid => new Guid("E9EC11E8-B649-4099-AD48-0524B61E25F5");
        public override bool Write(GH_IO.Serialization.GH_IWriter writer)
        {
            writer.SetBoolean("Color Meshes", colorMeshes);
            return base.Write(writer);
        }
        public override bool Read(GH_IO.Serialization.GH_IReader reader)
        {
            // Defaulting to true before reading keeps colouring on for files saved without the
            // key.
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
        /// Inverts the flag and triggers a recompute, so output 1 switches between coloured and
        /// plain meshes.
        /// </summary>
        protected void FooHandler(object sender, EventArgs e)
        {
            this.colorMeshes = !this.colorMeshes;
            this.ExpireSolution(true);
        }
    }
}
