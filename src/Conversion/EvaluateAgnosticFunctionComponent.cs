using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino;
using Rhino.Geometry;
using System;
using System.Collections.Generic;
using ELDEREX;
using Rhino.Geometry.Collections;

namespace Nautilus.Conversion
{
    /// <summary>
    /// GH_Component - EvaluateAgnosticFunctionComponent
    /// </summary>
    public class EvaluateAgnosticFunctionComponent1 : GH_Component
    {
        /// <summary>
        /// Initializes a new instance of the EvaluateAgnosticFunctionComponent class.
        /// </summary>
        public EvaluateAgnosticFunctionComponent1()
          : base("Evaluate agnostic function", "EvalFunc",
              "Evaluate an agnostic function",
          "Nautilus", "Function")
        {
        }

        /// <summary>
        /// Hide or show component
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.primary;

        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("F(x)", "F(x)", "Agnostic function y=f(x), Func<double, double>,  " +
                "but could be a GraphMapper (don't forget to put a number as input of Graph Mapper), a curve in XY plane, a number, by default 1", GH_ParamAccess.item);
            pManager.AddNumberParameter("X values", "X", "List of X values", GH_ParamAccess.list);
            pManager.AddIntegerParameter("Ndiv", "N", "Number of division if function is a curve, default=100", GH_ParamAccess.item, 100);
        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddNumberParameter("Y values", "Y", "x =f(x)", GH_ParamAccess.list);
            pManager.AddPointParameter("Points", "XY", "(x,y,0)", GH_ParamAccess.list);
        }

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            IGH_Goo goo = null;
            // Without a value on F(x) the solve stops here and both outputs stay empty.
            if (!DA.GetData(0, ref goo)) return;
            int N = 100;
            // N keeps 100 when input 2 yields nothing and is handed to the conversion as its
            // sample count.
            DA.GetData(2, ref N);
            Func<double, double> function = GrasshopperTools.GetAgnosticFunctionFromParam(Params.Input[0], goo, N);
            List<double> xvalues = new List<double>();
            List<Point3d> pts = new List<Point3d>();
            // An empty X list produces empty Y and XY lists, not an error.
            DA.GetDataList(1, xvalues);
            // When the input cannot be turned into a function, neither output is set and no
            // message is raised.
            if (function != null)
            {
                List<double> yvalues = new List<double>();
                foreach (var x in xvalues)
                {
                    // Each x gives one y in input order, so Y and XY stay index-aligned with X;
                    // for example, f(x)=x*x with x=2 gives y=4 and the point (2,4,0).
                    double y = function.Invoke(x);
                    yvalues.Add(y);
                    pts.Add(new Point3d(x, y, 0));
                }
                DA.SetDataList(0, yvalues);
                DA.SetDataList(1, pts);
            }
        }

        /// <summary>
        /// Provides an Icon for every component that will be visible in the User Interface.
        /// Icons need to be 24x24 pixels.
        /// You can add image files to your project resources and access them like this:
        /// return Resources.IconForThisComponent;
        /// </summary>
        protected override System.Drawing.Bitmap Icon => Properties.Resources.NewComponent;

        /// <summary>
        /// Each component must have a unique Guid to identify it. 
        /// It is vital this Guid doesn't change otherwise old ghx files 
        /// that use the old ID will partially fail during loading.
        /// </summary>
        public override Guid ComponentGuid => new Guid("78F18D47-A888-44F5-B698-8CEFFCED76BF");
    }
}
