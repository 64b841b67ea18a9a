using System;
using System.Collections.Generic;
using System.Drawing;
using Grasshopper.Kernel;

namespace Nautilus.Various
{
    /// <summary>
    /// Exposes a triangle (zigzag) wave from the library in two forms: as values evaluated for a
    /// list of numbers, and as the function itself.
    /// </summary>
    public class ZigZagFunctionComponent : GH_Component
    {
        /// <summary>
        /// Initializes a new instance of the ZigZagFunctionComponent class.
        /// </summary>
        public ZigZagFunctionComponent()
          : base("ZigZag or Triangle Wave Function", "ZigZag",
              "Transform double like the sinus function but with a triangle wave/ZigZag pattern",
              "Nautilus", "Function")
        {
        }

        public override GH_Exposure Exposure
        {
            get
            {
                return GH_Exposure.tertiary;
            }
        }

        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddNumberParameter("Values", "X", "Double values", GH_ParamAccess.list);
        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddNumberParameter("Results", "Y", "Results between [-1, 1]", GH_ParamAccess.list);
            pManager.AddGenericParameter("Function", "F(x)", "Function as an agnostic Func<double, double>", GH_ParamAccess.item);
        }

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            List<double> inputs = new List<double>();
            // With no values, the solve ends before either output is set, so the function is not
            // output either.
            if (!DA.GetDataList(0, inputs)) return;

            // Direct tool execution using the library-side method
            DA.SetDataList(0, ELDEREX.MathTools.TriangleWave(inputs));
            // The parameterless overload's result is output as a generic item, separate from the
            // evaluated list.
            DA.SetData(1, ELDEREX.MathTools.TriangleWave());
        }

        /// <summary>
        /// Provides an Icon for the component.
        /// </summary>
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Nautilus.Properties.Resources.ZigZagFunctionComponent;
            }
        }

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("2C03FC9F-B4AE-4F6C-A01A-45B36489FC16"); }
        }
    }
}
