/*
 * Splits a mesh into parts along unwelded edges through MeshTools.DisjoinMeshAlongEdgesGrok
 * instead of the RhinoCommon call. It also outputs the integer array that the helper returns
 * through its out parameter, described as one material number per face of the input mesh.
 */
using Grasshopper.Kernel;
using ELDEREX;
using Nautilus.Properties;
using System;

namespace Nautilus.MeshMake
{
    public class MeshSplitDisjointMeshesGrokComponent : GH_Component
    {
        public MeshSplitDisjointMeshesGrokComponent() : base("Explode At Unwelded Edges", "ExplodeAtUnweldedEdges", "Explode a mesh along unwelded edges, equivalent to Rhinocommon ExplodeAtUnweldedEdges, but not using it. Use a proposed Grok method Flood Fill", "Nautilus", "Mesh") { }

        /// <summary>
        /// The hidden exposure keeps this component off the toolbar; it can still be placed by
        /// searching for it.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.hidden;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddMeshParameter("Mesh", "M", "Mesh", GH_ParamAccess.item);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddMeshParameter("Meshes", "Ms", "Part of initial mesh", GH_ParamAccess.list);
            pManager.AddIntegerParameter("Materials", "Mf", "Material number per face of initial mesh", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            Rhino.Geometry.Mesh mesh = null;
            if(!DA.GetData(0, ref mesh))
            {
                return;
            }

            // The out array is filled by the same call that builds the meshes. Both are passed to
            // the outputs unchanged, so their order follows the helper's result.
            var meshes = MeshTools.DisjoinMeshAlongEdgesGrok(mesh, out int[] materials);

            DA.SetDataList(0, meshes);
            DA.SetDataList(1, materials);
        }
        protected override System.Drawing.Bitmap Icon => Resources.SplitDisjoinMeshComponent;

        public override Guid ComponentGuid => new Guid("C377DD29-0DCB-4A44-B8E0-37F211EA8A74");
    }
}
