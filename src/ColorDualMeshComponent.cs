using System;
using System.Drawing;
using Grasshopper;
using Grasshopper.Kernel;
using Rhino.Geometry;

namespace Nautilus
{
    /// <summary>
    /// Colors the faces of the dual of a mesh from one color per vertex. The colors come from the
    /// Colors input, or from the mesh's own vertex colors when that input is empty.
    /// </summary>
    public class ColorDualMeshComponent : GH_Component
    {
        /// <summary>
        /// Initializes a new instance of the ColorDualMeshComponent class.
        /// </summary>
        public ColorDualMeshComponent()
          : base("Color Dual Mesh", "CDM",
              "With the colors assigned to each vertex of a mesh, color the faces of the dual mesh. Use the mesh colors or the colors on a list",
              "Nautilus", "ImageColors")
        {
        }

        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddMeshParameter("Mesh", "M", "Mesh", GH_ParamAccess.item);
            // Optional, so a mesh that already carries vertex colors can be used without a list.
            int i = pManager.AddColourParameter("Colors", "Cv", "Colors for each vertex of the mesh, if there is no color in the list, could use the color of the mesh, if any", GH_ParamAccess.list);
            pManager[i].Optional = true;
        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddMeshParameter("Mesh", "M", "Colored Dual Mesh", GH_ParamAccess.item);
        }

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            Mesh m = null;
            if (!DA.GetData(0, ref m)) return;
            System.Collections.Generic.List<Color> cols = new System.Collections.Generic.List<Color>();
            DA.GetDataList(1, cols);
            // The fallback applies only when the mesh has exactly one color per vertex. Otherwise
            // nothing is output.
            if (cols == null || cols.Count == 0)
            {
                if (m.VertexColors != null && m.VertexColors.Count == m.Vertices.Count)
                {
                    this.AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "No colors provided, the colors on the mesh vertices will be used");
                    cols = new System.Collections.Generic.List<Color>();
                    for (int i = 0; i < m.VertexColors.Count; i++)
                    {
                        cols.Add(m.VertexColors[i]);
                    }
                }
                else
                {
                    return;
                }
            }
            if (cols == null && m == null) return;
            // A short list is repeated whole until it reaches the vertex count. For example, 3
            // colors on 7 vertices gives 9 entries, so the result can be longer than needed. A
            // list as long as or longer than the vertex count is passed on unchanged.
            if (cols.Count < m.Vertices.Count)
            {
                this.AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "The number of colors is not the same as the number of the number of the mesh vertices, pattern added to complete the list");
                // With an empty list the do-while would never grow colss and would loop forever.
                if (cols.Count == 0) return;
                System.Collections.Generic.List<Color> colss = new System.Collections.Generic.List<Color>();
                do
                {
                    foreach (Color c in cols)
                    {
                        colss.Add(c);
                    }
                } while (colss.Count < m.Vertices.Count);
                cols = colss;
            }
            DA.SetData(0, ELDEREX.MeshTools.ColorDualMeshKeepQuads(m, cols));
        }

        /// <summary>
        /// The Exposure property controls where in the panel a component icon 
        /// will appear. There are seven possible locations (primary to septenary), 
        /// each of which can be combined with the GH_Exposure.obscure flag, which 
        /// ensures the component will only be visible on panel dropdowns.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.quarternary;

        /// <summary>
        /// The icon of the component.
        /// </summary>
        protected override System.Drawing.Bitmap Icon => Nautilus.Properties.Resources.ColorDualMeshComponent;

        /// <summary>
        /// Each component must have a unique Guid to identify it. 
        /// It is vital this Guid doesn't change otherwise old ghx files 
        /// that use the old ID will partially fail during loading.
        /// </summary>
        public override Guid ComponentGuid => new Guid("CF0F10D5-D166-4B83-8F7D-850BD6E4BB8A");
    }
}
