using System;
using System.Collections.Generic;
using System.Linq;
using Grasshopper.Kernel;
using ELDEREX;
using Rhino.Geometry;
using Grasshopper.Kernel.Types;
using Nautilus.Properties;
using System.Drawing;
using Grasshopper;
using Grasshopper.Kernel.Parameters;

namespace Nautilus.CurveOnMesh
{
    /// <summary>
    /// Class PathsOnLinesNetworkComponent
    /// </summary>
    public class PathsOnLinesNetworkComponent : GH_Component
    {
        /// <summary>
        /// Initializes a new instance of the PathsOnLinesNetworkComponent class.
        /// </summary>
        public PathsOnLinesNetworkComponent()
          : base("Paths From Lines", "Paths",
              "This tools connects lines from a Network of lines with some restrictions like it was discussed here https://discourse.mcneel.com/t/line-fill-pattern-with-restrictions/182690/",
              "Nautilus", "Curve")
        {
        }

        /// <summary>
        /// Note if this component must be exposed
        /// </summary>
        public override GH_Exposure Exposure
        {
            get
            {
                return GH_Exposure.secondary;
            }
        }

        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddLineParameter("Lines", "L", "List of lines", GH_ParamAccess.list);
            pManager.AddIntegerParameter("Max Segments", "N", "Maximum number of segments [1 inf[", GH_ParamAccess.item, 10);
            pManager.AddIntegerParameter("Max Connections", "M", "Maximum number of connections on one points [1 inf[", GH_ParamAccess.item, 1);
            pManager.AddAngleParameter("Min Angle", "Min", "Minimum angle to accept the next line", GH_ParamAccess.item, 0.0);
            pManager.AddAngleParameter("Max Angle", "Max", "Maximum angle to accept the next line", GH_ParamAccess.item, 180.0);
            pManager.AddNumberParameter("Tolerance", "T", "Tolerance", GH_ParamAccess.item, 0.01);
            pManager.AddIntegerParameter("Seed", "S", "Seed", GH_ParamAccess.item, 1);
        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddCurveParameter("Polylines", "P", "Polyline as list", GH_ParamAccess.list);
        }

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        /// <param name="DA">The DA object can be used to retrieve data from input parameters and
        /// to store data in output parameters.</param>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            var crvs = new List<Rhino.Geometry.Line>();
            if (!DA.GetDataList(0, crvs)) return;

            // If the input is left alone, its registered default of 10 replaces this value.
            int maximumNumberSegments = 1;
            DA.GetData(1, ref maximumNumberSegments);
            // Values below 1 are raised to 1, so 0 or a negative count becomes 1.
            maximumNumberSegments = Math.Max(1, maximumNumberSegments);

            // If the input is left alone, its registered default of 1 replaces this value.
            int maximumNumberConnections = 2;
            DA.GetData(2, ref maximumNumberConnections);
            // This is clamped the same way: at least one connection per point.
            maximumNumberConnections = Math.Max(1, maximumNumberConnections);

            double minAngle = 0.0;
            DA.GetData(3, ref minAngle);
            // An angle input can be set to degrees. Converting here means MakePathsOnTopology
            // always receives radians, so 90 becomes about 1.5708.
            if ((Params.Input[3] as Param_Number).UseDegrees) minAngle = Rhino.RhinoMath.ToRadians(minAngle);

            double maxAngle = Math.PI;
            DA.GetData(4, ref maxAngle);
            // This uses the same degree-to-radian rule as the minimum angle.
            if ((Params.Input[4] as Param_Number).UseDegrees) maxAngle = Rhino.RhinoMath.ToRadians(maxAngle);

            double tolerance = 0.01;
            DA.GetData(5, ref tolerance);

            int seed = 1;
            DA.GetData(6, ref seed);

            // Tolerance must be strictly positive. Zero or negative stops with a warning before
            // any topology is built.
            if (tolerance <= 0.0)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Tolerance can't be null or negative");
                return;
            }

            // These four containers start empty and are filled by LineTopology through ref. They
            // are then passed together to MakePathsOnTopology.
            List<Rhino.Geometry.Point3d> points = new List<Rhino.Geometry.Point3d>();
            DataTree<int> pointLineIndex = new DataTree<int>();
            DataTree<int> lineLinskedIndex = new DataTree<int>();
            DataTree<int> lineInformation = new DataTree<int>();
            ELDEREX.CurveTools.LineTopology(crvs, tolerance, ref points, ref pointLineIndex, ref lineLinskedIndex, ref lineInformation);

            // The seed, the segment limit, the connection limit and the angle range in radians all
            // pass straight through to TopologyTools.
            Tuple<List<Polyline>, DataTree<int>> contours = TopologyTools.MakePathsOnTopology(points, pointLineIndex, lineLinskedIndex,
                lineInformation, maximumNumberSegments, minAngle, maxAngle, maximumNumberConnections, seed);

            // Only the polylines in Item1 are sent to the output.
            DA.SetDataList(0, contours.Item1);
        }

        /// <summary>
        /// Provides an Icon for the component.
        /// </summary>
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Resources.PathsFromLines;
            }
        }

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("A764AC8E-5BA3-4B35-9CA0-338D8DF41B6E"); }
        }
    }
}
