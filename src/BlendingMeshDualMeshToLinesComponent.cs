/*
 * Builds two sets of lines that blend a mesh's triangle edges with its dual, and hands the
 * geometry work to MeshTools.DualMesh. SolveInstance reads the mesh and the vertex weights. For
 * the middle-point, naked-edge and center-type inputs, it first attaches a toggle or slider widget
 * when nothing is wired in, passing the component and document held in the two fields. The weight
 * list is sized to the vertex count before the call. The two halves of the returned pair feed the
 * two outputs in order.
 */
using Grasshopper;
using Grasshopper.Kernel;
using ELDEREX;
using Rhino.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Nautilus
{
    public class BlendingMeshDualMeshToLinesComponent : GH_Component
    {
        /// <summary>
        /// Kept as fields only because InputTools takes the document and component by ref. Both are
        /// reassigned at the start of every solve, so neither keeps state between runs.
        /// </summary>
        private GH_Document GrasshopperDocument;
        private IGH_Component Component;

        public BlendingMeshDualMeshToLinesComponent()
          : base("Blending Delaunay and Voronoi : Lines", "CrochetLine",
              "Crochet-blending-between-delaunay-and-voronoi, Idea from Entagma https://entagma.com/crochet-blending-between-delaunay-and-voronoi/ and " +
          "https://discourse.mcneel.com/t/blending-between-mesh-and-dualmesh/110138",
              "Nautilus", "CurveOnMesh")
        {
        }

        public override GH_Exposure Exposure => GH_Exposure.secondary;

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddMeshParameter("Mesh", "M", "Mesh", GH_ParamAccess.item);
            // List access lets one weight apply to every vertex or one weight per vertex. The
            // input is optional, so an empty list is valid and is handled when the list is padded.
            pManager.AddNumberParameter("Vertex Weight", "Wv", "Vertex weight, if 0 Delaunay, if 1 Voronoi (dual mesh), could be a no value (0.5 by default) a single value for all vertex, or a value for each vertex", GH_ParamAccess.list);
            pManager[1].Optional = true;
            pManager.AddBooleanParameter("Middle Point", "M", "Add Middle Point if true", GH_ParamAccess.item, true);
            pManager.AddBooleanParameter("Naked Edge", "N", "Add naked edges if true", GH_ParamAccess.item, true);
            pManager.AddIntegerParameter("Center Type", "C", "If 0 circumcenter, if 1 centroid, if 2 Incenter", GH_ParamAccess.item, 0);
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddLineParameter("Lines", "T", "Lines Triangles/Delaunay", GH_ParamAccess.list);
            pManager.AddLineParameter("Lines", "D", "Lines Dual/Voronoi", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // A low licence level only adds a warning. The solve still runs to the end.
            if (SingletonLicence.Instance.GetLicenceLevel() < 1)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Licence < 1 => Component will output partial results");
            }

            Component = this;
            GrasshopperDocument = OnPingDocument();

            Mesh mesh = null;
            if (!DA.GetData(0, ref mesh)) return;

            List<double> weightvertex = new List<double>();
            DA.GetDataList(1, weightvertex);

            bool middlePoint = true;
            // The widget is created only while the input has no source. The following GetData then
            // reads either the widget's value or the local default of true.
            if (Params.Input[2].SourceCount == 0) InputTools.ToggleButton(ref Component, ref GrasshopperDocument, 2, 11, middlePoint);
            DA.GetData(2, ref middlePoint);

            bool nakedEdge = true;
            if (Params.Input[3].SourceCount == 0) InputTools.ToggleButton(ref Component, ref GrasshopperDocument, 3, 11, nakedEdge);
            DA.GetData(3, ref nakedEdge);

            // Attaches a slider to the center-type input only when it is unwired. If nothing is
            // read, the local 0 keeps the circumcenter choice.
            if (Params.Input[4].SourceCount == 0) InputTools.Slider(ref Component, ref GrasshopperDocument, 4, 11, 0, 3, 0, 0);
            int centerType = 0;
            DA.GetData(4, ref centerType);

            int vc = mesh.Vertices.Count;
            // The weight list is passed with the vertex count and 0.5. Following the input's
            // description, no value means 0.5 everywhere and a single value covers all vertices.
            // With a 10-vertex mesh and the input [0.3], DualMesh gets 10 weights.
            var blendingLines = MeshTools.DualMesh(mesh, Tools.FillListRepeatLast(weightvertex, vc, 0.5).ToList(), centerType, middlePoint, nakedEdge);

            // Item1 holds the triangle lines and Item2 the dual lines, matching the T and D
            // outputs.
            DA.SetDataList(0, blendingLines.Item1);
            DA.SetDataList(1, blendingLines.Item2);
        }

        protected override System.Drawing.Bitmap Icon => Properties.Resources.BlendingMeshDualMeshToLinesComponent;

        public override Guid ComponentGuid => new Guid("A368F40B-DF59-4D06-A079-3D88607C590A");
    }
}
