/*
 * Turns the input geometry into points with GrasshopperTools.GetPointsFromIGH_geometry, using the
 * tolerance input, and then fits a minimum bounding sphere around those points. The points are
 * first checked for flatness with Point3dTools.PlaneThickness. If they are thicker than the
 * tolerance, the sphere is fitted to the vertices of a convex hull mesh, and the fit is retried
 * until it gives a valid sphere or has been tried ten times. If they are flatter than that, the
 * sphere is fitted to the points directly. A valid sphere is output as a surface, as a cage of
 * iso-curves, and with the points that MinimumBoundingSphereIncrement reports as touching it.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;
using System;
using System.Collections.Generic;
using ELDEREX;

namespace Nautilus.Various
{
    /// <summary>
    /// Create a bounding sphere https://discourse.mcneel.com/t/c-welzls-minimum-bounding-sphere/109246/7
    /// </summary>
    public class BoundingSphereComponent : GH_Component
    {
        /// <summary>
        /// Initializes a new instance of the BoundingSphereComponent class.
        /// </summary>
        public BoundingSphereComponent()
          : base("Bounding Sphere", "BoundingSphere", "Create a Bounding Sphere https://discourse.mcneel.com/t/c-welzls-minimum-bounding-sphere/109246/7", "Nautilus", "Various")
        {
        }

        public override GH_Exposure Exposure => GH_Exposure.secondary;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddGeometryParameter("Objects", "Objects", "Objects that will be used", GH_ParamAccess.list);
            // When true, this is passed on as the last argument of GetMinimumBoundingSphere. From
            // the second hull attempt on, SolveInstance forces it to true.
            pManager.AddBooleanParameter("Random", "R", "Random points choice", GH_ParamAccess.item, false);
            // Used in two places: to extract points from the geometry, and as the flatness
            // threshold that decides whether the convex hull path runs.
            pManager.AddNumberParameter("Tolerance", "T", "Tolerance", GH_ParamAccess.item, 0.1);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddSurfaceParameter("Sphere", "S", "Bounding Sphere (hidden)", GH_ParamAccess.item);
            pManager.AddCurveParameter("Cage", "C", "Curves from Bounding Sphere", GH_ParamAccess.list);
            pManager.AddPointParameter("Points", "P", "Points that touch the sphere", GH_ParamAccess.list);
            // Hides the sphere surface preview, so by default only the cage curves and the points
            // are drawn.
            pManager.HideParameter(0);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            var geos = new List<IGH_GeometricGoo>();
            // With no geometry input the component returns and sets no outputs.
            if (!DA.GetDataList(0, geos)) { return; }
            var random = false;
            DA.GetData(1, ref random);
            double tol=0.1;
            DA.GetData(2, ref tol);

            var points = GrasshopperTools.GetPointsFromIGH_geometry(geos,tol);
            Plane plane = default;
            // The plane is passed by ref as PlaneThickness requires, and it is not used
            // afterwards. Only the returned thickness is compared with tol.
            var thickness = Point3dTools.PlaneThickness(points, ref plane);
            var sphere = new Sphere();
            List<Point3d> innerPoints;
            // This branch is for point sets thicker than the tolerance. Flatter sets skip the hull
            // and go straight to the sphere fit.
            if (thickness > tol)
            {
                var ch = new ConvexHullCalculator();
                bool random2 = true;
                int counts = 0;
                // The loop makes at most 10 attempts. It leaves early as soon as the sphere is
                // valid, and if every attempt is invalid the last sphere is kept and checked again
                // below.
                do 
                {

                    Mesh mesh = ch.GenerateHull(points, random2); 
                    var pointsG = new List<Point3d>();
                    foreach (var v in mesh.Vertices)pointsG.Add(v);
                    // Only the hull vertices are passed, not every input point.
                    sphere = MinimumBoundingSphereIncrement.GetMinimumBoundingSphere(pointsG, out innerPoints, 1000000, random);
                    counts++;
                    // counts is at least 1 here, so random is true on every attempt after the
                    // first, whatever the input was.
                    if (counts > 0) { random = true; }
                    if (sphere.IsValid) { break; }
                }
                while (counts < 10);
               
            }
            else
            {
                sphere = MinimumBoundingSphereIncrement.GetMinimumBoundingSphere(points, out innerPoints, 1000000, random);
            }
            // An invalid sphere leaves all outputs unset and only writes a log line.
            if (sphere.IsValid)
            {
                var surface = sphere.ToNurbsSurface();
                var curves = new List<Curve>();
                var uD = surface.Domain(0);
                var vD = surface.Domain(1);
                // u steps 0, 0.1, …, about 1.0, which is 11 values. The bound of 1.001 keeps the
                // last step even though the repeated additions leave it a little below 1. That
                // gives 22 curves.
                for (double u = 0; u < 1.001; u += 0.1)
                {
                    // Direction 1 with a constant parameter from domain 0 gives a curve at fixed
                    // u. The next line gives a curve at fixed v, so the cage is a grid in both
                    // directions.
                    curves.Add(surface.IsoCurve(1, uD.ParameterAt(u)));
                    curves.Add(surface.IsoCurve(0, vD.ParameterAt(u)));                    
                }
                DA.SetData(0, sphere);
                DA.SetDataList(1, curves);
                DA.SetDataList(2, innerPoints);
            }
            else { Tools.LogPrint("Ivalid sphere "); }
        }

        /// <summary>
        /// Provides an Icon for the component.
        /// </summary>
        protected override System.Drawing.Bitmap Icon => Properties.Resources.BoundingSphere;

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid => new Guid("7534F921-BC12-483E-BE0B-91217BD01D75");
    }
}
