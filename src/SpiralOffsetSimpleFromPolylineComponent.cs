/*
 * Builds a spiral from a closed polyline or curve through
 * ELDEREX.CurveTools.SpiralOffsetSimpleFromPolyline, using a minimum arm distance, a turn count
 * and a tolerance. SolveInstance requires the curve. For the other three inputs it keeps the
 * defaults when a read fails, and it raises turn counts below 0.1 to 0.1. The result goes to the
 * single output.
 */
using System;
using Grasshopper.Kernel;
using Rhino.Geometry;
using Nautilus.Properties;

namespace Nautilus
{
    public class SpiralOffsetSimpleFromPolylineComponent : GH_Component
    {
        #region Constructor

        public SpiralOffsetSimpleFromPolylineComponent()
          : base("Spiral From Polyline", "Spiral",
              "Generate a sort of segmented spiral from a polyline or curve", "Nautilus", "Spiral")
        {
        }

        #endregion Constructor

        #region Properties
        public override GH_Exposure Exposure => GH_Exposure.primary;

        #endregion Properties

        #region Component API
        GH_Document GrasshopperDocument;
        IGH_Component Component;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddCurveParameter("Polyline", "P", "Closed and Convex Polyline, if it is a closed curve tolerance will be used to convert curve to polyline", GH_ParamAccess.item);
            pManager.AddNumberParameter("Distance", "D", "Min distance between spiral arm", GH_ParamAccess.item, 1);
            pManager.AddNumberParameter("nTurns", "N", "Number of turns > 0", GH_ParamAccess.item, 5.0);
            pManager.AddNumberParameter("Tolerance", "T", "Tolerance for ", GH_ParamAccess.item, 0.01);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddCurveParameter("Spiral", "S", "Spiral as a polyline", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            Curve crv = null;
            // With no curve there is no output and no further reads.
            if (!DA.GetData(0, ref crv)) return;

            this.Component = this;
            this.GrasshopperDocument = this.OnPingDocument();

            double dist = 1.0;
            // Distance and tolerance are passed on without any range check here.
            _ = DA.GetData(1, ref dist);
            
            double nTurns = 5.0;
            _ = DA.GetData(2, ref nTurns);
            // For example, nTurns = 0.05 or any negative value becomes 0.1.
            if (nTurns < 0.1) nTurns = 0.1;
            
            double tolerance = 0.01;
            _ = DA.GetData(3, ref tolerance);

            DA.SetData(0, ELDEREX.CurveTools.SpiralOffsetSimpleFromPolyline(crv, dist, nTurns, tolerance));
        }

        protected override System.Drawing.Bitmap Icon => Resources.SpiralOffsetSimpleFromPolylineComponent;

        /// <summary>
        /// Grasshopper matches saved definitions to the component by this id, so it must stay
        /// unchanged.
        /// </summary>
        public override Guid ComponentGuid => new Guid("4F2C4842-A858-48E4-8899-8050BEA9C859");
        #endregion Component
    }
}
