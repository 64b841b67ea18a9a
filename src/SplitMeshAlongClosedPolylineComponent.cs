/*
 * Grasshopper component that divides a mesh into two meshes along a closed loop given by vertex
 * indexes. It also reports, for each face of the input, a material index. Both the mesh and the
 * index list are required; if either is missing, the component returns with no output. All the
 * splitting happens in MeshTools.SeparateMeshWithClosedPolyline, and its three-part result is
 * passed straight to the outputs.
 */
using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using Rhino.Geometry;
using ELDEREX;

namespace Nautilus
{
    public class SplitMeshAlongClosedPolylineComponent : GH_Component
    {
        public SplitMeshAlongClosedPolylineComponent() :
            base("Split Mesh Along Closed Polyline", "SplitMeshPolyline", "Split a mesh in 2 groups with a closed polyline defined by vertex indexes, normals on mesh will be used to sort face position along an edge",
                "Nautilus", "Mesh")
        {
        }
        public override GH_Exposure Exposure => GH_Exposure.septenary;

        protected override void RegisterInputParams(GH_InputParamManager pManager) //geometry to manipulate and params
        {
            pManager.AddMeshParameter("Mesh", "M", "Mesh", GH_ParamAccess.item);
            pManager.AddIntegerParameter("VertewIndex", "Iv", "Index of of vertexes that define a closed polyline on a mesh", GH_ParamAccess.list);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager) //what to output
        {
            pManager.AddMeshParameter("Mesh1", "M1", "Mesh", GH_ParamAccess.item);
            pManager.AddMeshParameter("Mesh2", "M2", "Mesh", GH_ParamAccess.item);
            pManager.AddIntegerParameter("Material per face", "Mf", "For each face of the initial mesh a material index is set, 0 to 1 ", GH_ParamAccess.list);
        }
        protected override void SolveInstance(IGH_DataAccess DA) //it solves the problem
        {
            Mesh mesh = null;
            if (!DA.GetData(0, ref mesh)) { return; }
            var indexes_polyline_vertex = new List<int>();
            if (!DA.GetDataList(1, indexes_polyline_vertex)) { return; }

            // The tuple's first two items are the two meshes and the third is the per-face list,
            // matching outputs 0, 1 and 2.
            var result = MeshTools.SeparateMeshWithClosedPolyline(mesh, indexes_polyline_vertex);

            DA.SetData(0, result.Item1);
            DA.SetData(1, result.Item2);
            DA.SetDataList(2, result.Item3);
        }
        protected override System.Drawing.Bitmap Icon => Properties.Resources.SplitMeshAlongPolylineComponent;
        public override Guid ComponentGuid => new Guid("9321CDCA-4D49-45FF-965F-F3D3B93C4F79");
    }
}
