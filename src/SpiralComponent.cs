/*
 * Wraps RhinoCommon's NurbsCurve.CreateSpiral as a Grasshopper component. SolveInstance reads
 * seven item inputs in registration order: axis start, axis direction, start point, pitch, turn
 * count, and start and end radii. It passes them straight to CreateSpiral and sends the resulting
 * curve to the single output. No input is range-checked here, so any validation is left to
 * CreateSpiral.
 */
using System;
using Nautilus.Properties;
using Grasshopper.Kernel;
using Rhino.Geometry;

namespace Nautilus
{
    public class SpiralArchimedianComponent : GH_Component
    {
        #region Constructor

        public SpiralArchimedianComponent()
          : base("Archimedean Spiral", "Spiral",
              "Generate Archimedean spiral using RhinoCommon NurbsCurve.CreateSpiral",
              "Nautilus", "Spiral")
        {
        }

        #endregion Constructor

        #region Properties
        /// <summary>
        /// Secondary exposure places the component in the second group of its toolbar panel.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.secondary;

        #endregion Properties

        #region Component API
        /// <summary>
        /// Registration order fixes the indices 0 to 6 that SolveInstance reads, so adding or
        /// reordering an input shifts them. The default given to each input is what GetData
        /// delivers when that input is unconnected.
        /// </summary>
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddPointParameter("AxisStart", "AS", "Point of start", GH_ParamAccess.item, new Point3d(0, 0, 0));
            pManager.AddVectorParameter("AxisDirection", "AD", "Direction", GH_ParamAccess.item, new Vector3d(1, 0, 0));
            pManager.AddPointParameter("HelixStart", "HS", "Point of start of helix", GH_ParamAccess.item, new Point3d(0, 1, 0));

            pManager.AddNumberParameter("Pitch", "P", "Pitch", GH_ParamAccess.item, 1.0);
            pManager.AddNumberParameter("TurnCount", "TC", "TurnCount", GH_ParamAccess.item, 10.0);
            pManager.AddNumberParameter("R1", "R1", "Radius of begining", GH_ParamAccess.item, 0.5);
            pManager.AddNumberParameter("R2", "R2", "Radius of end", GH_ParamAccess.item, 4.0);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddCurveParameter("Spiral", "Spiral", "Spiral", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // These starting values only reach CreateSpiral after GetData has overwritten them,
            // because any failed read returns first; the registered defaults are what apply to an
            // unconnected input.
            Point3d axisStart = new Point3d(0, 0, 0);
            Vector3d axisDirection = new Vector3d(1, 0, 0);
            Point3d heliStart = new Point3d(0, 1, 0);

            double pitch = 10;
            double turns = 10;
            double r1 = 1;
            double r2 = 2;

            if (!DA.GetData(0, ref axisStart)) return;
            if (!DA.GetData(1, ref axisDirection)) return;
            if (!DA.GetData(2, ref heliStart)) return;
            if (!DA.GetData(3, ref pitch)) return;
            if (!DA.GetData(4, ref turns)) return;
            if (!DA.GetData(5, ref r1)) return;
            if (!DA.GetData(6, ref r2)) return;

            Curve spiral = NurbsCurve.CreateSpiral(axisStart, axisDirection, heliStart, pitch, turns, r1, r2);
            DA.SetData(0, spiral);
        }

        protected override System.Drawing.Bitmap Icon => Resources.SpiralComponent;

        /// <summary>
        /// Grasshopper matches saved definitions to the component by this fixed id, so changing it
        /// orphans existing instances.
        /// </summary>
        public override Guid ComponentGuid => new Guid("FA4ABF12-F8CB-4734-A56B-4FA356C84177");
        #endregion Component
    }
}
