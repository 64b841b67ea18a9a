using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using ELDEREX;
using ELDEREX.Cloud;
using Nautilus.Properties;
using Rhino.Geometry;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.Threading.Tasks;

namespace Nautilus.Populate
{
    /// <summary>
    /// Fills a closed mesh with points about r apart. It scatters random candidates in the bounding
    /// box, thins them to spacing r, then keeps those inside the mesh.
    /// </summary>
    public class PoissonDiskVolumeComponent : GH_Component
    {
        public PoissonDiskVolumeComponent() : base("Points in Volume",
            "PointVolume",
            "Description",
            "Nautilus", "xTest")
        {
        }

        public override GH_Exposure Exposure
        {
            get
            {
                return GH_Exposure.secondary;
            }
        }
        #region Inputs and Outputs
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddGeometryParameter("Geometry", "G", "Geometry ", GH_ParamAccess.item);

            pManager.AddNumberParameter("Radius", "R", "Radius for point sampling, all points will be at more than radius from each other", GH_ParamAccess.item, 1);

            pManager.AddIntegerParameter("N", "Number", "If number of points not Zero, ,the  tool will try to output the numbver of points", GH_ParamAccess.item, 0);

            pManager.AddIntegerParameter("limit", "limit", "Maximum number of points, you can augment it but it could be long!", GH_ParamAccess.item, 100000);

            pManager.AddIntegerParameter("coeff", "coeff", "coeff [1? 100@] TO REMOVE", GH_ParamAccess.item, 30);

        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddPointParameter("Points", "Points", "Points", GH_ParamAccess.list);
        }

        #endregion

        #region Algorithm
        protected override void SolveInstance(IGH_DataAccess DA)
        {

            #region get Inputs
            IGH_GeometricGoo geometry = null;
            if (!DA.GetData(0, ref geometry))
                return;
            Mesh M = null;
            if (!GH_Convert.ToMesh(geometry, ref M, GH_Conversion.Both))
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Not possible to convert geometry to mesh");
                return;
            }
            // The inside test needs a closed mesh, so an open one stops the solution instead of
            // returning box points.
            if (!M.IsClosed)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Mesh is not closed");
                return;
            }
            double r = 1;
            DA.GetData(1, ref r);
            int number = 0;
            DA.GetData(2, ref number);
            int nLimit = 100000;
            DA.GetData(3, ref nLimit);
            int nCoef = 30;
            DA.GetData(4, ref nCoef);
            #endregion

            var boundingBox = M.GetBoundingBox(true);
            double totalVolume = boundingBox.Volume; // Total bounding volume

            // Caps the expected count near nLimit by enlarging r. For example, a box of volume
            // 1000 with r = 0.1 gives 1 000 000 cells. With nLimit 100 000, r becomes
            // (1000/100000)^0.333, about 0.216.
            if ((int)( totalVolume / (r*r*r)) > nLimit)
            {
                r = Math.Pow(totalVolume / nLimit, 0.333);
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Limit of points reaches, Radius changed to " + r.ToString());
            }


            int nPoints = (int)(boundingBox.Volume / (r  * r * r)) ; // Assuming cubic volume partitions
            // Candidates per cell. With about 100 000 cells and coeff 30, roughly 3 000 000 random
            // points are scattered before thinning.
            nPoints *= nCoef;
            // Grid size and helper variables
            Box BOX = new Box(boundingBox);

            // Populate points in the bounding box
            Point3d[] pointsInBox = Point3dTools.FastPopulateBox(BOX, nPoints);

            // Use an RTree to remove points that are too close to each other
            List<Point3d> pointsInBoxAtGoodDistance = Point3dTools.ThinPoissonPointsWithRTree(pointsInBox, r);

            // Check if points are inside the mesh and collect them
            double tol = r / 1000;
            ConcurrentBag<Point3d> pointsInBoxAtGoodDistanceInside = new ConcurrentBag<Point3d>();

            // ConcurrentBag keeps no order, so the output order can differ between runs.
            Parallel.For(0, pointsInBoxAtGoodDistance.Count, j =>
            {
                // The tolerance follows the radius. For example, r = 1 gives 0.001.
                if (M.IsPointInside(pointsInBoxAtGoodDistance[j], tol, true))
                    pointsInBoxAtGoodDistanceInside.Add(pointsInBoxAtGoodDistance[j]);
            });

            DA.SetDataList(0, pointsInBoxAtGoodDistanceInside);
        }
        #endregion

        #region Icon and Guid
        /// <summary>
        /// Provides an Icon for every component that will be visible in the User Interface.
        /// Icons need to be 24x24 pixels.
        /// </summary>
        protected override Bitmap Icon
        {
            get
            {
                return Resources.NewComponent;
            }
        }

        /// <summary>
        /// Each component must have a unique Guid to identify it. 
        /// It is vital this Guid doesn't change otherwise old ghx files 
        /// that use the old ID will partially fail during loading.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("76BCE788-2333-4262-A53B-4D37D0B5F386"); }
        }
        #endregion
    }
}
