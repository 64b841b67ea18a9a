/*
 * Finds a single geodesic between two points on a mesh with GeodesicPath.GeodesicPointToPointNaive
 * and outputs the curve with its length. The mesh and both points are required, and the solve
 * returns early without output if any is missing. Iterations and tolerance are raised to lower
 * bounds before they configure the path object. The search distance is derived from the mesh's
 * size rather than from an input. A curve is output only when it is non-null and valid.
 */
using Grasshopper.Kernel;
using ELDEREX;
using Rhino.Geometry;
using System;
using System.Drawing;

namespace Nautilus
{
    public class GeodesicPointToPointComponent : GH_Component
    {
        public GeodesicPointToPointComponent()
          : base("Geodesic Point To Point", "GeodesicPtToPt",
              "Calculate a geodesic from a point to another point with a naive method, output only one geodesic that is not always the shortest. This algorithm stops at naked edges",
              "Nautilus", "CurveOnMesh")
        {
        }

        public override GH_Exposure Exposure => GH_Exposure.primary;

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddMeshParameter("Mesh", "M", "Mesh", GH_ParamAccess.item);
            pManager.AddPointParameter("Point From", "Pfrom", "Departure point", GH_ParamAccess.item);
            pManager.AddPointParameter("Point To", "Pto", "Arrivale point", GH_ParamAccess.item);
            pManager.AddBooleanParameter("SmoothMesh", "S", "Tell if angle is from smooth mesh or face normal", GH_ParamAccess.item, true);
            pManager.AddIntegerParameter("iterations", "N", "Number of iterations", GH_ParamAccess.item, 20);
            pManager.AddNumberParameter("Tolerance", "T", "Tolerance", GH_ParamAccess.item, 0.01);
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddCurveParameter("Path", "P", "Geodesic path as a polyline", GH_ParamAccess.item);
            pManager.AddNumberParameter("Length", "L", "Geodesic path length", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            Mesh mesh = null;

            if (!DA.GetData(0, ref mesh)) return;
            Point3d pt1 = Point3d.Origin;
            if (!DA.GetData(1, ref pt1)) return;
            Point3d pt2 = Point3d.Origin;
            if (!DA.GetData(2, ref pt2)) return;

            bool smoothMesh = true;
            DA.GetData(3, ref smoothMesh);

            int iterations = 20;
            DA.GetData(4, ref iterations);
            // Forces at least one iteration, so 0 or -5 becomes 1.
            iterations = Math.Max(1, iterations);

            double tolerance = 0.01;
            DA.GetData(5, ref tolerance);
            // Keeps tolerance positive, so 0 or a negative value becomes 1e-8.
            tolerance = Math.Max(1e-8, tolerance);

            GeodesicPath geodesic = new GeodesicPath(mesh, smoothMesh);
            geodesic.NumberOfDivisions = 20;
            geodesic.NumberOfIterations = iterations;
            geodesic.Precision = tolerance;
            // Allows a path up to twice the bounding box diagonal. For a 3 by 4 by 0 box, the
            // diagonal is 5 and the limit is 10. GetBoundingBox(false) asks for the quick,
            // non-exact box.
            geodesic.MaximumDistance = mesh.GetBoundingBox(false).Diagonal.Length * 2.0;
            Curve geo = geodesic.GeodesicPointToPointNaive(pt1, pt2);
            // A null or invalid result leaves both outputs empty. GetLength is only called on a
            // curve that passed this check.
            if (geo != null && geo.IsValid)
            {
                DA.SetData(0, geo);
                DA.SetData(1, geo.GetLength());
            }
        }

        protected override System.Drawing.Bitmap Icon => Properties.Resources.GeodesicPointToPointComponent;

        public override Guid ComponentGuid => new Guid("9DFC9246-579A-4811-BFF7-87E4AF47283E");
    }
}
