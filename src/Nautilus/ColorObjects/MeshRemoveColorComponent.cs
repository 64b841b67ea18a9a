/*
 * Grasshopper component that strips vertex colors from a mesh. It copies the incoming mesh, clears
 * the copy's VertexColors when there are any, and outputs the copy.
 */
using System;
using Grasshopper.Kernel;
using Rhino.Geometry;

namespace Nautilus
{
    public class MeshRemoveColorComponent : GH_Component
    {
        public MeshRemoveColorComponent()
                    : base("Mesh Remove Color", "NoColor",
          "Remove color on vertex, no color, no colour",
          "Nautilus", "ImageColors")
        { }
        public override GH_Exposure Exposure { get { return GH_Exposure.quarternary; } }
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddMeshParameter("Mesh", "M", "Colored Mesh", GH_ParamAccess.item);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddMeshParameter("Mesh", "M", "Mesh", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            Mesh mesh = null;
            if (!DA.GetData(0, ref mesh)) return;
            // Work on a duplicate so the mesh held by the upstream parameter keeps its colors.
            // Clearing in place would change data that other components may share.
            mesh = mesh.DuplicateMesh();
            // The null and count checks let a mesh with no colors pass through as a plain copy.
            if (mesh.VertexColors != null && mesh.VertexColors.Count > 0)
                mesh.VertexColors.Clear();
            DA.SetData(0, mesh);
        }

        protected override System.Drawing.Bitmap Icon
        {
            get { return Properties.Resources.MeshRemoveColorComponent; }
        }

        public override Guid ComponentGuid
        {
            get { return new Guid("C246FC56-0465-46F3-A308-5F93DE2004BB"); }
        }
    }
}
