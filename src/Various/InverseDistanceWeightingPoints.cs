/*
 * Wraps a point-based interpolation as a Grasshopper component. It reads reference points, a
 * search radius, a power, query points and a parallel flag, then passes them to
 * InverseDistanceWeighting.InverseDistanceWeighting_Cloud and writes that result to the single
 * output. Power is clamped before the call, while the radius and both point lists go through
 * unchanged. Nothing is kept between solves.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Grasshopper.Kernel;
using ELDEREX;
using Rhino.Geometry;

namespace Nautilus.Various
{
    public class InverseDistanceWeightPointCloudComponent : GH_Component
    {
        public InverseDistanceWeightPointCloudComponent() 
            : base("Inverse Distance Weighting of points",
                  "InvDistPoints",
                  "Inverse Distance Weighting of points habing a 1 weight https://en.wikipedia.org/wiki/Inverse_distance_weighting",
                  "Nautilus",
                  "Various")
        {
        }

        public override GH_Exposure Exposure => GH_Exposure.quarternary;

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddPointParameter("Points", "Pr", "List of points that have a 1 weight", GH_ParamAccess.list);
            pManager.AddNumberParameter("Radius", "Radius", "Radius of search for nearby points > 1", GH_ParamAccess.item, 1);
            pManager.AddNumberParameter("Power", "Pw", "Power [0.01, 100]", GH_ParamAccess.item, 1);
            pManager.AddPointParameter("Grid", "Pg", "List of points on wich an interpolated weight is searched", GH_ParamAccess.list);
            pManager.AddBooleanParameter("Parallel", "P", "If true parallel calculation", GH_ParamAccess.item, true);
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddVectorParameter("Vectors", "Vp", "Vector for each point", GH_ParamAccess.tree);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            List<Point3d> referencePoints = new List<Point3d>();
            // GetDataList returns false when the input has no data, so the solve stops with no
            // output set.
            if (!DA.GetDataList(0, referencePoints))
            {
                return;
            }

            double radius = 1;
            // If reading fails the default 1 stays, and the radius is passed on without any range
            // check.
            DA.GetData(1, ref radius);

            double power = 1;
            DA.GetData(2, ref power);
            // Keeps the power in [0.01, 100]: 0 becomes 0.01, 250 becomes 100, and 2 stays 2.
            power = Math.Min(100, Math.Max(0.01, power));

            List<Point3d> queryPoints = new List<Point3d>();
            if (!DA.GetDataList(3, queryPoints))
            {
                return;
            }

            bool parallel = true;
            DA.GetData(4, ref parallel);

            // The argument order here is reference points, power, radius, query points, parallel.
            // This differs from the input order, so keep it in step with the callee when either
            // side changes.
            DA.SetDataList(0, InverseDistanceWeighting.InverseDistanceWeighting_Cloud(referencePoints, power, radius, queryPoints, parallel));
        }

        protected override System.Drawing.Bitmap Icon => Properties.Resources.InverseDistanceWeightingPoints;

        public override Guid ComponentGuid => new Guid("6BFD9B2E-6390-465E-84E8-7D48DED25A1C");
    }
}
