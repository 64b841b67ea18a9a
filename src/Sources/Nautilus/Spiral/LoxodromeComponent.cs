/*
 * Grasshopper component that outputs one loxodrome curve on a sphere whose equator lies in the
 * input plane. SolveInstance checks radius, turn count and bearing angle, stopping with a warning
 * at the first invalid value. The geometry comes from CurveTools.Loxodrome, whose curve goes
 * straight to the single output.
 */
using System;
using Grasshopper.Kernel;
using Rhino;
using Rhino.Geometry;
using ELDEREX;

using Grasshopper.Kernel.Parameters;
using GH = Grasshopper;

namespace Nautilus
{
    /// <summary>
    /// Create a Loxodrome or Rhumb line on a sphere
    /// </summary>
    /// <see cref="http://en.wikipedia.org/wiki/Rhumb_line"/>
    public class LoxodromeComponent : GH_Component
    {
        /// <summary>
        /// Initializes a new instance of the LoxodromeComponent class.
        /// </summary>
        public LoxodromeComponent() : base("Loxodrome", "Loxodrome",
          "Create a Loxodrome or Rhumb line on a sphere, based " +
          "http://en.wikipedia.org/wiki/Rhumb_line " + //debut de l'element Rhumb
          " old Grasshopper file https://www.grasshopper3d.com/forum/topics/loxodrome-with-variable-radius", "Nautilus", "Spiral")
        {
        }
        public override GH_Exposure Exposure => GH_Exposure.secondary;
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {

            pManager.AddPlaneParameter("Plane", "P", "Plane will contain the equator of the sphere", GH_ParamAccess.item, Plane.WorldXY);
            pManager.AddNumberParameter("Radius", "R", "Radius of the sphere", GH_ParamAccess.item, 10.0);
            pManager.AddNumberParameter("Number of turns", "N", "Number of turns, strictly positive", GH_ParamAccess.item, 3.0);
            pManager.AddAngleParameter("Bearing angle", "B", "Bearing angle ]0 PI] ]0° 180°]", GH_ParamAccess.item, 0.5 * Math.PI);
            pManager.AddNumberParameter("Number of points", "Npt", "Number of points per turn", GH_ParamAccess.item, 24.0);
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddCurveParameter("Loxodrome", "L", "Loxodrome", GH_ParamAccess.item);
        }


        protected override void SolveInstance(IGH_DataAccess DA)
        {
            Plane plane_orientation = Plane.WorldXY;
            DA.GetData(0, ref plane_orientation);
            double radius = 10.0;
            DA.GetData(1, ref radius);
            // Radius and turn count must be strictly positive. Zero is rejected as well as
            // negatives, and then nothing is output.
            if (radius <= 0)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "ExternalRadius must be > 0 ");
                return;
            }
            double turns = 3.0;
            DA.GetData(2, ref turns);
            if (turns <= 0)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Number of turns must be > 0 ");
                return;
            }
            double heading = 0.125 * Math.PI;
            DA.GetData(3, ref heading);
            // Bearing is converted first, so both range checks below compare radians whatever unit
            // the user picked.
            if ((Params.Input[3] as Param_Number).UseDegrees)
            {
                heading = RhinoMath.ToRadians(heading); 
            }
            // The bearing accepted here lies in [0, π): 90° becomes π/2 and passes, 180° becomes π
            // and is rejected, and 0 itself passes these checks.
            if (heading < 0 )
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Heading > 0 ");
                return;
            }
            if (heading >= Math.PI)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Heading must be < Pi (180°) ");
                return;
            }
            double npt = 24.0;
            // The points-per-turn count is read as a double and forwarded without validation.
            DA.GetData(4, ref npt);
            DA.SetData(0, CurveTools.Loxodrome(plane_orientation, heading, turns, radius, npt));
        }
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Nautilus.Properties.Resources.LoxodromeComponent;
            }
        }
        public override Guid ComponentGuid
        {
            get { return new Guid("1E73B3B6-1BB4-49A2-B9BA-2DE8C79E3B8E"); }
        }
    }
}
