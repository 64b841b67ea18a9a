using System;
using System.Collections.Generic;
using System.Linq;

using Rhino.Geometry;

using Grasshopper.Kernel;
using System.Windows.Forms;
using Rhino;
using Grasshopper;
using ELDEREX;

namespace Nautilus
{
    public class JoinClosedCurvesComponent : GH_Component
    {
        /// <summary>
        /// Initializes a new instance of the JoinClosedCurvesComponent class.
        /// </summary>
        public JoinClosedCurvesComponent()
          : base("Join Closed Curves Stacked", "JoinClosedCurves",
              "Join closed stacked curves in order to make one openend curve",
              "Nautilus", "Print")
        {
        }

        public override GH_Exposure Exposure
        {
            get
            {
                return GH_Exposure.secondary;
            }
        }

        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddCurveParameter("Closed Curves to Join", "C", "Closed curves to join, stacked in order", GH_ParamAccess.list);
            pManager.AddPointParameter("Departure Point", "P", "Points used for the departure", GH_ParamAccess.item, Point3d.Origin);
            pManager.AddNumberParameter("Gap", "D", "Gap of the opening", GH_ParamAccess.item, 0.1);
            pManager.AddNumberParameter("Tolerance", "T", "Tolerance", GH_ParamAccess.item, 0.01);
        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddCurveParameter("Curve joined", "C", "Curve", GH_ParamAccess.list);
        }

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        /// <param name="DA">The DA object is used to retrieve from inputs and store in outputs.</param>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            List<Curve> curves = new List<Curve>();


            // A missing input returns without output or message. A supplied but empty list is
            // reported as an error below.
            if (!DA.GetDataList(0, curves))
            {
                return;
            }
            if (curves == null || curves.Count==0)
            {
                this.AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"Curve is null or no curve");
                return;
            }

            Point3d Departure = Point3d.Origin;
            // If reading fails, the default set just above stays in place.
            DA.GetData(1, ref Departure);

            double gap = 0.1;
            DA.GetData(2, ref gap);

            double Tolerance = 0.01;
            DA.GetData(3, ref Tolerance);
            // Zero, negative and tiny tolerances are all replaced by 0.001. The note is Blank
            // level, so the component still runs.
            if (Tolerance <= 0.001)
            {
                Tolerance = 0.001;
                AddRuntimeMessage(GH_RuntimeMessageLevel.Blank, "Tolerance too small => set to :" + Tolerance.ToString());
            }

            // Runs after the tolerance floor so the gap is always at least four times the final
            // tolerance. With the default tolerance of 0.01 the minimum gap is 0.04, and at the
            // 0.001 floor it is 0.004.
            if (gap < 4.0*Tolerance)
            {
                gap = 4.0 * Tolerance;
                AddRuntimeMessage(GH_RuntimeMessageLevel.Blank, "Gap too small => set to :" + gap.ToString());
            }

            // Curves are turned into polylines at the same tolerance before joining, and their
            // list order is kept as the stacking order.
            Curve[] newcurve = PrintTools.JoinClosedCurvesToOneOpenCurve(CurveTools.ConvertCurvesToPolyline(curves, Tolerance).ToList(), Departure, gap, Tolerance);

            DA.SetDataList(0, newcurve.ToList());
        }

        /// <summary>
        /// Provides an Icon for the component.
        /// </summary>
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Nautilus.Properties.Resources.JoinClosedCurvesComponent;
            }
        }

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("ED0F3C55-3E2D-4CF5-939A-13D93C901FEE"); }
        }
    }
}
