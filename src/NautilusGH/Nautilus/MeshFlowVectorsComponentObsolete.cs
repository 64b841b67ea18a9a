/*
 * Traces a polyline over a mesh for each start point, following a per-vertex vector field, and
 * optionally joins it with the trace along the negated field. The output is one curve per point.
 * SolveInstance requires exactly one vector per mesh vertex and builds a single
 * ELDEREX.MeshCutter. It precomputes a negated copy of the vectors, so the backward trace uses the
 * same cutter with the opposite field. Joining uses a tolerance scaled to the mesh size. Traces
 * run in Parallel.For, and each iteration writes only its own array slot, so output order matches
 * the input points and failed points leave null.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading.Tasks;
using Rhino.Geometry;



namespace Nautilus
{
    public class MeshFlowVectorsComponentObsolete : GH_Component
    {
        /// <summary>
        /// Document and component handles are reassigned on every solve and passed by reference to
        /// InputTools.ToggleButton. Nothing else in the class reads them.
        /// </summary>
        private GH_Document GrasshopperDocument;
        private IGH_Component Component;

        /// <summary>
        /// Initializes a new instance of the MeshFlowVectorsComponentObsolete class.
        /// </summary>
        public MeshFlowVectorsComponentObsolete() : base("Flow on Mesh along Vectors", "MeshFlowVectors", "Compute trajectory of particle staying on a mesh and following a field created using a vector for each vertex of the mesh ", "Nautilus", "CurveOnMesh")
        { }

        /// <summary>
        /// Hidden exposure leaves the component out of the toolbar panels, but it can still be
        /// created from its ComponentGuid.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.hidden;

        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddMeshParameter("Mesh", "M", "Mesh", GH_ParamAccess.item);
            pManager.AddVectorParameter("Vectors", "Vv", "A Vector for each vertex of the mesh", GH_ParamAccess.list);
            pManager.AddPointParameter("Points", "P", "Points to start from (must not be at distance more than 10 to the mesh)", GH_ParamAccess.list);
            pManager.AddIntegerParameter("Samples", "N", "Number of samples (parts of curve on mesh)", GH_ParamAccess.item, 1000);
            pManager.AddBooleanParameter("Reverse", "R", "If true will calculate the descending and climbing trajectories", GH_ParamAccess.item, false);
            pManager.AddNumberParameter("Epsilon", "E", "A relative tolerance ", GH_ParamAccess.item, 1E-9);
        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddCurveParameter("Curves", "C", "Curve approximation of field line through P", GH_ParamAccess.list);
        }

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        /// <param name="DA">The DA object is used to retrieve from inputs and store in outputs.</param>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // Inputs
            Mesh mesh = null;
            if (!DA.GetData(0, ref mesh)) { return; };
            // The box is used only to size the join tolerance. Passing false asks for a fast box
            // rather than a tight one.
            BoundingBox box = mesh.GetBoundingBox(false);
            // One ten-thousandth of the box diagonal, so the allowed join gap grows with the mesh.
            // For example, a diagonal of 50 gives 0.005.
            double joinTolerance = box.Diagonal.Length / 10000;

            List<Vector3d> lst_vectors = new List<Vector3d>();
            if (!DA.GetDataList(1, lst_vectors)) { return; };
            // Each vector belongs to the vertex with the same index, so a count mismatch stops
            // with an error and no output.
            if (lst_vectors.Count != mesh.Vertices.Count)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "the number of vectors must be equal to the number of vertices of the mesh");
                return;
            }


            List<Point3d> lst_points = new List<Point3d>();
            if (!DA.GetDataList(2, lst_points)) { return; };

            int numberOfItterations = 1000;
            DA.GetData(3, ref numberOfItterations);

            bool reverse = false;
            Component = this;
            GrasshopperDocument = OnPingDocument();
            int indexOfToggleButtonReverseParam = 4;
            // The toggle helper runs only while nothing is wired into Reverse, so a connected
            // source is left alone.
            if (Component.Params.Input[indexOfToggleButtonReverseParam].SourceCount == 0)
            {
                InputTools.ToggleButton(ref Component, ref GrasshopperDocument, indexOfToggleButtonReverseParam, 11, reverse);
            }
            DA.GetData(indexOfToggleButtonReverseParam, ref reverse);

            double epsilon = 1E-9;
            DA.GetData(5, ref epsilon);

            // Fixed at 10, the same limit the Points input description states. It is passed to
            // every trace.
            double dMax = 10.0;

            // One cutter serves both directions. The direction comes from which vector array is
            // passed to CurveFollowingField.
            ELDEREX.MeshCutter mc = new ELDEREX.MeshCutter(mesh, epsilon);
            GH_Curve[] curves = new GH_Curve[lst_points.Count];

            Vector3d[] tab_vectors = lst_vectors.ToArray();
            Vector3d[] tab_vectors_reversed = new Vector3d[tab_vectors.Length];
            // Vector3d is a value type, so reversing the local copy v negates it without changing
            // tab_vectors. For example, (1,0,2) is stored as (-1,0,-2).
            for (int i = 0; i < tab_vectors.Length; i++)
            {
                Vector3d v = tab_vectors[i];
                v.Reverse();
                tab_vectors_reversed[i] = v;
            }


            // mc and both vector arrays are shared by all iterations. Each iteration writes only
            // curves[i].
            Parallel.For(0, (lst_points.Count), i =>
            {
                Curve curve = new PolylineCurve(mc.CurveFollowingField(tab_vectors, lst_points[i], dMax, numberOfItterations, 100, 0.25));
                if (reverse)
                {
                    Curve curvebis = new PolylineCurve(mc.CurveFollowingField(tab_vectors_reversed, lst_points[i], dMax, numberOfItterations, 100, 0.25));
                    // With preserveDirection set to true, JoinCurves will not flip pieces to make
                    // them meet, so curvebis is reversed first to run end-to-start with curve.
                    // Only the first joined result is kept, and an empty result leaves the slot
                    // null.
                    if (curve.IsValid && curvebis.IsValid)
                    {
                        curvebis.Reverse();
                        var joinedcurves = Curve.JoinCurves(new List<Curve>() { curve, curvebis }, joinTolerance, true);
                        if (joinedcurves.Length != 0)
                        {
                            curves[i] = new GH_Curve(joinedcurves[0]);
                        }
                        return;
                    }
                    else if (curvebis.IsValid && (!curve.IsValid))
                    {
                        curvebis.Reverse();
                        curves[i] = new GH_Curve(curvebis);
                        return;
                    }
                    else if (curve.IsValid && (!curvebis.IsValid))
                    {
                        curves[i] = new GH_Curve(curve);
                        return;
                    }
                }
                else if (curve.IsValid)
                {
                    curves[i] = new GH_Curve(curve);
                    return;
                }
            });
            // curves keeps the input point order, and null slots remain for points with no valid
            // trace.
            DA.SetDataList(0, curves);
        }

        /// <summary>
        /// Provides an Icon for the component.
        /// </summary>
        protected override System.Drawing.Bitmap Icon => Nautilus.Properties.Resources.MeshFlowVectorComponent;

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid => new Guid("241E6D44-DEDE-4573-85BF-46758F0E11C9");
    }
}
