using Grasshopper.Kernel;
using System;
using System.Collections.Generic;
using System.Drawing;
using Rhino.Geometry;
using ELDEREX;
using Rhino;
using System.Threading.Tasks;
using Grasshopper.Kernel.Types;

namespace Nautilus
{
    /// <summary>
    /// Traces particle paths that stay on the mesh and follow a per-vertex vector field. There is
    /// one polyline per start point.
    /// </summary>
    public class MeshFlowAlongVectorComponent : GH_Component
    {
        public MeshFlowAlongVectorComponent()
            : base(
                  "Flow on Mesh along Tangential Vectors", 
                  "MeshFlowVectors", 
                  "Compute trajectory of particle staying on a mesh and following a field " + 
                  "created using a vector for each vertex of the mesh ", 
                  "Nautilus", 
                  "CurveOnMesh")
        { }

        public override GH_Exposure Exposure => GH_Exposure.quarternary;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddMeshParameter("Mesh", "M", "Mesh", GH_ParamAccess.item);
            pManager.AddVectorParameter("Vectors", "Vv", "A Vector for each vertex of the mesh (vector are unitized if possible)", GH_ParamAccess.list);
            pManager.AddPointParameter("Points", "P", "Points to start from (must not be at distance more than 10 to the mesh)", GH_ParamAccess.list);
            pManager.AddIntegerParameter("Samples", "N", "Number of samples (parts of curve on mesh)", GH_ParamAccess.item, 1000);
            pManager.AddIntegerParameter("Direction", "D", "Direction of flow, 0 for flow along vector, 1 for flow opposite to vector, 2 for both directions merged in one curve following the vectors", GH_ParamAccess.item, 0); 
            pManager.AddNumberParameter("Tolerance", "T", "A tolerance used to suppress close points", GH_ParamAccess.item, 0.001);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddCurveParameter("Curves", "C", "Curve approximation of field line through P", GH_ParamAccess.list);
        }


 
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // I. Mesh
            Mesh mesh = null;
            if (!DA.GetData(0, ref mesh))
            { 
                return;
            }

