/*
 * Runs a Gilbert tessellation on a set of curves through
 * GilbertTessellation.GilbertTessellation3D, using a velocity list, an extension style, a ratio
 * and a tolerance. When the extension-style or ratio input is unwired, a selector or a 0 to 1
 * slider is attached to it before its value is read. This step uses the owning document and the
 * component passed by ref. Curves and velocities are read after the widgets, and a failed read
 * ends the solve without output. Otherwise, the tessellation result goes straight to the single
 * output.
 */
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Special;
using ELDEREX;
using System;
using System.Collections.Generic;

namespace Nautilus
{
    public class GilbertTessellation3dComponent : GH_Component
    {
        public GilbertTessellation3dComponent()
          : base("Gilbert Tessellation 3D", "GT3D",
              "Gilbert Tessellation with curves on 3d",
              "Nautilus", "CurveOnMesh")
        {
        }

        public override GH_Exposure Exposure => GH_Exposure.tertiary;

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddCurveParameter("Curves", "C", "Planar curves on XY plane, if not curves will be projected", GH_ParamAccess.list);
            pManager.AddNumberParameter("Velocities", "V", "Velocity for each curves, velocity by default =1", GH_ParamAccess.list, new List<double>() { 1.0 });
            pManager[1].Optional = true;
            pManager.AddIntegerParameter("Extension", "S", "Extension style 0=line (default), 1=arc, 2=smooth ,", GH_ParamAccess.item, 0);
            pManager.AddNumberParameter("Ratio", "R", "Ratio of extension of curve, ration is relative to bounding box diagonal length", GH_ParamAccess.item, 0.2);
            pManager.AddNumberParameter("Tolerance", "T", "Tolerance", GH_ParamAccess.item, 0.01);
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddCurveParameter("Curves", "C", "Curves cutted", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // Only a warning is added when the licence level is below 1. The solve is not stopped.
            if (SingletonLicence.Instance.GetLicenceLevel() < 1)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Licence < 1 => Component will output partial results");
            }

            GH_Document doc = OnPingDocument();
            IGH_Component me = this;

            // This local 1 survives only if nothing can be read, because the input's own default
            // is 0.
            int edgeType = 1;
            int indexShortEdge = 2;
            // The selector is attached only while input 2 has no source.
            if (me.Params.Input[indexShortEdge].SourceCount == 0)
            {
                InputTools.SelectCurveExtensionMethod(ref me, ref doc, indexShortEdge, 11.0f);
            }
            DA.GetData(2, ref edgeType);

            double ratio = 0.2;
            int indexRatio = 3;
            if (me.Params.Input[indexRatio].SourceCount == 0)
            {
                // The slider starts at 0.2, which matches the input's registered default.
                InputTools.SliderZeroToOne(ref me, ref doc, indexRatio, 11.0f, 0.2);
            }
            DA.GetData(3, ref ratio);

            List<Rhino.Geometry.Curve> curves = new List<Rhino.Geometry.Curve>();
            // Returns here when curves cannot be read. Any widgets created above remain attached
            // to the inputs.
            if (!DA.GetDataList(0, curves)) return;
            List<double> velocities = new List<double>();
            // Velocities are optional with a default list of one 1.0, so an unwired input normally
            // still supplies a value.
            if (!DA.GetDataList(1, velocities)) return;

            double tolerance = 0.01;
            DA.GetData(4, ref tolerance);

            // All inputs are passed through unchanged, and the returned curves go straight to the
            // output.
            DA.SetDataList(0, GilbertTessellation.GilbertTessellation3D(curves, velocities, edgeType, ratio, tolerance));
        }

        protected override System.Drawing.Bitmap Icon => Properties.Resources.GilbertTessellation3DComponent;

        public override Guid ComponentGuid => new Guid("9F2BB218-CC5B-4EE2-8F75-2860F7C60921");
    }
}
