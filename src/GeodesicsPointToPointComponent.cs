/*
 * Computes several geodesics between two points through GeodesicPath.GeodesicsFromPointToPoint. It
 * outputs the shortest one with its length, together with every curve found. The three geometry
 * inputs are required. Divisions, iterations and tolerance are clamped, then copied into the path
 * object with the middle-angle flag and a size-based distance limit. Lengths are measured once per
 * curve and sorted together with a copy of the curves, so the Ps list keeps the order
 * GeodesicsFromPointToPoint returned.
 */
using Grasshopper.Kernel;
using ELDEREX;
using Rhino.Geometry;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Nautilus
{
    public class GeodesicsPointToPointComponent : GH_Component
    {
        public GeodesicsPointToPointComponent()
          : base("Geodesics Point To Point", "GeodesicPtToPt",
              "Calculate multiple geodesics from a point to another point. This algorithm stops at naked edges",
              "Nautilus", "CurveOnMesh")
        {
        }

        public override GH_Exposure Exposure => GH_Exposure.primary;

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddMeshParameter("Mesh", "M", "Mesh", GH_ParamAccess.item);
            pManager.AddPointParameter("Point From", "Pfrom", "Departure point", GH_ParamAccess.item);
            pManager.AddPointParameter("Point To", "Pto", "Arrival point", GH_ParamAccess.item);
            pManager.AddBooleanParameter("SmoothMesh", "S", "Tell if angle is from smooth mesh or face normal", GH_ParamAccess.item, true);
            pManager.AddIntegerParameter("Divisions", "D", "Number of initials paths on a fan of 360° [8, 1000]", GH_ParamAccess.item, 20);
            pManager.AddIntegerParameter("Iterations", "N", "Maximum number of iterations [0,100]", GH_ParamAccess.item, 20);
            pManager.AddBooleanParameter("MiddleAngle", "M", "If true next path is at middle angle of a fan", GH_ParamAccess.item, false);
            pManager.AddNumberParameter("Tolerance", "T", "Tolerance [1e-8, x]", GH_ParamAccess.item, 0.01);
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddCurveParameter("Path", "P", "Minimum length geodesic", GH_ParamAccess.item);
            pManager.AddNumberParameter("Length", "L", "Geodesic minimum path length", GH_ParamAccess.item);
            pManager.AddCurveParameter("Paths", "Ps", "Geodesics", GH_ParamAccess.list);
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

            int divisions = 20;
            DA.GetData(4, ref divisions);
            // Clamped to 8 through 360. For example, 4 becomes 8 and 500 becomes 360.
            divisions = Math.Max(Math.Min(360, divisions), 8);

            int iterations = 20;
            DA.GetData(5, ref iterations);
            // Clamped to 1 through 100, so 0 becomes 1 and 250 becomes 100.
            iterations = Math.Max(1, Math.Min(100, iterations));

            bool middleAngle = false;
            DA.GetData(6, ref middleAngle);

            double tolerance = 0.01;
            DA.GetData(7, ref tolerance);
            // Only a lower bound applies: anything below 1e-8 becomes 1e-8.
            tolerance = Math.Max(1e-8, tolerance);

            GeodesicPath geodesic = new GeodesicPath(mesh, smoothMesh);
            geodesic.NumberOfDivisions = divisions;
            geodesic.NumberOfIterations = iterations;
            geodesic.UseAngleMiddle = middleAngle;
            geodesic.Precision = tolerance;
            // The path limit is twice the quick bounding box diagonal. A box with a diagonal of 5
            // gives 10.
            geodesic.MaximumDistance = mesh.GetBoundingBox(false).Diagonal.Length * 2.0;

            List<Curve> geodesics = geodesic.GeodesicsFromPointToPoint(pt1, pt2);
            // A null or empty result leaves all three outputs unset.
            if (geodesics != null && geodesics.Count > 0)
            {
                // ToArray makes a separate array, so sorting it does not reorder the geodesics
                // list sent to Ps.
                var arraygeos = geodesics.ToArray();
                double[] lengths = new double[arraygeos.Length];
                for (int i = 0; i < arraygeos.Length; i++) lengths[i] = arraygeos[i].GetLength();
                // Sorts the curve array by its matching lengths in ascending order. For lengths
                // [5.2, 3.1, 4.0], index 0 ends up as the 3.1 curve, which then goes to the P and
                // L outputs.
                Array.Sort(lengths, arraygeos);
                DA.SetData(0, arraygeos[0]);
                DA.SetData(1, lengths[0]);
                DA.SetDataList(2, geodesics);
            }
        }

        protected override System.Drawing.Bitmap Icon => Properties.Resources.GeodesicsPointToPointComponent;

        public override Guid ComponentGuid => new Guid("D9C5853D-E2E7-4E20-B33D-50CCDC02194B");
    }
}