            //  II. Vectors present on every vertex
            List<Vector3d> lst_vectors = new List<Vector3d>();
            if (!DA.GetDataList(1, lst_vectors))
            {
                return;
            }
            // The field is indexed by vertex, so a count mismatch stops the solve with an error
            // and no output.
            if (lst_vectors.Count != mesh.Vertices.Count)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "the number of vectors must be equal to the number of vertices of the mesh");
                return;
            }

            //  III. Points
            List<Point3d> lst_points = new List<Point3d>();
            if (!DA.GetDataList(2, lst_points))
            {
                return;
            }

            //  IV. Number of itteration * Step number = Max number of points
            int numberOfItterations = 1000; 
            DA.GetData(3, ref numberOfItterations);

            // V. How to flow 
            int normalReverseBoth = 0;
            DA.GetData(4, ref normalReverseBoth);
            // Values outside 0 to 2 are clamped. For example, -1 becomes 0 (forward) and 5 becomes
            // 2 (both directions).
            normalReverseBoth = ELDEREX.MathTools.Clamp(normalReverseBoth, 0, 2); // by default the flow goes in the direction provided

            //  VI. Tolerance 
            double tolerance = 0.001; 
            DA.GetData(5, ref tolerance);

            // set the parameters            
            double stepSize = 0.25; // Size of the steps taken
            int stepNumber = 100; // We will test with one single point so it can be extensive. To proceed with many we might need to decimate up to 10x  
            // Example: a tolerance of 0.001 gives p = 0.0001. A tolerance of 1 gives 0.1, which
            // the clamp below reduces to 0.001.
            double p = tolerance / 10.0; // closeness threshold in Z value     
            p = ELDEREX.MathTools.Clamp(p, 0.000000001, 0.001); // Clamp tolerance such as it maches the rhino one 

            // compute the distance to project - will be mesh dependent
            BoundingBox bbox = mesh.GetBoundingBox(false);
            // The projection distance scales with the mesh size. For example, a bounding-box
            // diagonal of 50 gives dMax = 5.
            double dMax = bbox.Diagonal.Length / 10.0;
            // cut into triangles
            ELDEREX.MeshCutter mc = new ELDEREX.MeshCutter(mesh, p); // cut the mesh with a small improvment to the mesh close to discontinuities to reach a minimal plane distance of p

            // set the vectors and its reversed counter part + 
            Vector3d[] tab_vectors = lst_vectors.ToArray();
            Vector3d[] tab_vectors_reversed = new Vector3d[tab_vectors.Length];
            for (int k = 0; k < tab_vectors.Length; ++k)
            {
                // Unitize changes the array element in place because the vectors are structs held
                // in an array. A zero vector cannot be unitized and stays zero.
                tab_vectors[k].Unitize();
                // The reversed copy is taken after unitizing, so both arrays hold vectors of the
                // same length.
                Vector3d  temp = new Vector3d(tab_vectors[k]);
                temp.Reverse();
                tab_vectors_reversed[k] = temp;
            }

            // Each parallel iteration writes only its own slot, so output order matches the input
            // points. A slot stays null if its point is Unset or its polyline is invalid.
            GH_Curve[] curves = new GH_Curve[lst_points.Count];
            Parallel.For(0, lst_points.Count, i =>
            {
                Point3d P = lst_points[i];
                if (P != Point3d.Unset)
                {
                    // The forward trace is always computed. The reverse trace is computed only
                    // when the mode is 1 or 2.
                    List<Point3d> lstPts = mc.CurveFollowingFieldExt(tab_vectors, P, dMax, numberOfItterations, stepNumber, stepSize, true);
                    List<Point3d> lstPtsReverse = new List<Point3d>();
                    if (normalReverseBoth > 0)
                    {
                        lstPtsReverse = mc.CurveFollowingFieldExt(tab_vectors_reversed, P, dMax, numberOfItterations, stepNumber, stepSize, true);
                    }

                    // concatenate lstPts and lstPtsReverse depending on the direction parameter
                    List<Point3d> lstPtsConcatenatedFinal = new List<Point3d>();
                    if (normalReverseBoth == 0)
                    {
                        lstPtsConcatenatedFinal.AddRange(lstPts);
                    }
                    else if (normalReverseBoth == 1)
                    {
                        lstPtsConcatenatedFinal.AddRange(lstPtsReverse);
                    }
                    else 
                    {
                        // In mode 2 the reverse trace is flipped, so the curve runs from the far
                        // end of the reverse trace, through the start, to the end of the forward
                        // trace.
                        lstPtsReverse.Reverse();
                        lstPtsConcatenatedFinal.AddRange(lstPtsReverse);
                        lstPtsConcatenatedFinal.AddRange(lstPts);
                    }


                    // This uses the user tolerance directly, not the clamped p that was given to
                    // MeshCutter.
                    List<Point3d> lstPtsFinal = ELDEREX.Point3dTools.SuppressClosePoints(lstPtsConcatenatedFinal, tolerance);
                    Rhino.Geometry.Curve curvePlyline = new Rhino.Geometry.PolylineCurve(lstPtsFinal);
                    // Invalid polylines, such as those with fewer than two points, are left out
                    // and their slot stays null.
                    if (curvePlyline.IsValid)
                    {
                        GH_Curve result = new GH_Curve(curvePlyline);
                        curves[i] = result;
                    }
                }
            }
            );

            DA.SetDataList(0, curves);
        }

        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Nautilus.Properties.Resources.MeshFlowVectorComponent;
            }
        }

        public override Guid ComponentGuid
        {
            get { return new Guid("C7CB7052-55B6-491E-9925-74B822E001E6"); }
        }
    }
}
