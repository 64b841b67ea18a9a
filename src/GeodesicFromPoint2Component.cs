/*
 * Traces a geodesic polyline on a mesh from a start point in a given direction for a given length,
 * using a GeodesicPath object. Only the mesh is required. The point, direction, length, smoothing
 * flag, point cap and naked-edge flag all fall back to defaults. The path object is configured
 * first and then asked for the curve. Unlike the other from-point component, this one exposes the
 * stop-on-naked-edge setting as an input.
 */
using Grasshopper.Kernel;
using ELDEREX;
using Rhino.Geometry;
using System;
using System.Drawing;

namespace Nautilus
{
    public class GeodesicFromPoint2Component : GH_Component
    {
        public GeodesicFromPoint2Component()
          : base("Geodesic Curve From Point", "Geodesic2",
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
            pManager.AddBooleanParameter("StopOnNakedEdge", "E", "If true it will stopped on naked edge", GH_ParamAccess.item, true);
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
            // Passed to the GeodesicPath constructor, where it chooses between smooth-mesh and
            // face normals for the angle.
            bool smoothMesh = true;
            int maxPoints = 10000;
            bool stopOnNakedEdge = true;

            if (!DA.GetData(0, ref mesh)) return;
            DA.GetData(1, ref point);
            DA.GetData(2, ref direction);
            DA.GetData(3, ref distance);
            DA.GetData(4, ref smoothMesh);
            DA.GetData(5, ref maxPoints);
            DA.GetData(6, ref stopOnNakedEdge);

            GeodesicPath geodesic = new GeodesicPath(mesh, smoothMesh);
            // Division and iteration counts are fixed at 20 here rather than exposed as inputs.
            geodesic.NumberOfDivisions = 20;
            geodesic.NumberOfIterations = 20;
            // The Length input becomes MaximumDistance and the MaxPoints input becomes
            // NumberOfSegments. No clamping is applied, so they reach GeodesicPath exactly as the
            // user entered them.
            geodesic.MaximumDistance = distance;
            geodesic.NumberOfSegments = maxPoints;
            // Set before GeodesicCurve is called, so the trace uses it. With the default true, the
            // naked-edge setting is explicitly on.
            geodesic.StopOnNakedEdge = stopOnNakedEdge;

            // The curve returned by GeodesicCurve is output as is, with no null or validity check
            // here.
            DA.SetData(0, geodesic.GeodesicCurve(point, direction));
        }

        protected override System.Drawing.Bitmap Icon => Properties.Resources.GeodesicFromPointComponent;

        public override Guid ComponentGuid => new Guid("585AB5C4-05E1-42B1-A481-8E315E665AF5");
    }
}
