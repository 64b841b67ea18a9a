/*
 * Traces a geodesic polyline on a mesh from a start point in a given direction for a given length
 * through a GeodesicPath object. Only the mesh is required, and the other inputs fall back to
 * their defaults. The path object is built with the smoothing flag, given fixed division and
 * iteration counts plus the user's length and point cap, and then asked for the curve.
 * StopOnNakedEdge is never assigned here, so whatever GeodesicPath holds by default applies.
 */
using Grasshopper.Kernel;
using ELDEREX;
using Rhino.Geometry;
using System;
using System.Drawing;

namespace Nautilus
{
    public class GeodesicFromPointComponent : GH_Component
    {
        public GeodesicFromPointComponent()
          : base("Geodesic Curve From Point", "Geodesic",
              "Trace a geodesic path on mesh from a point with a direction and a length",
              "Nautilus", "CurveOnMesh")
        {
        }

        public override GH_Exposure Exposure => GH_Exposure.primary;

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddMeshParameter("Mesh", "M", "Mesh (that will be triangulated)", GH_ParamAccess.item);

            pManager.AddPointParameter("Point", "P", "Departure Point, by default origin", GH_ParamAccess.item, Point3d.Origin);
            pManager.AddVectorParameter("Direction", "V", "Direction of Depature, by default X Axis", GH_ParamAccess.item, Vector3d.XAxis);
            pManager.AddNumberParameter("Length", "L", "Path length", GH_ParamAccess.item, 1.0);
            pManager.AddBooleanParameter("SmoothMesh", "S", "Tell if angle is from smooth mesh or face normal", GH_ParamAccess.item, true);
            pManager.AddIntegerParameter("MaxPoints", "N", "Max number of points", GH_ParamAccess.item, 10000);
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddCurveParameter("Path", "Path", "Path as a polyline", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            Mesh mesh = null;
            Point3d point = Point3d.Origin;
            Vector3d direction = Vector3d.XAxis;
            double distance = 1.0;
            // Given to the GeodesicPath constructor to pick smooth-mesh normals or face normals.
            bool smoothMesh = true;
            int maxPoints = 10000;

            if (!DA.GetData(0, ref mesh)) return;
            DA.GetData(1, ref point);
            DA.GetData(2, ref direction);
            DA.GetData(3, ref distance);
            DA.GetData(4, ref smoothMesh);
            DA.GetData(5, ref maxPoints);

            GeodesicPath geodesic = new GeodesicPath(mesh, smoothMesh);
            // Divisions and iterations are hard-coded at 20.
            geodesic.NumberOfDivisions = 20;
            geodesic.NumberOfIterations = 20;
            // Length maps to MaximumDistance and MaxPoints to NumberOfSegments, both unclamped.
            geodesic.MaximumDistance = distance;
            geodesic.NumberOfSegments = maxPoints;

            // Output without any null or validity check. The setters above must run before this
            // call so that the trace uses them.
            DA.SetData(0, geodesic.GeodesicCurve(point, direction));
        }

        protected override System.Drawing.Bitmap Icon => Properties.Resources.GeodesicFromPointComponent;

        public override Guid ComponentGuid => new Guid("C993E51B-1B1E-4F8B-B92A-1C5766B6E9F1");
    }
}
