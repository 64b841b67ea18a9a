/*
 * Grasshopper component that builds a loxodrome on a sphere like the plain Loxodrome component and
 * also returns a list of circles along it. Inputs are validated in the same order with the same
 * rules. The extended CurveTools.Loxodrome overload then receives the pipe radius and scale as
 * well, and it returns the curve and circles together as a tuple, which is split across the two
 * outputs.
 */
using System;
using System.Collections.Generic;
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
    public class LoxodromePipedComponent : GH_Component
    {
        /// <summary>
        /// Initializes a new instance of the LoxodromePipedComponent class.
        /// </summary>
        public LoxodromePipedComponent() : base("Loxodrome Piped", "Loxodrome",
          "Create a Loxodrome or Rhumb line on a sphere, based " +
          "http://en.wikipedia.org/wiki/Rhumb_line" + //debut de l'element Rhumb
          ",  circles are added in order to help if you want to loft the curve, " +
          "see https://www.grasshopper3d.com/forum/topics/loxodrome-with-variable-radius", "Nautilus", "Spiral")
        {
        }
        public override GH_Exposure Exposure => GH_Exposure.secondary;
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {

            pManager.AddPlaneParameter("Plane", "P", "Plane will contain the equator of the sphere", GH_ParamAccess.item, Plane.WorldXY);
            pManager.AddNumberParameter("Radius", "R", "Radius of the sphere", GH_ParamAccess.item, 20.0);
            pManager.AddNumberParameter("Number of turns", "N", "Number of turns, strictly positive", GH_ParamAccess.item, 10.0);
            // The default 1.448 is read as radians unless the input is set to degrees, in which
            // case SolveInstance converts the value as degrees.
            pManager.AddAngleParameter("Bearing angle", "B", "Bearing angle ]0 PI] ]0° 180°]", GH_ParamAccess.item, 1.448);
            pManager.AddNumberParameter("Number of points", "Npt", "Number of points per turn", GH_ParamAccess.item, 24.0);
            pManager.AddNumberParameter("PipeRadius", "Rp", "Pipe radius", GH_ParamAccess.item, 3.7);
            pManager.AddNumberParameter("Scale", "S", "Scale coeeficient", GH_ParamAccess.item, 0.035);
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddCurveParameter("Loxodrome", "L", "Loxodrome", GH_ParamAccess.item);
            pManager.AddCircleParameter("Circles", "C", "Circles", GH_ParamAccess.list);
        }


        protected override void SolveInstance(IGH_DataAccess DA)
        {
            Plane plane_orientation = Plane.WorldXY;
            DA.GetData(0, ref plane_orientation);
            double radius = 20.0;
            DA.GetData(1, ref radius);
            // A zero or negative radius or turn count stops the solution with a warning and no
            // output.
            if (radius <= 0)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "ExternalRadius must be > 0 ");
                return;
            }
            double turns = 10.0;
            DA.GetData(2, ref turns);
            if (turns <= 0)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Number of turns must be > 0 ");
                return;
            }
            double heading = 1.448;
            DA.GetData(3, ref heading);
            if ((Params.Input[3] as Param_Number).UseDegrees)
            {
                heading = RhinoMath.ToRadians(heading);
            }
            // The bearing accepted after conversion lies in [0, π). For example, 83° is about
            // 1.449 rad and passes, while 180° is rejected.
            if (heading < 0)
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
            DA.GetData(4, ref npt);
            double radius_pipe = 3.7;
            // Pipe radius and scale are read without checks and forwarded unchanged to
            // CurveTools.Loxodrome.
            DA.GetData(5, ref radius_pipe);
            double scale_pipe = 0.035;
            DA.GetData(6, ref scale_pipe);
            // The tuple holds the curve in Item1 and the circles in Item2, which go to outputs 0
            // and 1.
            Tuple<Curve, List<Circle>> CC = CurveTools.Loxodrome(plane_orientation, heading, turns, radius, npt, radius_pipe, scale_pipe);
            DA.SetData(0, CC.Item1);
            DA.SetDataList(1, CC.Item2);
        }
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                // Reuses the same icon resource as LoxodromeComponent.
                return Nautilus.Properties.Resources.LoxodromeComponent;
            }
        }
        public override Guid ComponentGuid
        {
            get { return new Guid("036331AC-6F1F-43D1-B073-A3DE0DAF6197"); }
        }
    }
}
