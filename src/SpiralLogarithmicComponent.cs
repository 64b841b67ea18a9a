/*
 * Builds a logarithmic spiral through ELDEREX.CurveTools.LogarithmicSpiral from a plane, an
 * external radius, a turn count and a slope angle. SolveInstance reads each input and converts the
 * angle to radians when the angle parameter is set to degrees. It then checks radius > 0, turns >
 * 0 and 0 < angle < π/2. At the first failure it reports an error and leaves the output empty.
 */
using System;
using Nautilus.Properties;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;
using Rhino;
using Rhino.Geometry;

namespace Nautilus
{
    public class SpiralLogarithmicComponent : GH_Component
    {
        #region Constructor

        public SpiralLogarithmicComponent()
          : base("Logarithmic Spiral Turns", "LogSpiralT",
              "Generate a logarithmic spiral, equiangular spiral, or growth spiral, based on external radius, number of turns and slope angle",
              "Nautilus", "Spiral")
        {
        }

        #endregion Constructor

        #region Properties
        public override GH_Exposure Exposure => GH_Exposure.secondary;

        #endregion Properties

        #region Component API
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddPlaneParameter("Plane", "P", "Plane used for the axis, the direction and departure point", GH_ParamAccess.item, Plane.WorldXY);
            pManager.AddNumberParameter("External Radius", "Rext", "External radius, strictly positive", GH_ParamAccess.item, 10.0);
            pManager.AddNumberParameter("Number of turns", "N", "Number of turns, strictly positive", GH_ParamAccess.item, 3.0);
            // AddAngleParameter lets the user switch this input to degrees. The default is in
            // radians and lies inside the accepted open range (0, π/2).
            pManager.AddAngleParameter("Slope Angle", "A", "Slope Angle or Pitch, strictly positive", GH_ParamAccess.item, 0.15707963267948966);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddCurveParameter("Logarithmic Spiral", "S", "Logarithmic Spiral", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            Plane rootPlane = Plane.WorldXY;
            DA.GetData(0, ref rootPlane);

            double rExt = 10;
            // The results of this read and of the turn and angle reads are not checked, so a
            // failed read keeps the local default.
            DA.GetData(1, ref rExt);
            if (rExt <= 0)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "ExternalRadius must be > 0 ");
                return;
            }

            double n = 3;
            _ = DA.GetData(2, ref n);
            if (n <= 0)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Number of turns must be > 0 ");
                return;
            }

            double A = 0.15707963267948966;
            _ = DA.GetData(3, ref A);
            // The cast relies on input 3 being the Param_Number created by AddAngleParameter.
            // Conversion must come before the range checks, which work in radians. For example, 45
            // in degrees becomes about 0.785 and passes, while 90 becomes π/2 and is rejected.
            if ((Params.Input[3] as Param_Number).UseDegrees) A = RhinoMath.ToRadians(A);
            if (A <= 0)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Slope angle or pitch must be > 0 ");
                return;
            }
            // π/2 itself is rejected, so the accepted range excludes both ends.
            if (A >= System.Math.PI / 2)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Slope angle or pitch must be < Pi/2 (90°) ");
                return;
            }
            DA.SetData(0, ELDEREX.CurveTools.LogarithmicSpiral(rootPlane, rExt, n, A));
        }

        protected override System.Drawing.Bitmap Icon => Resources.SpiralLogarithmicComponent;

        public override Guid ComponentGuid => new Guid("53AA418E-86F0-4E78-99A7-DF4A7140CE8C");
        #endregion Component
    }
}
