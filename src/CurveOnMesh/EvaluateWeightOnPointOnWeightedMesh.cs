/*
 * Estimates a weight at arbitrary points from per-vertex weights on a mesh. Each point is matched
 * to its closest mesh point, and the three vertex weights of that triangle are blended with the
 * point's barycentric coordinates. Points are handled branch by branch in the input tree. Within a
 * branch they are evaluated in parallel, and each result goes into that point's own array slot. A
 * point with no closest mesh point within the bounding-box diagonal gets NaN, and every output
 * branch keeps the path of its input branch.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Grasshopper;
using Grasshopper.Kernel;
using ELDEREX;
using Rhino.Geometry;
using Grasshopper.Kernel.Types;
using Grasshopper.Kernel.Data;
using Nautilus.Properties;
using System.Drawing;

namespace Nautilus.CurveOnMesh
{
    /// <summary>
    /// Class EvaluateWeightOnPointOnWeightedMeshComponent
    /// </summary>
    public class EvaluateWeightonPointOnWeightedMeshComponent : GH_Component
    {
        /// <summary>
        /// Initializes a new instance of the EvaluateWeightOnPointOnWeightedMeshComponent class.
        /// </summary>
        public EvaluateWeightonPointOnWeightedMeshComponent()
          : base("Evaluate Weight on Mesh", "WeightEval",
              "Given a weighted mesh, evaluate the weight for arbitrary list of 3D points, if points are too far, more than the bounding box diagonal length, weight is NaN",
              "Nautilus", "MeshCalc")
        {
        }

        /// <summary>
        /// Note if this component must be exposed
        /// </summary>
        public override GH_Exposure Exposure
        {
            get
            {
                return GH_Exposure.quinary;
            }
        }

        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddMeshParameter("Mesh", "M", "Mesh", GH_ParamAccess.item);
            pManager.AddNumberParameter("Weights", "Wv", "Weight at each vertex of the mesh", GH_ParamAccess.list);
            pManager.AddPointParameter("Points", "P", "Points not far from the mesh", GH_ParamAccess.tree);
        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddNumberParameter("Weights", "Wp", "Weight for each point", GH_ParamAccess.tree);
        }

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        /// <param name="DA">The DA object can be used to retrieve data from input parameters and 
        /// to store data in output parameters.</param>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            Mesh mesh = null;
            if (!DA.GetData(0, ref mesh)) return;
            // Splitting quads lets each face be read as a triangle through A, B and C, matching
            // the three barycentric coordinates T[0], T[1] and T[2] used below.
            mesh.Faces.ConvertQuadsToTriangles();

            List<double> lst_weightsOnVertexes = new List<double>();
            // Weights are read by vertex index taken from the faces, so the list order must follow
            // mesh.Vertices.
            if (!DA.GetDataList(1, lst_weightsOnVertexes)) return;

            GH_Structure<GH_Point> gH_points_tree = new GH_Structure<GH_Point>();
            if (!DA.GetDataTree(2, out gH_points_tree)) return;
            // Converts the Grasshopper point structure into a DataTree, so branches can be read
            // with Branch and Path.
            var points_trees = GrasshopperTools.GH_Structure_Point_to_DataTree(gH_points_tree);

            BoundingBox bb = mesh.GetBoundingBox(false);
            // The bounding-box diagonal is the search limit, so a point farther than this from the
            // mesh gets NaN instead of a weight.
            double dMax = bb.Diagonal.Length;

            DataTree<double> weigth = new DataTree<double>();
            // Chooses between a parallel loop and a sequential loop, which compute the same weight
            // for each point.
            bool parallel = true;
            for (int branchIndex = 0; branchIndex < points_trees.BranchCount; ++branchIndex)
            {
                var lst_points = points_trees.Branch(branchIndex);
                // A fixed array with one slot per point lets parallel iterations write without
                // sharing a list and keeps results in input order.
                var lst_weightsOnPoints = new double[lst_points.Count];
                if (parallel)
                {
                    Parallel.For(0, lst_points.Count, i =>
                    {
                        var p = lst_points[i];
                        var mp = mesh.ClosestMeshPoint(p, dMax);
                        // ClosestMeshPoint returns null when nothing lies within dMax, and -1 then
                        // marks the miss, so the weight stays NaN.
                        int triFace = mp == null ? -1 : mp.FaceIndex;
                        double weightPoint = double.NaN;
                        if (triFace >= 0)
                        {
                            // With T = (0.2, 0.3, 0.5) and vertex weights 0, 1 and 1, the weight
                            // is 0.2*0 + 0.3*1 + 0.5*1 = 0.8.
                            weightPoint = mp.T[0] * lst_weightsOnVertexes[mesh.Faces[triFace].A] +
                                mp.T[1] * lst_weightsOnVertexes[mesh.Faces[triFace].B] +
                                mp.T[2] * lst_weightsOnVertexes[mesh.Faces[triFace].C];
                        }
                        lst_weightsOnPoints[i] = weightPoint;
                    });
                }
                else
                {
                    // Sequential form of the same lookup and interpolation as the parallel loop
                    // above.
                    for (int j = 0; j < lst_points.Count; ++j)
                    {
                        var p = lst_points[j];
                        var mp = mesh.ClosestMeshPoint(p, dMax);
                        int triFace = mp == null ? -1 : mp.FaceIndex;
                        double weightPoint = double.NaN;
                        if (triFace >= 0)
                        {
                            weightPoint = mp.T[0] * lst_weightsOnVertexes[mesh.Faces[triFace].A] +
                                mp.T[1] * lst_weightsOnVertexes[mesh.Faces[triFace].B] +
                                mp.T[2] * lst_weightsOnVertexes[mesh.Faces[triFace].C];
                        }
                        lst_weightsOnPoints[j] = weightPoint;
                    }
                }

                // Results are added under their source branch path, so the output tree has the
                // same structure as the input points.
                weigth.AddRange(lst_weightsOnPoints, points_trees.Path(branchIndex));
            }

            DA.SetDataTree(0, weigth);
        }

        /// <summary>
        /// Provides an Icon for the component.
        /// </summary>
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Resources.WeightEvaluationOnWeightedMesh;
            }
        }

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("D43F2FFE-DF33-48AC-A5F3-A470C0358637"); }
        }
    }
}
