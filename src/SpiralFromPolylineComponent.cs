/*
 * Turns a curve into a segmented spiral through ELDEREX.CurveTools.SpiralFromCurve, driven by an
 * optional centre, a turn count, an end position and a power value. Before reading each numeric
 * input, SolveInstance checks whether anything feeds it. If nothing does, it calls
 * InputTools.Slider with the component and its document, which is why those two are kept as fields
 * and refreshed on each solve. The input indices returned at registration are stored so that these
 * checks and reads address the right parameters.
 */
using System;
using Nautilus.Properties;
using Grasshopper.Kernel;
using Rhino.Geometry;

namespace Nautilus
{
    public class SpiralFromPolylineComponent : GH_Component
    {
        #region Constructor

        public SpiralFromPolylineComponent()
          : base("Spiral From Polyline", "SpiralPl",
              "Generate a sort of segmented spiral from a polyline or curve", "Nautilus", "Spiral")
        {
        }

        #endregion Constructor

        #region Properties
        public override GH_Exposure Exposure => GH_Exposure.primary;

        #endregion Properties

        #region Component API

        /// <summary>
        /// These hold the indices returned by AddNumberParameter at registration; SolveInstance
        /// uses them both for the source check and for GetData.
        /// </summary>
        private int inputPower;
        private int inputNturns;
        private int inputEndPoints;

        /// <summary>
        /// Both fields are set at the start of every solve and passed by ref to InputTools.
        /// </summary>
        GH_Document GrasshopperDocument;
        IGH_Component Component;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddCurveParameter("Polyline", "P", "Closed and Convex Polyline, if it is a closed curve, control points will be used", GH_ParamAccess.item);
            // The default is Point3d.Unset and the input is optional, so an unconnected centre
            // reaches SpiralFromCurve as Unset.
            int inputCenter = pManager.AddPointParameter("Center", "C", "Center of the spiral, if no element it will be the center of points", GH_ParamAccess.item, Point3d.Unset);
            this.inputNturns = pManager.AddNumberParameter("nTurns", "N", "Number of turns > 0", GH_ParamAccess.item, 5.0);
            this.inputEndPoints = pManager.AddNumberParameter("End Position", "E", "If value is between [0, 1] spiral will be inside the polyline, if 0 spiral will end at center point.", GH_ParamAccess.item, 0);
            this.inputPower = pManager.AddNumberParameter("Power", "P", "Power of S function to change the spiral, 1 is default and is linear", GH_ParamAccess.item, 1.0);

            // Only the centre and the power are optional; the curve, turn count and end position
            // stay required.
            pManager[inputCenter].Optional = true;
            pManager[this.inputPower].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddCurveParameter("Spiral", "S", "Spiral as a polyline", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            Curve crv = null;
            // Without a curve nothing else runs, so InputTools is not called until a curve
            // arrives.
            if (!DA.GetData(0, ref crv)) return;

            #region Slider

            this.Component = this;
            this.GrasshopperDocument = this.OnPingDocument();

            Point3d center = Point3d.Unset;
            _ = DA.GetData(1, ref center);

            // SourceCount is zero only when nothing is wired in. The numbers after the index are
            // handed to InputTools.Slider as they stand.
            if (Params.Input[this.inputNturns].SourceCount == 0)
            {
                InputTools.Slider(ref this.Component, ref this.GrasshopperDocument, this.inputNturns, 11, 0, 100, 2, 5);
            }
            double nTurns = 5.0;
            _ = DA.GetData(this.inputNturns, ref nTurns);
            // This clamps the turn count: for example, 0 or -3 becomes 0.1, so SpiralFromCurve
            // never receives fewer than 0.1 turns from here.
            if (nTurns < 0.1) nTurns = 0.1;

            if (Params.Input[this.inputEndPoints].SourceCount == 0)
            {
                InputTools.Slider(ref this.Component, ref this.GrasshopperDocument, this.inputEndPoints, 11, 0, 10, 2, 0);
            }
            double endPosition = 0;
            _ = DA.GetData(this.inputEndPoints, ref endPosition);

            if (Params.Input[this.inputPower].SourceCount == 0)
            {
                InputTools.Slider(ref this.Component, ref this.GrasshopperDocument, this.inputPower, 11, 0.1, 10, 2, 1);
            }
            // If this read fails, power stays 0 and is passed on as 0.
            double power = 0;
            _ = DA.GetData(this.inputPower, ref power);
            #endregion Slider

            DA.SetData(0, ELDEREX.CurveTools.SpiralFromCurve(crv, center, nTurns, endPosition, power));
        }

        protected override System.Drawing.Bitmap Icon => Resources.SpiralFromPolyline;

        public override Guid ComponentGuid => new Guid("2D4C4DC8-FBD4-477D-8E43-F5BACD508C1E");
        #endregion Component
    }
}
