/*
 * Finds a minimum bounding rectangle of geometry projected onto a plane. Input geometry is turned
 * into points with the given tolerance, and those points are moved from the chosen plane into
 * World XY. MinimumBoundingRectangle.FindMinimumBoundingRectangle works on them there, and both
 * returned polylines are moved back to the chosen plane. A centered plane and the two side lengths
 * are then fitted from the second polyline.
 */
using System;
using System.Collections.Generic;

using Grasshopper.Kernel;
using Rhino.Geometry;
using Rhino.Collections;

using Grasshopper.Kernel.Data;
using System.Drawing;
using System.Linq;
using ELDEREX;
using Rhino;
using Grasshopper.Kernel.Types;

namespace Nautilus.Various
{
    public class MinimumBoundingRectangleComponent : GH_Component
    {
        public MinimumBoundingRectangleComponent()
          : base("Minimum Bounding Rectangle", "MinRect",
              "Create a Bounding Rectangle and a 2D convex Hull",
              "Nautilus", "Various")
        {
        }

        public override GH_Exposure Exposure
        {
            get { return GH_Exposure.secondary; }
        }
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddGeometryParameter("Objects", "Objects", "Objects that will be used", GH_ParamAccess.list);
            pManager.AddPlaneParameter("Plane", "Plane", "Projection Plane by default XY plane", GH_ParamAccess.item, Plane.WorldXY);
            pManager.AddNumberParameter("Tolerance", "Tol", "Tolerance used to transform geometries to points, by default 0.01", GH_ParamAccess.item, 0.01);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddCurveParameter("Convex Hull", "Convex", "Bounding Sphere", GH_ParamAccess.item);
            pManager.AddCurveParameter("Bounding Rectangle", "Rect", "Curves from Bounding Sphere", GH_ParamAccess.item);
            pManager.AddPlaneParameter("Center Plane", "Plane", "Rectangle  Centered Plane", GH_ParamAccess.item);
            pManager.AddNumberParameter("RectLengthX", "LengthX", "Rectangle length along X", GH_ParamAccess.item);
            pManager.AddNumberParameter("RectLengthY", "LengthY", "Rectangle length along Y", GH_ParamAccess.item);

        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {

            List<IGH_GeometricGoo> inputList = new List<IGH_GeometricGoo>();
            if (!DA.GetDataList(0, inputList))
            {
                return;
            }

            Plane plane = Plane.WorldXY;
            DA.GetData(1, ref plane);

            double value = 0.01;
            DA.GetData(2, ref value);

            // The tolerance is passed to the point extraction without any range check.
            var referencePointCloud = GrasshopperTools.GetPointsFromIGH_geometry(inputList, value);


            // Mapping the chosen plane to World XY lets the rectangle search work in XY. xform2
            // below is the inverse mapping.
            var xform = Transform.PlaneToPlane(plane, Plane.WorldXY);
            Point3dList pointList = new Point3dList(referencePointCloud);
            // Point3dList.Transform changes the list in place.
            pointList.Transform(xform);

            (var rectPl, var pl) = MinimumBoundingRectangle.FindMinimumBoundingRectangle(pointList);

            // Both results are moved back so the outputs lie in the input plane rather than in
            // World XY.
            var xform2 = Transform.PlaneToPlane(Plane.WorldXY, plane);
            rectPl.Transform(xform2);
            pl.Transform(xform2);

            (var plane2, var width, var height) = Tools.FitPlaneFromPolylineRectangle(pl, plane);


            // Output 0 gets the first returned polyline, and output 1 gets the second, which is
            // the one used to fit the plane and lengths. The fitted width and height go to outputs
            // 3 and 4.
            DA.SetData(0, rectPl);
            DA.SetData(1, pl);
            DA.SetData(2, plane2);
            DA.SetData(3, width);
            DA.SetData(4, height);
        }

        protected override System.Drawing.Bitmap Icon => Properties.Resources.BoundingRectangleComponent;

        public override Guid ComponentGuid => new Guid("E918DD68-AE83-4F6F-B584-3F748AC54FF1");
    }
}
