/*
 * Grasshopper component that reads one mesh and a list of curves and passes both to
 * MeshTools.TangentsOnMeshVertexFromCurves. It sends the vector array that the helper fills to
 * output 0 and the number array to output 1, without changing either. All work per vertex happens
 * in that helper, so the length and order of both outputs come from it.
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
    public class VectorOnMeshVertexComponent : GH_Component
    {
        public VectorOnMeshVertexComponent() : base("Vector on Mesh Vertices from Curves", "VecOnMesh", "Put vector on each vertex of a mesh, depending on guide curves", "Nautilus", "CurveOnMesh")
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
            pManager.AddVectorParameter("Vectors", "Vv", "Vector for each mesh vertex", GH_ParamAccess.list);
            pManager.AddNumberParameter("Distances", "Dv", "Mininmum distance from guide curve for each mesh vertex", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            Mesh mesh = null;
            // If the mesh or the curve list cannot be read, the method returns before the helper
            // runs, and both outputs stay empty.
            if (!DA.GetData(0, ref mesh)) return;

            List<Curve> curves = new List<Curve>();
            if (!DA.GetDataList(1, curves)) return;

            // Index i in the vector list matches index i in the number list only as far as the
            // helper keeps the two arrays aligned.
            MeshTools.TangentsOnMeshVertexFromCurves(mesh, curves, out Vector3d[] vs, out double[] ds);
            DA.SetDataList(0, vs);
            DA.SetDataList(1, ds);
        }

        protected override Bitmap Icon => Resources.VectorOnMeshComponent;
        /// <summary>
        /// Saved definitions find the component by this GUID, so it must not change.
        /// </summary>
        public override Guid ComponentGuid => new Guid("E77A11D8-7B02-4664-B12D-8734F5059B66");
    }
}
