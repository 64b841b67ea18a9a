using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;
using Grasshopper.Kernel;
using VoronoiLib;
using Grasshopper;

namespace Nautilus
{
    /// <summary>
    /// Builds 2D Voronoi cells from points flattened onto the XY plane.
    /// </summary>
    public class VoronoiComponent : GH_Component
    {
        public VoronoiComponent()
          : base("Voronoi from 2D points", "Voronoi2D",
              "Voronoi using Delaunay Bowyer–Watson algorithm", "Nautilus", "Curve")
        {
        }

        public override GH_Exposure Exposure => GH_Exposure.secondary;
        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddPointParameter("Points", "P", "List of points that will be projected on XY plane, Warning will not work well if duplicates points", GH_ParamAccess.list);
        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddPointParameter("Points used", "P", "Points used", GH_ParamAccess.list);
            pManager.AddCurveParameter("Voronoi cells", "C", "Voronoi Cells", GH_ParamAccess.list);
        }

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        /// <param name="DA">The DA object can be used to retrieve data from input parameters and
        /// to store data in output parameters.</param>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            List<Point3d> pts = new List<Point3d>();
            if (!DA.GetDataList(0, pts)) return;

            // Each point is projected to z = 0 and duplicates are removed. Point3d equality is
            // exact, so points that are only nearly equal are all kept.
            var set = new HashSet<Point3d>();
            for (int i = 0; i < pts.Count; i++)
                set.Add(new Point3d(pts[i].X, pts[i].Y, 0));
            
            // The HashSet is not modified between the two ToList calls, so Points used lists the
            // points in the same order they are given to GetVoronoiCells. That order is not the
            // input order.
            DA.SetDataList(0, set.ToList());
            DA.SetDataList(1, DelaunayUtils.GetVoronoiCells(set.ToList()));
        }

        /// <summary>
        /// Provides an Icon for the component.
        /// </summary>
        protected override System.Drawing.Bitmap Icon => Properties.Resources.VoronoiComponent;

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid => new Guid("B67C946E-586F-44D9-80D9-4048DD48C149");
    }
}
