/*
 * Produces two curves from ELDEREX.CurveTools, FermatSpiral and FermatSpiralReverse, both given
 * the same plane, external radius and turn count. SolveInstance first requires the radius and the
 * turn count to be strictly positive. If either is not, it reports an error and leaves both
 * outputs empty.
 */
using System;
using Nautilus.Properties;
using Grasshopper.Kernel;
using Rhino.Geometry;

namespace Nautilus
{
    public class SpiralFermatComponent : GH_Component
    {
        #region Constructor

        public SpiralFermatComponent()
          : base("Fermat Spiral", "FermatSpiral",
              "Fermat Spiral", "Nautilus", "Spiral")
        {
        }

        #endregion Constructor

        #region Properties
        public override GH_Exposure Exposure => GH_Exposure.primary;

        #endregion Properties

        #region Component API
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddPlaneParameter("Plane", "P", "Plane used for the axis, the direction and departure point", GH_ParamAccess.item, Plane.WorldXY);
            pManager.AddNumberParameter("External Radius", "Rext", "External radius, strictly positive", GH_ParamAccess.item, 10.0);
            pManager.AddNumberParameter("Number of turns", "N", "Number of turns, strictly positive", GH_ParamAccess.item, 3.0);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            // Output 0 receives FermatSpiral and output 1 receives FermatSpiralReverse, matching
            // the order of the SetData calls below.
            pManager.AddCurveParameter("Logarithmic Spiral 1", "S1", "Fermat Spiral 1", GH_ParamAccess.item);
            pManager.AddCurveParameter("Logarithmic Spiral 2", "S2", "Fermat Spiral 1", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            Plane rootPlane = Plane.WorldXY;
            // Failure of this read is ignored, so the plane then stays WorldXY.
            DA.GetData(0, ref rootPlane);

            double rExt = 10;
            if (!DA.GetData(1, ref rExt)) return;
            // For example, rExt = -2 or rExt = 0 ends the solve here, before either curve is
            // built.
            if (rExt <= 0)
            {
                this.AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "ExternalRadius must be > 0 ");
                return;
            }

            double n = 3;
            // A failed read of the turn count ends the solve silently, without an error message.
            if (!DA.GetData(2, ref n)) return;
            if (n <= 0)
            {
                this.AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Number of turns must be > 0 ");
                return;
            }

            // Both calls receive identical arguments and differ only in which helper is invoked.
            DA.SetData(0, ELDEREX.CurveTools.FermatSpiral(rootPlane, rExt, n));
            DA.SetData(1, ELDEREX.CurveTools.FermatSpiralReverse(rootPlane, rExt, n));
        }

        protected override System.Drawing.Bitmap Icon => Resources.SpiralFermatComponent;

        public override Guid ComponentGuid => new Guid("F198763B-F003-423D-8739-9E01D6BEE938");
        #endregion Component
    }
}
