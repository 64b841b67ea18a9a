/*
 * Turns per-vertex weights into one value per mesh edge through
 * ELDEREX.MeshToolsMeasure.MeshWeightOnVertexToWeightOnEdge, optionally remapped. SolveInstance
 * reads the mesh and weights, then calls InputTools.ToggleButton on the Remap input while that
 * input has no source. It then reads Remap. If the weight count differs from the vertex count, it
 * returns with no output and no message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Grasshopper;
using Grasshopper.Kernel;
using Rhino.Geometry;

namespace Nautilus
{
    public class MeshValueOnVertexToEdgeComponent : GH_Component
    {
        /// <summary>
        /// Document and component handles are reassigned on every solve and passed by reference to
        /// InputTools.ToggleButton.
        /// </summary>
        private GH_Document GrasshopperDocument;
        private IGH_Component Component;

        public MeshValueOnVertexToEdgeComponent() :
        base("Values On Vertex To Edge", "VertToEdge",
            "From weights on vertex, calculate the mean weight on the edge",
         "Nautilus", "CurveOnMesh")
        { }

        public override GH_Exposure Exposure => GH_Exposure.septenary;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddMeshParameter("Mesh", "M", "Mesh", GH_ParamAccess.item);
            pManager.AddNumberParameter("Weights", "Wv", "Weights on each vertex", GH_ParamAccess.list);
            pManager.AddBooleanParameter("Remap", "R", "If true will remap values [0 to 1]", GH_ParamAccess.item, true);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddNumberParameter("WeightsEdge", "We", "Weight on each edge", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            Mesh mesh = null;
            if (!DA.GetData(0, ref mesh)) { return; };

            List<double> lst_WeightsVertices = new List<double>();
            if (!DA.GetDataList(1, lst_WeightsVertices)) { return; };

            Component = this;
            GrasshopperDocument = OnPingDocument();

            bool reMap = true;
            int reMapIndex = 2;
            // The helper runs only while nothing is wired into Remap, so a connected source is
            // left alone.
            if (Component.Params.Input[reMapIndex].SourceCount == 0)
            {
                InputTools.ToggleButton(ref Component, ref GrasshopperDocument, reMapIndex, 11, reMap);
            }
            DA.GetData(2, ref reMap);

            // This return is silent. For example, 99 weights on a 100-vertex mesh give no output
            // and no runtime message. Because the check comes after the toggle call, the helper
            // still runs for mismatched input.
            if (mesh.Vertices.Count != lst_WeightsVertices.Count) return;

            // The remap flag is passed straight through, and the returned list is set as the
            // output as is.
            DA.SetDataList(0, ELDEREX.MeshToolsMeasure.MeshWeightOnVertexToWeightOnEdge(mesh, lst_WeightsVertices, reMap));
        }

        protected override System.Drawing.Bitmap Icon => Nautilus.Properties.Resources.VectorOnMeshEdgeComponent;
        public override Guid ComponentGuid => new Guid("EA6A6139-2FCD-47C6-B2FE-3E49E05E9EC1");
    }
}
