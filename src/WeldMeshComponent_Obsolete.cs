/*
 * Grasshopper component that welds mesh vertices lying within a tolerance of each other. It passes
 * the mesh and tolerance to MeshTools.WeldMesh and returns the result as one mesh. Its own
 * description points users to WeldMesh_2 instead.
 */
using System;
using Grasshopper.Kernel;
using Rhino.Geometry;
using ELDEREX;

namespace Nautilus
{
    public class WeldMeshComponent_Obsolete : GH_Component
    {
        public WeldMeshComponent_Obsolete() :
            base("Weld the Vertices of a Mesh", "WeldMesh", "Weld the vertices that are near, use WeldMesh_2 which is faster",
                "Nautilus", "Mesh")
        {
        }
        public override GH_Exposure Exposure => GH_Exposure.secondary;

        protected override void RegisterInputParams(GH_InputParamManager pManager) //geometry to manipulate and params
        {
            pManager.AddMeshParameter("Mesh", "M", "Mesh", GH_ParamAccess.item);
            // The 0.001 default here matches the fallback value set in SolveInstance before input
            // 1 is read.
            pManager.AddNumberParameter("Tolerance", "T", "Tolerance", GH_ParamAccess.item, 0.001);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager) //what to output
        {
            pManager.AddMeshParameter("Mesh", "M", "Healed Mesh", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA) //it solves the problem
        {
            Mesh mesh = null;
            if (!DA.GetData(0, ref mesh)) { return; };

            var tol = 0.001;
            DA.GetData(1, ref tol);

            DA.SetData(0, MeshTools.WeldMesh(mesh, tol));
        }
        protected override System.Drawing.Bitmap Icon => Properties.Resources.MeshWeldComponent;
        /// <summary>
        /// Keep this Guid unchanged, so saved definitions still find this component.
        /// </summary>
        public override Guid ComponentGuid => new Guid("3E73FCF1-1882-40E5-8175-0C91C4B76134");        
    }
}
