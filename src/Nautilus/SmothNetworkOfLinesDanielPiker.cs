using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using Rhino.Geometry;
using ELDEREX;

namespace Nautilus
{
    /// <summary>
    /// Passes lines, optional fixed points, level and tolerance to
    /// CurveTools.SmoothNetworkOfLinesDanielPiker without any range checks.
    /// </summary>
    public class SmoothNetworkOfLinesDanielPikerComponent : GH_Component
    {
        public SmoothNetworkOfLinesDanielPikerComponent()
          : base("Smooth Network Of Lines by Daniel Piker", "SmoothNetwork",
              "Smooth a network of lines using Daniel Piker tool", "Nautilus", "Curve")
        {
        }

        public override GH_Exposure Exposure => GH_Exposure.primary;
        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddLineParameter("Lines", "L", "Lines", GH_ParamAccess.list);
            pManager.AddPointParameter("Points", "P", "Fixed Points (not mandatory)", GH_ParamAccess.list);
            pManager.AddIntegerParameter("Level", "Lr", "The number of subdividing iterations", GH_ParamAccess.item, 1);
            pManager.AddNumberParameter("Tolerance", "T", "Tolerance", GH_ParamAccess.item, 0.01);
            // Fixed points may be left unwired.
            pManager[1].Optional = true;
        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddCurveParameter("SmoothedPolylines", "S", "Smoothed polylines", GH_ParamAccess.list);
        }

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        /// <param name="DA">The DA object can be used to retrieve data from input parameters and
        /// to store data in output parameters.</param>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            List<Line> lines = new List<Line>();
            if (!DA.GetDataList(0, lines)) return;

            List<Point3d> points = new List<Point3d>();

            // The result is ignored, so with nothing wired an empty list is passed on.
            DA.GetDataList(1, points);

            int subdiv = 1;
            DA.GetData(2, ref subdiv);
            // Applies only if GetData yields nothing; an unwired input returns its registered
            // default of 0.01.
            double distance = 0.001;
            DA.GetData(3, ref distance);

            List<Polyline> plines = CurveTools.SmoothNetworkOfLinesDanielPiker(lines, points, subdiv, distance);

            DA.SetDataList(0, plines);
        }

        /// <summary>
        /// Provides an Icon for the component.
        /// </summary>
        protected override System.Drawing.Bitmap Icon => Properties.Resources.SmoothNetworkOfLinesDanielPikerComponent;

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid => new Guid("A23C2385-8AA6-4A0B-94CE-C138EC86203D");
    }
}
