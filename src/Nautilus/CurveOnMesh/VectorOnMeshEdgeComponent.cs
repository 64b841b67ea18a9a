/*
 * Grasshopper component that reads one mesh and a list of curves and passes both to
 * MeshTools.TangentsOnMeshEdgesFromCurves. It sends the vector array that the helper fills to
 * output 0 and the number array to output 1, without changing either. No work is done per edge
 * here, so the length and order of both outputs come entirely from that helper.
 */
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using ELDEREX;
using Nautilus.Properties;
using Rhino.Geometry;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace Nautilus
{
    public class VectorOnMeshEdgeComponent : GH_Component
    {
        public VectorOnMeshEdgeComponent() : base("Vector on Mesh Edges from Curves", "VecOnMesh", "Put vector on each middle of edges of a mesh, depending on guide curves", "Nautilus", "CurveOnMesh")
        {
        }

        /// <summary>
        /// Septenary exposure puts the component in the seventh group of its tab's panel.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.septenary;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddMeshParameter("Mesh", "M", "Mesh", GH_ParamAccess.item);
            pManager.AddCurveParameter("Curves", "C", "Guide curves", GH_ParamAccess.list);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddVectorParameter("Vectors on Edge", "Ve", "Vector for each mesh edge", GH_ParamAccess.list);
            pManager.AddNumberParameter("Angle", "Ae", "Mininmum angle between vector and edge [0 Pi/2]", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            Mesh mesh = null;
            // If the mesh or the curve list cannot be read, the method returns before the helper
            // runs, and both outputs stay empty.
            if (!DA.GetData(0, ref mesh)) return;

            List<Curve> curves = new List<Curve>();
            if (!DA.GetDataList(1, curves)) return;

            // Index i in the vector list lines up with index i in the number list only as far as
            // the helper keeps the two arrays aligned.
            MeshTools.TangentsOnMeshEdgesFromCurves(mesh, curves, out Vector3d[] vs, out double[] ds);
            DA.SetDataList(0, vs);
            DA.SetDataList(1, ds);
        }

        protected override Bitmap Icon => Resources.VectorOnMeshComponent;
        /// <summary>
        /// Saved definitions find the component by this GUID, so it must not change.
        /// </summary>
        public override Guid ComponentGuid => new Guid("8BC8D7F9-3E5D-43F2-BC5E-B5943227A01E");
    }
}
