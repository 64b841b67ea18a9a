using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Parameters;
using ELDEREX;
using Rhino.Geometry;
using System;
using System.Collections.Generic;

namespace Nautilus
{
    /// <summary>
    /// Cuts planar curves on XY into a Gilbert tessellation, using the chosen extension style,
    /// ratio and tolerance.
    /// </summary>
    public class GilbertTessellationXYComponent : GH_Component
    {
        public GilbertTessellationXYComponent()
          : base("Gilbert Tessellation", "GT", "Gilbert Tessellation on the plane", "Nautilus", "Curve")
        {
        }

        public override GH_Exposure Exposure => GH_Exposure.quarternary;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddCurveParameter("Curves", "C", "Planar curves on XY plane, if not curves will be projected", GH_ParamAccess.list);
            pManager.AddIntegerParameter("Extension", "S", "Extension style 0=line (default), 1=arc, 2=smooth ,", GH_ParamAccess.item, 0);
            pManager.AddNumberParameter("Ratio", "R", "Ratio of extension of curve, ration is relative to bounding box diagonal length", GH_ParamAccess.item, 0.2);
            pManager.AddNumberParameter("Tolerance", "T", "Tolerance", GH_ParamAccess.item, 0.01);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddCurveParameter("Curves", "C", "Curves cutted", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            var doc = OnPingDocument();
            IGH_Component comp = this;
            // A helper is added only while the input has no source, so a wire the user connected
            // is never replaced. It runs before the curves are read, so the helper appears even
            // when Curves is empty and the solve returns early.
            if (Params.Input[1].SourceCount == 0)
            {
                InputTools.SelectCurveExtensionMethod(ref comp, ref doc, 1, 11);
            }
            // Only used if GetData fails; the registered default for this input is 0. The value is
            // passed on unchecked, so anything outside 0, 1 or 2 reaches GilbertTessellation as
            // is.
            int extentionType = 1;
            DA.GetData(1, ref extentionType);

            // The same rule applies here: a slider is added only when Ratio is unconnected. The
            // ratio is relative to the bounding box diagonal, so 0.2 on a 50 unit diagonal extends
            // by 10 units.
            if (Params.Input[2].SourceCount == 0)
            {
                InputTools.SliderZeroToOne(ref comp, ref doc, 2, 11, 0.2);
            }
            double ratio = 0.2;
            DA.GetData(2, ref ratio);

            List<Curve> curves = new List<Curve>();
            if (!DA.GetDataList(0, curves)) return;
            double tolerance = 0.01;
            DA.GetData(3, ref tolerance);
            DA.SetDataList(0, GilbertTessellation.GilbertTessellationOnPlaneXY(curves, extentionType, ratio, tolerance));
        }

        /// <summary>
        /// Provides an Icon for every component that will be visible in the User Interface.
        /// Icons need to be 24x24 pixels.
        /// You can add image files to your project resources and access them like this:
        /// return Resources.IconForThisComponent;
        /// </summary>
        protected override System.Drawing.Bitmap Icon => Properties.Resources.GilbertTessellationComponent;

        /// <summary>
        /// Each component must have a unique Guid to identify it. 
        /// It is vital this Guid doesn't change otherwise old ghx files 
        /// that use the old ID will partially fail during loading.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("4ECB0B6A-D1BB-435E-A119-24B84C04A435"); }
        }
    }
}
