/*
 * Splits one mesh into separate meshes wherever its edges are not welded. The work is done by
 * RhinoCommon's Mesh.ExplodeAtUnweldedEdges, and the resulting pieces are output as a list.
 */
using System;
using Grasshopper.Kernel;
using Nautilus.Properties;
using Rhino.Geometry;

namespace Nautilus.MeshMake
{
    public class MeshSplitDisjoinComponent : GH_Component
    {
        public MeshSplitDisjoinComponent() : base("Explode at Unwelded Edges Rhino", "ExplodeAtUnweldedEdgesRh", "Explode a mesh along unwelded edges, uses Rhinocommon ExplodeAtUnweldedEdges", "Nautilus", "Mesh") { }

        public override GH_Exposure Exposure => GH_Exposure.senary;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddMeshParameter("Mesh", "M", "Mesh", GH_ParamAccess.item);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddMeshParameter("Meshes", "Ms", "Part of initial mesh", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            Mesh mesh = null;
            if(!DA.GetData(0, ref mesh))
            {
                return;
            }

            // The input mesh itself is exploded, with no pre-processing. Each resulting piece
            // becomes one item in the output list.
            DA.SetDataList(0, mesh.ExplodeAtUnweldedEdges());
        }
        protected override System.Drawing.Bitmap Icon => Resources.SplitDisjoinMeshRhComponent;

        public override Guid ComponentGuid => new Guid("99F095CA-7169-4300-984D-4FA63CD9B6A5");
    }
}
