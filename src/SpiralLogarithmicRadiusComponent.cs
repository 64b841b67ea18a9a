/*
 * Builds a logarithmic spiral from two radii and a slope angle through
 * ELDEREX.CurveTools.LogarithmicSpiralRadiuses. SolveInstance stops without a message if a radius
 * or angle read fails. It stops with an error if either radius is not positive or the radii are
 * equal. It also stops with an error if the angle, converted to radians when the parameter uses
 * degrees, falls outside (0, π/2).
 */
using System;
using Nautilus.Properties;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;
using Rhino;
using Rhino.Geometry;

namespace Nautilus
{
    public class SpiralLogarithmicRadiusComponent : GH_Component
    {
        #region Constructor

        public SpiralLogarithmicRadiusComponent()
          : base("Logarithmic Spiral Radiuses", "LogSpiralR",
              "Generate a logarithmic spiral, equiangular spiral, or growth spiral, based on radiuses and slope angle",
              "Nautilus", "Spiral")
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
            // No order is required between the two radii; only positivity and difference are
            // checked before the helper call.
            pManager.AddNumberParameter("Radius1", "R1", "Radius 1, strictly positive", GH_ParamAccess.item, 2.0);
            pManager.AddNumberParameter("Radius2", "R2", "Radius 2, strictly positive", GH_ParamAccess.item, 10.0);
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

            double r1 = 2;
            if (!DA.GetData(1, ref r1)) return;
            if (r1 <= 0)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Radius 1 must be > 0 ");
                return;
            }
            double r2 = 10;
            if (!DA.GetData(2, ref r2)) return;
            if (r2 <= 0)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Radius 2 must be > 0 ");
                return;
            }
            // double.Epsilon is the smallest positive double, so this rejects only radii that are
            // exactly equal. For example, 5 and 5 fail, while 5 and 5.000001 pass.
            if (System.Math.Abs(r1 - r2) <= double.Epsilon)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Radius 1 and Radius 2 must be differents");
                return;
            }

            double A = 0.15707963267948966;
            // Unlike a failed plane read, a failed angle read ends the solve, and it does so
            // without a message.
            if (!DA.GetData(3, ref A)) return;
            // Degrees are converted first so that the checks below compare in radians; for
            // example, 30 degrees becomes about 0.524.
            if ((Params.Input[3] as Param_Number).UseDegrees) A = RhinoMath.ToRadians(A);
            if (A <= 0)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Slope angle or pitch must be > 0 ");
                return;
            }
            // π/2 itself is rejected, so an angle must be strictly below it.
            if (A >= System.Math.PI / 2)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Slope angle or pitch must be < Pi/2 (90°) ");
                return;
            }
            DA.SetData(0, ELDEREX.CurveTools.LogarithmicSpiralRadiuses(rootPlane, r1, r2, A));
        }

        protected override System.Drawing.Bitmap Icon => Resources.SpiralLogarithmicRadiusComponent;

        public override Guid ComponentGuid => new Guid("97365253-73C6-4A5C-BDD4-2BBD5758D53B");
        #endregion Component
    }
}
