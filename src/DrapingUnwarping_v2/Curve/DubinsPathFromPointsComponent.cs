/*
 * Builds a Dubins path through an ordered list of points with one turning radius, and outputs the
 * curves returned by Dubins.DubinsFromPoints as a list. The path is either closed or open with a
 * given final direction. SolveInstance rejects fewer than two points or a non-positive radius with
 * an error before any other work. It then makes sure a toggle feeds the Is Closed input before
 * reading it.
 */
using System;
using System.Collections.Generic;


using Grasshopper.Kernel;
using static ELDEREX.Dubins;

using Rhino.Geometry;

using static ELDEREX.FrameTools;

namespace Nautilus
{
    public class DubinsPathFromPointsComponent : GH_Component
    {
        /// <summary>
        /// Assigned in each solve and passed by ref to InputTools.ToggleButton, which places a
        /// toggle for input 2.
        /// </summary>
        GH_Document GrasshopperDocument;
        IGH_Component Component;
        public DubinsPathFromPointsComponent() : base("Dubins Path From Points", "DubinsPath", "Create a Dubin's path from a list of point, From this Paper \"Three-Dimensional Dubins-Path-Guided Continuous Curvature Path Smoothing\" https://www.mdpi.com/2076-3417/12/22/11336", "Nautilus", "Curve") { }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddPointParameter("Points", "P", "List of points (more than 1)", GH_ParamAccess.list);
            pManager.AddNumberParameter("Radius", "R", "Radius of turn (>0)", GH_ParamAccess.item, 1);
            pManager.AddBooleanParameter("Is Closed", "C", "If true the path will be closed and last Direction will not be used", GH_ParamAccess.item, true);
            pManager.AddVectorParameter("Last Direction", "V", "Direction at end, is Open Path", GH_ParamAccess.item, new Vector3d(1, 0, 0));
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddCurveParameter("Path", "P", "Shortest path through points", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            List<Point3d> points = new List<Point3d>(); if (!DA.GetDataList(0, points)) return;
            // Two points are the minimum, because a single point leaves nothing to join.
            if (points.Count < 2) { AddRuntimeMessage(GH_RuntimeMessageLevel.Blank | GH_RuntimeMessageLevel.Error, "Not enough points provided, at least 2 points"); return; }
            double radius = 1; DA.GetData(1, ref radius);
            if (radius <= 0) { AddRuntimeMessage(GH_RuntimeMessageLevel.Blank | GH_RuntimeMessageLevel.Error, "Radius must be > 0"); return; }
            Component = this;
            GrasshopperDocument = OnPingDocument();
            // add a toogle for selecting Closed path, if closed no need of last direction
            bool Closed = true;
            // The toggle is created only while Is Closed has no source, with Closed (true) as its
            // initial state; once it is connected, later solves skip this step.
            if (Component.Params.Input[2].SourceCount == 0)
            {
                InputTools.ToggleButton(ref Component, ref GrasshopperDocument, 2, 11, Closed);
            }
            DA.GetData(2, ref Closed);
            // Last Direction is read and passed on whether or not the path is closed; the input's
            // description ties it to the open case.
            Vector3d v1final = new Vector3d(1, 0, 0); DA.GetData(3, ref v1final);

            List<Curve> shortestPath = ELDEREX.Dubins.DubinsFromPoints(points, radius, Closed, v1final);
            DA.SetDataList(0, shortestPath);
        }


        public override Guid ComponentGuid => new Guid("F4953CEF-E51F-42E8-874C-3A446AE64DAF");
        protected override System.Drawing.Bitmap Icon => Nautilus.Properties.Resources.DubinsPathFromPointsComponent;
    }
}
