/*
 * Grasshopper component that builds a spiral of straight segments on a plane. SolveInstance reads
 * the plane, first radius, first segment length, growth factor, angle and segment count, and
 * converts the angle to radians when the input uses degrees. Everything is then passed to
 * CurveTools.SpiralPolyline, whose result is the only output.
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
    public class PolylineSpiralComponent : GH_Component
    {
        /// <summary>
        /// Initializes a new instance of the PolylineSpiralComponent class.
        /// </summary>
        public PolylineSpiralComponent() : base("Polyline Spiral", "PolylineSpiral", "Generate a spiral with lines",
          "Nautilus", "Spiral")
        {
        }
        public override GH_Exposure Exposure => GH_Exposure.primary;
        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddPlaneParameter("Plane", "P", "Plane used for the axis, the direction and departure point (hidden)", GH_ParamAccess.item, Plane.WorldXY);
            // Only the preview of the plane input is turned off; it is still read as input 0 in
            // SolveInstance.
            pManager.HideParameter(0);
            pManager.AddNumberParameter("First Radius", "R", "First radius (position on X on the plane", GH_ParamAccess.item, 10.0);
            pManager.AddNumberParameter("Length", "L", "Length of first segment", GH_ParamAccess.item, 10.0);
            pManager.AddNumberParameter("Factor", "F", "Factor of Growth of segment ]0, inf[", GH_ParamAccess.item, 0.8);
            pManager.AddAngleParameter("Angle", "A", "Angle relative to Y", GH_ParamAccess.item, 0.5 * Math.PI);
            pManager.AddIntegerParameter("Number of segments", "N", "Number of segments [1, inf[", GH_ParamAccess.item, 10);
        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddCurveParameter("Spiral", "S", "Spiral", GH_ParamAccess.item);
        }

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        /// <param name="DA">The DA object is used to retrieve from inputs and store in outputs.</param>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            Plane plane_orientation = Plane.WorldXY;
            DA.GetData(0, ref plane_orientation);
            double Radius = 10.0;
            DA.GetData(1, ref Radius);
              
            double Length = 10.0;
            DA.GetData(2, ref Length);
            
            double Factor = 0.8;
            DA.GetData(3, ref Factor);
 
            double ang = 90.0;
            DA.GetData(4, ref ang);
            // After this step the angle is always in radians: with the degree flag set, an input
            // of 90 becomes π/2.
            if ((Params.Input[4] as Param_Number).UseDegrees) 
            {
                ang = RhinoMath.ToRadians(ang);
            }
            
            int N_Segments = 10;
            DA.GetData(5, ref N_Segments);
            // SpiralPolyline takes the angle before the length, which differs from the input
            // order, so arguments must be matched by position and not by input index.
            DA.SetData(0, CurveTools.SpiralPolyline(plane_orientation, Radius, ang, Length, Factor, N_Segments));
        }
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Nautilus.Properties.Resources.PolylineSpiralComponent;
            }
        }
        public override Guid ComponentGuid
        {
            get { return new Guid("89B44AE7-1938-42EB-AD69-D156A399B165"); }
        }
    }
}
