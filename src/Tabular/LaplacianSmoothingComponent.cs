/*
 * Smooths a mesh by Laplacian iterations and reports how far each vertex moved. The mesh is
 * required. The naked-edge flag and the iteration count have defaults. Three optional index lists
 * name fixed vertices, edges and faces. Everything goes to MeshTools.LaplacianSmoothing, which
 * returns the smoothed mesh and a displacement array together in one tuple.
 */
using Grasshopper.Kernel;
using Nautilus.Properties;
using System;
using System.Drawing;
using Rhino.Geometry;
using System.Collections.Generic;
using ELDEREX;
namespace Nautilus
{
    public class LaplacianSmoothingComponent : GH_Component
    {
        public LaplacianSmoothingComponent()
          : base("Laplacian Smoothing", "LaplacianSmooth", "Mesh Laplacian smoothing, using as a base the script from Alex Sample https://discourse.mcneel.com/t/looking-a-specific-mesh-smoothing-algorithm/86599/4", "Nautilus", "Mesh")
        {
        }

        public override GH_Exposure Exposure => GH_Exposure.quinary;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddMeshParameter("Mesh", "M", "Mesh", GH_ParamAccess.item);
            pManager.AddBooleanParameter("Naked Edges", "N", "If true naked vertices will be added", GH_ParamAccess.item, true);
            pManager.AddIntegerParameter("Vertex Index", "Iv", "List of vertexes index that are fixed", GH_ParamAccess.list);
            // The three index lists are optional, so unconnected ones reach the smoother as empty
            // lists rather than failing the solve.
            pManager[2].Optional = true;
            pManager.AddIntegerParameter("Edge Index", "Ie", "List of edges index that are fixed", GH_ParamAccess.list);
            pManager[3].Optional = true;
            pManager.AddIntegerParameter("Face Index", "If", "List of faces index that are fixed", GH_ParamAccess.list);
            pManager[4].Optional = true;
            pManager.AddIntegerParameter("Itterations", "Itt", "Number of itterations", GH_ParamAccess.item, 4);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddMeshParameter("Mesh", "M", "Smoothed Mesh", GH_ParamAccess.item);
            pManager.AddVectorParameter("Dispalcement", "Dv", "Displacement vector for each node",GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            Mesh m = null;
            if (!DA.GetData(0, ref m)) return;

            bool nakedEdge = true;
            DA.GetData(1, ref nakedEdge);

            List<int> vertexIndex = new List<int>();
            DA.GetDataList(2, vertexIndex);

            List<int> edgeIndex = new List<int>();
            DA.GetDataList(3, edgeIndex);

            List<int> faceIndex = new List<int>();
            DA.GetDataList(4, faceIndex);

            int itterNumber = 4;
            // The local value is replaced by the registered default of 4 whenever nothing is
            // wired.
            DA.GetData(5, ref itterNumber);

            // Item1 of the returned tuple is the smoothed mesh, and Item2 is the array of
            // displacement vectors sent to the second output.
            Tuple<Mesh, Vector3d[]> meshResi = MeshTools.LaplacianSmoothing(m, nakedEdge, vertexIndex, edgeIndex, faceIndex, itterNumber);

            DA.SetData(0, meshResi.Item1);
            DA.SetDataList(1, meshResi.Item2);
        }

        protected override Bitmap Icon => Resources.LaplacianSmoothingComponent;

        public override Guid ComponentGuid => new Guid("57C0B3B9-5BB3-4E07-BE88-DF9758FAB365");
    }
}
