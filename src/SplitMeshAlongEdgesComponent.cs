/*
 * Grasshopper component that splits a mesh into sub-meshes using a set of edge indexes as cuts. It
 * reports which input faces went into each sub-mesh and a group number per face.
 * MeshTools.SplitMeshWithEdgesIndexes returns the meshes and a tree of face indexes, and
 * SolveInstance inverts that tree into a flat per-face array. The colorMeshes flag is shared by
 * the context menu, the Write/Read pair and SolveInstance.
 */
using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using Rhino.Geometry;
using ELDEREX;
using GH_IO.Serialization;
using System.Windows.Forms;
using System.Drawing;

namespace Nautilus
{
    public class SplitMeshAlongEdgesComponent : GH_Component
    {
        /// <summary>
        /// When true, the sub-meshes are sent through random coloring driven by the seed input.
        /// </summary>
        private bool colorMeshes = true;
        public SplitMeshAlongEdgesComponent() :
            base("Split Mesh Along Edges ID", "SplitMeshAlongEdges", "Split a mesh in sub meshes using edges ID",
                "Nautilus", "Mesh")
        { }
        public override GH_Exposure Exposure => GH_Exposure.septenary;

        protected override void RegisterInputParams(GH_InputParamManager pManager) //geometry to manipulate and params
        {
            pManager.AddMeshParameter("Mesh", "M", "Mesh", GH_ParamAccess.item);
            pManager.AddIntegerParameter("EdgesIndex", "Ie", "Index of all edges that are used as separation", GH_ParamAccess.list);
            pManager.AddIntegerParameter("Seed", "S", "Seed for the random colors", GH_ParamAccess.item,222);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager) //what to output
        {
            pManager.AddMeshParameter("Meshes", "Mm", "Meshes", GH_ParamAccess.list);
            pManager.AddIntegerParameter("Faces Index", "If", "Index of faces in the inital mesh used for each mesh", GH_ParamAccess.tree);
            pManager.AddIntegerParameter("Material per face", "Mf", "For each face of the initial mesh a material index is set, 0 to the number of  ", GH_ParamAccess.list);
        }
        protected override void SolveInstance(IGH_DataAccess DA) //it solves the problem
        {
            Mesh mesh = null;
            if (!DA.GetData(0, ref mesh)) { return; }
            var indexes = new List<int>();
            if (!DA.GetDataList(1, indexes)) { return; }
            int seed= 222;
            DA.GetData(2, ref seed);

            var result = MeshTools.SplitMeshWithEdgesIndexes(mesh, indexes);

            if (colorMeshes)
            {
                DA.SetDataList(0, MeshTools.ColorMeshesRandomlySystemColor(result.Item1, seed));
            }
            else
            {
                DA.SetDataList(0, result.Item1);
            }
            DA.SetDataTree(1, result.Item2);
            // The array starts at all zeros, so a face that appears in no branch keeps group 0.
            int[] material_per_face = new int[mesh.Faces.Count];
            // Branch j lists the input faces of sub-mesh j; for example, branches {0,1} and {2}
            // give [0,0,1]. A face listed in two branches ends with the later branch number, and
            // each index must be below mesh.Faces.Count.
            for (int j = 0; j < result.Item2.BranchCount; j++)
            {
                foreach (int i in result.Item2.Branch(j)) 
                {
                    material_per_face[i] = j;
                }
            }
            DA.SetDataList(2, material_per_face);
        }
        protected override System.Drawing.Bitmap Icon => Properties.Resources.SplitMeshAlongEdgesComponent;
        public override Guid ComponentGuid => new Guid("57D5064E-0AFE-4BFE-B6DE-8720267F164E");
        public override bool Write(GH_IWriter writer)
        {
            writer.SetBoolean("Color Meshes", colorMeshes);
            return base.Write(writer);
        }
        public override bool Read(GH_IReader reader)
        {
            // Reset to true first, so a file without the key loads with coloring on.
            colorMeshes = true;
            reader.TryGetBoolean("Color Meshes", ref colorMeshes);
            return base.Read(reader);
        }
        protected override void AppendAdditionalComponentMenuItems(ToolStripDropDown menu) //menu when right click
        {
            base.AppendAdditionalComponentMenuItems(menu);
            Menu_AppendItem(menu, "Color Meshes", FooHandler, true, this.colorMeshes).ToolTipText = "Color Meshes";
        }
        protected void FooHandler(Object sender, EventArgs e)
        {
            this.colorMeshes = !this.colorMeshes;
            // Reruns the solution at once, so the new coloring choice shows on the output.
            ExpireSolution(true);
        }
    }
}
