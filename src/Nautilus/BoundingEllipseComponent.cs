/*
 * Fits the smallest ellipse around a list of points as a Grasshopper component. SolveInstance
 * reads the points and a tolerance, hands both to CurveTools.MinimumEllipseFromPoints, and outputs
 * the resulting ellipse converted to a NURBS curve.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Grasshopper.Kernel;
using Rhino.Geometry;
using ELDEREX;

namespace Nautilus
{
    public class BoundingEllipseComponent : GH_Component
    {
        public BoundingEllipseComponent()
            : base("Planar Points Bounding Ellipse", "BoundingEllipse",
                  "Construct the minimum bounding ellipse from coplanar points",
                  "Nautilus", "Various")
        {
        }

        public override GH_Exposure Exposure => GH_Exposure.secondary;

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddPointParameter("Points", "P", "List of coplanar points, if not coplanar the best fit plane is chosen using Rhincommon FitPlaneToPoints", GH_ParamAccess.list);
            pManager.AddNumberParameter("Tolerance", "T", "Tolerance used for the precision of the center of the ellipse, exterior points can be farther away from the ellipse than tolerated", GH_ParamAccess.item, 0.01);
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddCurveParameter("Ellipse", "E", "Minimum ellipse", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            //Inputs
            List<Point3d> points = new List<Point3d>();
            // Without any points the solve stops here and the output stays empty.
            if (!DA.GetDataList(0, points)) { return; }

            // This local fallback matches the registered default of 0.01, and GetData leaves it
            // unchanged when nothing is read.
            double tolerance = 0.01;
            DA.GetData(1, ref tolerance);

            //Calcul
            Ellipse ellipseOut = CurveTools.MinimumEllipseFromPoints(points, tolerance);

            //Outputs
            DA.SetData(0, ellipseOut.ToNurbsCurve());
        }

        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Properties.Resources.BoundingEllipseComponent;
            }
        }

        /// <summary>
        /// Grasshopper identifies saved instances of the component by this GUID, so changing it
        /// breaks existing definitions that use the component.
        /// </summary>
        public override Guid ComponentGuid => new Guid("AA622467-0949-44E4-B1EC-AAFBF702ABD7");
    }
}
