/*
 * Derives the shared topology of a set of closed curve cells. SolveInstance reads the cells and a
 * tolerance and calls TopologyTools.TopologyOfConnectedCurveCells once. It writes the six out
 * results straight to the six outputs: points, points per face, edge curves, points per edge,
 * edges per face and faces per edge.
 */
using System;
using System.Collections.Generic;
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Rhino.Geometry;
using ELDEREX;

namespace Nautilus
{
    public class TopologyFromConnectedClosedPolylineComponent : GH_Component
    {
        public TopologyFromConnectedClosedPolylineComponent()
            : base("Topology From Connected Closed Polycurves", "TopoCells",
                  "Output the topology of connected cells, don't use it with more than 10 000 cells, use the Topology Of Dual Mesh",
                  "Nautilus", "Topology")
        {
        }

        public override GH_Exposure Exposure => GH_Exposure.primary;

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddCurveParameter("Cells", "C", "Cells as Polycurve/Polyline", GH_ParamAccess.list);
            pManager.AddNumberParameter("Tolerance", "T", "Tolerance", GH_ParamAccess.item, 0.01);
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddPointParameter("Points", "P", "Points", GH_ParamAccess.list);
            // Outputs 1 and 3 share the name "Points Index" and are told apart only by their
            // nicknames, FP and EP.
            pManager.AddIntegerParameter("Points Index", "FP", "Point index for each Face/Branch of DataTree", GH_ParamAccess.tree);
            pManager.AddCurveParameter("Edges", "E", "Edges as curves", GH_ParamAccess.list);
            pManager.AddIntegerParameter("Points Index", "EP", "Point index for each Edge/Curve of DataTree", GH_ParamAccess.tree);
            pManager.AddIntegerParameter("Edge Index Per Face", "FE", "Edge Index for each Face", GH_ParamAccess.tree);
            pManager.AddIntegerParameter("Edge Face", "EF", "Face Index for each Edge", GH_ParamAccess.tree);

        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            //Inputs
            List<Curve> cells = new List<Curve>();
            // With no cells, the solve stops before any topology is computed.
            if (!DA.GetDataList(0, cells)) { return; }

            double tolerance = 0.01;
            // The tolerance is passed unchanged; it is not clamped or checked for sign here.
            DA.GetData(1, ref tolerance);

            //Calculations
            TopologyTools.TopologyOfConnectedCurveCells(cells, tolerance, 
                out List<Point3d> points, out DataTree<int> branchPointsTree,
                out List<Curve> edges, out DataTree<int> edgePointsTree, 
                out DataTree<int> edgesPerFaceTree, out DataTree<int> facesPerEdgeTree);

            //Outputs
            DA.SetDataList(0, points);
            // Tree outputs keep the branch layout produced by TopologyOfConnectedCurveCells, with
            // one branch per face or per edge as the output descriptions state.
            DA.SetDataTree(1, branchPointsTree);
            DA.SetDataList(2, edges);
            DA.SetDataTree(3, edgePointsTree);
            DA.SetDataTree(4, edgesPerFaceTree);
            DA.SetDataTree(5, facesPerEdgeTree);
        
        }

        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Properties.Resources.TopologyFromConnectedClosedPolylineComponent;
            }
        }

        public override Guid ComponentGuid => new Guid("BC5A0A25-80F9-4A87-9A1A-D9B1930B9D92");
    }
}
