/*
 * Traces a polyline over a mesh for each start point, following a scalar field downhill, and
 * optionally joins it with the uphill trace from the same point. The output is one curve per start
 * point. SolveInstance reads the inputs and builds one ELDEREX.MeshCutter for the forward
 * direction. When Reverse is on, it also gives a second cutter the weights with its reverse flag
 * set. The traces run in Parallel.For, and each iteration writes only its own slot of a shared
 * array, so output order matches the input points. A point whose traces give no valid curve leaves
 * a null slot.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading.Tasks;

namespace Nautilus
{
    public class MeshFlowGradientComponentObsolete : GH_Component
    {
        /// <summary>
        /// Document and component handles are reassigned on every solve and passed by reference to
        /// InputTools.ToggleButton. Nothing else in the class reads them.
        /// </summary>
        private GH_Document GrasshopperDocument;
        private IGH_Component Component;

        /// <summary>
        /// Initializes a new instance of the MeshFlowGradientComponentObsolete class.
        /// </summary>
        public MeshFlowGradientComponentObsolete() : base("Flow on Mesh along Scalar Gradient", "MeshFlowGradient", "Compute trajectory of particle staying on a mesh and following the direction of steepest descent of a scalar field, weights are on each vertex of the mesh (doesn't work well when departure points are on a mesh vertex)", "Nautilus", "CurveOnMesh")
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
            // Optional. If the count differs from the mesh vertex count, the list is never given
            // to the forward cutter, so that cutter keeps whatever weighting MeshCutter starts
            // with.
            pManager.AddNumberParameter("Weights", "Wv", "A Weight for each Vertex of the mesh, if not it will be the Z", GH_ParamAccess.list);
            pManager[1].Optional = true;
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

            List<double> lst_WeightsVertices = new List<double>();
            // There is no early return here because Wv is optional. An empty list simply fails the
            // count check further down.
            DA.GetDataList(1, lst_WeightsVertices);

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
            // every trace and is not exposed as an input.
            double dMax = 10.0;

            ELDEREX.MeshCutter mc = new ELDEREX.MeshCutter(mesh, epsilon);
            // Weights are applied only when there is exactly one per vertex. For example, 500
            // weights on a 501-vertex mesh are ignored for the forward trace, and no message is
            // posted.
            if (lst_WeightsVertices.Count == mesh.Vertices.Count)
            {
                mc.SetWeightsOnMesh(lst_WeightsVertices, false);
            }

            // Built even when Reverse is false, but only used inside the reverse branch of the
            // loop.
            ELDEREX.MeshCutter mc_reversed = new ELDEREX.MeshCutter(mesh, epsilon);
            if (reverse)
            {
                mc_reversed.SetWeightsOnMesh(lst_WeightsVertices, true);
            }

            GH_Curve[] curves = new GH_Curve[lst_points.Count];

            // mc and mc_reversed are shared by all iterations. Each iteration writes only
            // curves[i], so no two iterations write the same slot.
            Parallel.For(0, (lst_points.Count), i =>
            {
                Curve curve = new PolylineCurve(mc.CurveFollowingDrainDirection(lst_points[i], numberOfItterations, dMax));
                if (reverse)
                {
                    Curve curvebis = new PolylineCurve(mc_reversed.CurveFollowingDrainDirection(lst_points[i], numberOfItterations, dMax));
                    // When both traces are valid, curvebis is reversed before joining, so it runs
                    // opposite to the way it was traced. Only the first curve JoinCurves returns
                    // is kept. If joining returns nothing, the slot stays null.
                    if (curve.IsValid && curvebis.IsValid)
                    {
                        curvebis.Reverse();
                        var joinedcurves = Curve.JoinCurves(new List<Curve>() { curve, curvebis });
                        if (joinedcurves.Length != 0)
                        {
                            curves[i] = new GH_Curve(joinedcurves[0]);
                        }
                        return;
                    }
                    else if (curve.IsValid)
                    {
                        curves[i] = new GH_Curve(curve);
                        return;
                    }
                    else if (curvebis.IsValid)
                    {
                        curves[i] = new GH_Curve(curvebis);
                        return;
                    }
                }
                else if (curve.IsValid)
                {
                    curves[i] = new GH_Curve(curve);
                    return;
                }
            });
            // curves keeps the input point order, and null slots remain for points that produced
            // no valid trace.
            DA.SetDataList(0, curves);
        }

        /// <summary>
        /// Provides an Icon for the component.
        /// </summary>
        protected override System.Drawing.Bitmap Icon => Nautilus.Properties.Resources.MeshGradientFlowComponent;

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid => new Guid("B230B6BE-1AC2-44C7-9474-29FBFCA4D464");
    }
}
