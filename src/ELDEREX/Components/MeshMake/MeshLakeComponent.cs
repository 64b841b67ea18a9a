/*
 * Finds lakes in a terrain-like mesh and returns them as meshes, together with a maximum depth.
 * The input mesh is triangulated first. The run then takes one of two paths. If a full per-vertex
 * weight list is supplied, those weights are used. Otherwise the vertex heights drive the search.
 * Both paths read the same border height and epsilon inputs.
 */
using Grasshopper.Kernel;
using Nautilus.Properties;
using Rhino.Geometry;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace Nautilus.MeshMake
{
    public class MeshLakeComponent : GH_Component
    {
        public MeshLakeComponent() : base("Lake", "Lake", "Find Lakes in Meshes", "Nautilus", "Mesh") { }

        public override GH_Exposure Exposure => GH_Exposure.septenary;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddMeshParameter("Mesh", "M", "Mesh, mesh must be welded, and it will be triangulated", GH_ParamAccess.item);
            pManager.AddNumberParameter("Weigts Vertices", "Wv", "Weigts on Vertices, a double for each vertex of the mesh, if not present it will be the height of each vertex", GH_ParamAccess.list);
            pManager[1].Optional = true;
            pManager.AddNumberParameter("Border Height", "Bh", "Border Height", GH_ParamAccess.item, -10000);
            pManager.AddNumberParameter("Epsilon", "Eps", "Epsilon 1e-6", GH_ParamAccess.item, 0.000001);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddMeshParameter("LakesTop", "LakesT", "Lakes Surface, if it come from a Topgraphy, UV indicates a relative depth", GH_ParamAccess.list);
            pManager.AddMeshParameter("LakesBottom", "LakesB", "Lakes Bottom", GH_ParamAccess.list);
            pManager.AddMeshParameter("LakesLateral", "LakesL", "Lakes Lateral", GH_ParamAccess.list);
            pManager.AddNumberParameter("Depth Max", "DM", "Lakes depth max", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            Mesh mesh = null;
            if(!DA.GetData(0, ref mesh))
            {
                return;
            }
            // Quads are split into triangles before either lake search runs, so both helpers
            // always receive an all-triangle mesh.
            mesh.Faces.ConvertQuadsToTriangles();
            
            List<double> wv = new List<double>();
            DA.GetDataList(1, wv);

            double borderHeight = -10000;
            DA.GetData(2, ref borderHeight);

            double eps = 0.000001;
            DA.GetData(3, ref eps);

            // The weights are used only when there is at least one value per vertex. For example,
            // a mesh with 100 vertices and 99 weights falls back to vertex heights, while 100 or
            // more weights take the weighted path.
            if(wv == null || wv.Count < mesh.Vertices.Count) // no weights
            {
                // This overload receives no weights, so it returns separate bottom, top and
                // lateral lake meshes. Output order differs from the tuple order: top goes to
                // output 0 and bottom to output 1.
                var (lakesBottom, lakesTop, lateralLakes, depthMax) = ELDEREX.MeshLakeGemini.ExtractHydrologicalLakes(mesh, borderHeight, eps); // the weights are the height of the vertices
                DA.SetDataList(0, lakesTop);
                DA.SetDataList(1, lakesBottom);
                DA.SetDataList(2, lateralLakes);
                DA.SetData(3, depthMax);
                return;
            }
            if(wv != null && wv.Count >= mesh.Vertices.Count)
            {
                // The weighted overload returns a single lake list, which is written to both the
                // top and bottom outputs. The depths value is not sent to any output.
                var (lakes, depths, depthMax) = ELDEREX.MeshLakeGemini.ExtractHydrologicalLakes(mesh, wv, borderHeight, eps);
                DA.SetDataList(0, lakes);
                DA.SetDataList(1, lakes);
                DA.SetData(3, depthMax);
            }
        }
        protected override System.Drawing.Bitmap Icon => Resources.Lake;

        public override Guid ComponentGuid => new Guid("A29FB35F-4821-4465-8BD4-D9BE990817EC");
    }
}
