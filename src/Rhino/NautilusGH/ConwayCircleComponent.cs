using System;
using System.Collections.Generic;
using ELDEREX;
using Rhino.Geometry;
using Grasshopper.Kernel;

namespace Nautilus
{
    /// <summary>
    /// Component that takes three points and builds their triangle, incircle, Conway circle and
    /// constant width curve through CurveTools.ConwayCircle.
    /// </summary>
    public class ConwayCircleComponent : GH_Component
    {
        public ConwayCircleComponent()
          : base("Conway Circle ", "ConwayCircle",
              "Generate the Conway circle from 3 points and generate the constant width curve from  windscreen wiper theorem",
              "Nautilus", "Curve")
        {
        }

        /// <summary>
        /// Controls where in the panel the component icon appears.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.quarternary;

        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddPointParameter("Point A", "A", "First point of triangle", GH_ParamAccess.item);
            pManager.AddPointParameter("Point B", "B", "Second point of triangle", GH_ParamAccess.item);
            pManager.AddPointParameter("Point C", "C", "Third point of triangle", GH_ParamAccess.item);
        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddCurveParameter("Triangle", "T", "Triangle", GH_ParamAccess.item);
            pManager.AddLineParameter("Lines", "L", "Lines", GH_ParamAccess.list);
            pManager.AddCurveParameter("InCircle", "IC", "Triangle In Circle", GH_ParamAccess.item);
            pManager.AddCurveParameter("Conway Circle", "CC", "Conway Circle", GH_ParamAccess.item);
            // Outputs are set by index in SolveInstance, so this fifth output (nickname W)
            // receives the constant width curve.
            pManager.AddCurveParameter("InCircle", "W", "Constant width curve from the ", GH_ParamAccess.item);
        }

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        /// <param name="DA">The DA object is used to retrieve from inputs and store in outputs.</param>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // First you need to retrieve all data from the input parameters.
            // This prevents you from getting no or wrong data and then continuing an unnecessary calculation.
            Point3d a = Point3d.Unset;
            // Each point is required; if any one is missing, the solve stops without output.
            if (!DA.GetData(0, ref a)) return;
            Point3d b = Point3d.Unset;
            if (!DA.GetData(1, ref b)) return;
            Point3d c = Point3d.Unset;
            if (!DA.GetData(2, ref c)) return;
            //Check if points are not aligned
            if (Vector3d.CrossProduct(b - a, c - a).Length > 1e-10)
            {
                // Reached only when |AB × AC|, which is twice the triangle area, exceeds 1e-10.
                // Collinear or coincident points, e.g. A(0,0,0), B(1,0,0), C(2,0,0), give zero and
                // never reach CurveTools.ConwayCircle. The threshold is absolute, so a very small
                // triangle is also treated as degenerate.
                Polyline poly;
                List<Line> lines;
                Circle inC;
                Circle conC;
                PolyCurve conwayC;
                CurveTools.ConwayCircle(a, b, c, out poly, out lines, out inC, out conC, out conwayC);
                // Output indices must follow the registration order: triangle, lines, incircle,
                // Conway circle, constant width curve.
                DA.SetData(0, poly);
                DA.SetDataList(1, lines);
                DA.SetData(2, inC);
                DA.SetData(3, conC);
                DA.SetData(4, conwayC);
            }
            else
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Points are aligned or coincident, solution is not possible");
        }

        /// <summary>
        /// Provides an Icon for every component that will be visible in the User Interface.
        /// Icons need to be 24x24 pixels.
        /// You can add image files to your project resources and access them like this:
        /// return Resources.IconForThisComponent;
        /// </summary>
        protected override System.Drawing.Bitmap Icon => Properties.Resources.ConwayCircleComponent;

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("160381DA-3CA9-4F8E-B753-40A46F4E5D75"); }
        }
    }
}
