/*
 * Walks an edge loop across a mesh from a starting topology edge and returns it as a polyline, an
 * edge index list and a vertex index list. A limit angle of about zero selects the quad-only walk
 * in MeshTools.EdgeLoopOnQuads. Any larger angle selects MeshTools.EdgeLoop, which uses the angle
 * as its limit. Both receive the segment cap and the flag that allows vertex reuse. Vertex indexes
 * are derived from the returned edge list afterwards. When the chosen method returns null, no
 * output is set.
 */
using Grasshopper.Kernel;
using ELDEREX;
using Rhino.Geometry;
using System;
using System.Drawing;
using System.Linq;

namespace Nautilus
{
    public class EdgeLoopAngleComponent : GH_Component
    {
        public EdgeLoopAngleComponent()
          : base("Edges Loop with Angle", "EdgesLoopAngle",
              "Make edges loop from a mesh using a limit angle",
              "Nautilus", "CurveOnMesh")
        {
        }

        public override GH_Exposure Exposure => GH_Exposure.senary;

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddMeshParameter("Mesh", "M", "Mesh", GH_ParamAccess.item);
            pManager.AddIntegerParameter("EdgeIndex", "Ie", "Edge Index", GH_ParamAccess.item, 0);
            pManager.AddNumberParameter("Limit Angle Degree", "A", "If angle (in degree) is 0, it will use Edge loop on quads only with no limit angle, otherwise it will choose edge that has an angle less than the limit", GH_ParamAccess.item, 30.0);
            pManager.AddBooleanParameter("Self", "S", "If true the edges can reuse a vertex that was already used", GH_ParamAccess.item, true);
            pManager.AddIntegerParameter("Number", "N", "Maximum number of segments", GH_ParamAccess.item, 10000);
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddCurveParameter("Polyline", "P", "Edge loop as Polyline", GH_ParamAccess.item);
            pManager.AddIntegerParameter("Edge Indexes", "Ie", "List of Edge Indexes, as the one in mesh.TopologyEdges, the lines could be accessed using Mesh Curvature Edge", GH_ParamAccess.list);
            pManager.AddIntegerParameter("Vertex Indexes", "Iv", "List of Vertex Indexes, as the one in mesh.Vertices", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            Mesh mesh = null;
            if (!DA.GetData(0, ref mesh)) return;

            int edgeIndex = 0;
            DA.GetData(1, ref edgeIndex);

            // The input's own default of 30 normally overwrites this 0.0. The local value matters
            // only if nothing can be read.
            double limitAngle = 0.0;
            DA.GetData(2, ref limitAngle);

            bool self = true;
            DA.GetData(3, ref self);

            int maxLength = 10000;
            DA.GetData(4, ref maxLength);

            Tuple<Polyline, System.Collections.Generic.List<int>> data = null;
            // Uses a small threshold rather than an exact zero test, so 0 and tiny values both
            // mean quads only. For example, 0 goes to EdgeLoopOnQuads, while 30 goes to EdgeLoop
            // with a 30 degree limit.
            if (limitAngle < 1e-6)
            {
                data = MeshTools.EdgeLoopOnQuads(mesh, edgeIndex, maxLength, self);
            }
            else
            {
                data = MeshTools.EdgeLoop(mesh, edgeIndex, limitAngle, maxLength, self);
            }

            // A null result leaves all three outputs empty.
            if (data != null)
            {
                DA.SetData(0, data.Item1);

                var ie = data.Item2; // edge indexes
                DA.SetDataList(1, ie);

                // Computed from the same edge list that went to the Ie output, so the vertex
                // indexes follow the order of the loop's edges.
                var iv = MeshTools.EdgeIndexesToVertexIndexes(mesh, ie);
                DA.SetDataList(2, iv);
            }
        }

        protected override System.Drawing.Bitmap Icon => Properties.Resources.EdgeLoopAngleComponent;

        public override Guid ComponentGuid => new Guid("E4698190-08D8-4B10-8516-0297D7CD8902");
    }
}
