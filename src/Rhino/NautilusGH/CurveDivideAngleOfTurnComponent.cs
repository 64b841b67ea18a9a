using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using ELDEREX;
using Rhino;
using Rhino.Geometry;
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Documentation;
using Grasshopper.Kernel.Types;
using Grasshopper.GUI.Base;
using System.Drawing;
using System.Windows.Forms;
using GH_IO.Serialization;
using System.Runtime.InteropServices;

namespace Nautilus
{
    /// <summary>
    /// Component that divides a curve by cumulative angle of turn through
    /// CurveTools.DivideCurveByCumulativeRotation. It outputs the division points, their tangents,
    /// the parameters and a curve to shatter with them.
    /// </summary>
    public class CurveDivideAngleOfTurnComponent : GH_Component
    {
        public CurveDivideAngleOfTurnComponent()
          : base("Divide Angle Of Turn", "DivideAngleOfTurn",
              "Divide a curve based on angle of turns ",
              "Nautilus", "Curve")
        {
        }

        /// <summary>
        /// Controls where in the panel the component icon appears.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.secondary;
        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddCurveParameter("Curve", "C", "3D curve", GH_ParamAccess.item);
            // Given in degrees; 360 stands for one full turn.
            pManager.AddNumberParameter("AngleDeg", "Adeg", 
                "Angle representing the number of turn; 360 deg for one turn", 
                GH_ParamAccess.item, 360.0);
            pManager.AddNumberParameter("PrecisionDeg", "Pdeg", 
                "Precision Angle in degres", 
                GH_ParamAccess.item, 1.0);
            // Caps the number of points used to discretize the curve, which bounds the cost of the
            // division.
            pManager.AddIntegerParameter("Max", "Max",
                "Maximum number of points for curve discretization",
                GH_ParamAccess.item, 10000);
        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddCurveParameter("CurveOut", "Cout", "Curve that could be used to shatter using the parameters", GH_ParamAccess.item);
            pManager.AddPointParameter("Points", "P", "Division Points", GH_ParamAccess.list);
            pManager.AddVectorParameter("Tangents", "T", "Tangents Vectors at division points", GH_ParamAccess.list);
            pManager.AddNumberParameter("Parameters", "t", "Curve parameters used to shatter the CurveOut", GH_ParamAccess.list);
        }

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        /// <param name="DA">The DA object is used to retrieve from inputs and store in outputs.</param>
        protected override void SolveInstance(IGH_DataAccess DA)
        {            
            // First you need to retrieve all data from the input parameters.
            // This prevents you from getting no or wrong data and then continuing an unnecessary calculation.
            Curve curve = null;
            if (!DA.GetData(0, ref curve)) return;

            double angleTotal = 360;
            DA.GetData(1, ref angleTotal);
            // A total angle below 1e-6 degrees, including zero and negative values, ends the solve
            // with no output and no message.
            if (angleTotal < 1e-6) return;

            double angleDeg = 1.0;
            // The precision angle is passed on unchecked, so zero or negative values reach
            // DivideCurveByCumulativeRotation as they are.
            DA.GetData(2, ref angleDeg);

            int count = 10000;
            DA.GetData(3, ref count);

            // The result is a tuple unpacked by position: Item1 points, Item2 tangents, Item3
            // parameters, Item4 curve. Reordering it breaks the outputs.
            var res = CurveTools.DivideCurveByCumulativeRotation(curve, angleTotal, angleDeg, count);
            List<Point3d> points = res.Item1; 
            List<Vector3d> tangent = res.Item2; 
            // These parameters are meant for the returned curve (Item4), per the output
            // description, rather than for the input curve.
            List<double> tCurve = res.Item3;
            Curve nurbs = res.Item4;

            DA.SetData(0, nurbs);
            DA.SetDataList(1, points);
            DA.SetDataList(2, tangent);
            DA.SetDataList(3, tCurve);
        }


        /// <summary>
        /// Provides an Icon for every component that will be visible in the User Interface.
        /// Icons need to be 24x24 pixels.
        /// You can add image files to your project resources and access them like this:
        /// return Resources.IconForThisComponent;
        /// </summary>
        protected override System.Drawing.Bitmap Icon => Properties.Resources.CurveDivideAngleOfTurnComponent;

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("8D9BA59A-7B85-4A3A-AD9A-552DDE706942"); }
        }
    }
}
