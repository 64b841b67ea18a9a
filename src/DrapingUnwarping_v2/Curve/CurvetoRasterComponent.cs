/*
 * Legacy raster component, hidden from the ribbon under the xTest category. It reads one curve, a
 * pixel size and a maximum pixel count, and returns the list produced by
 * CurveToRasterCurveObsolete. Size and count are not checked here, and the integer maximum is
 * passed on as a double.
 */
using System;

using System.Drawing;
using System.Windows.Forms;

using Grasshopper.Kernel;
using static Rhino.Geometry.BoundingBox;
using ELDEREX;
using static ELDEREX.CurveTools;
using Rhino.Geometry;
using static ELDEREX.PolylineRaster;

namespace Nautilus
{
    public class CurveToRasterComponentObsolete : GH_Component
    {
        public CurveToRasterComponentObsolete() : base("Curve To Raster", "C2R", "Component to get a simplified version of a Polyline, for example for use in OpenNest", "Nautilus", "xTest") { }

        public override GH_Exposure Exposure => GH_Exposure.hidden;

        protected override System.Drawing.Bitmap Icon => Nautilus.Properties.Resources.CurveToRaster;

        public override Guid ComponentGuid => new Guid("7CAF470C-6F07-48E2-89F6-503E42AE582D");

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddCurveParameter("Curves", "C", "Planar closed curve", GH_ParamAccess.item);
            pManager.AddNumberParameter("Size", "S", "Pixel Size", GH_ParamAccess.item, 1);
            pManager.AddIntegerParameter("Max", "M", "Max number of Pixel", GH_ParamAccess.item, 1000);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddCurveParameter("Curves", "C", "Curves Rasterized", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            Curve curve = null;
            double size = 1;
            int max = 1000;
            // Only the curve is required; size and maximum keep their local values of 1 and 1000
            // if their retrieval fails.
            if (!DA.GetData(0, ref curve)) { return; }
            DA.GetData(1, ref size);
            DA.GetData(2, ref max);
            DA.SetDataList(0, CurveToRasterCurveObsolete(curve, size, (double)max));
        }
    }
}
