/*
 * Takes one mesh and outputs each of its faces as a separate mesh through
 * MeshTools.MeshExplodeExtractAllFacesAsMeshes. With no mesh input, the solve returns and nothing
 * is output.
 */
using Grasshopper.Kernel;
using ELDEREX;
using Rhino.Geometry;
using System;
using System.Linq;

namespace Nautilus.MeshMake
{
    public class MeshExplodeComponent1 : GH_Component
    {
        public MeshExplodeComponent1()
          : base("Mesh Explode", "Explode", "Mesh explode equivalent of component from Mesh Edit", "Nautilus", "Mesh")
        {
        }
        public override GH_Exposure Exposure => GH_Exposure.octonary | GH_Exposure.obscure;
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddMeshParameter("Mesh", "M", "Mesh", GH_ParamAccess.item);
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddMeshParameter("Faces", "F", "Faces as Mesh", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            Mesh myMesh = null;
            if (!DA.GetData(0, ref myMesh)) return;

            // The order of the output list is the order the helper returns.
            DA.SetDataList(0, MeshTools.MeshExplodeExtractAllFacesAsMeshes(myMesh));
        }

        protected override System.Drawing.Bitmap Icon => Properties.Resources.NewComponent;

        /// <summary>
        /// Saved definitions find this component by this GUID.
        /// </summary>
        public override Guid ComponentGuid => new Guid("2446AB9F-34B2-4517-8E81-6F98FB89DE2B");
    }
}
