using Grasshopper.Kernel;
using ELDEREX;
using Rhino;
using Rhino.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;


namespace Nautilus
{
    /// <summary>
    /// Exposes MathTools.SawToothFunction both as a list transform and as a reusable function
    /// object.
    /// </summary>
    public class SawFunctionComponent : GH_Component

    {
        public SawFunctionComponent()
          : base("Saw Function", "Saw",
              "Saw Function",
              "Nautilus", "Function")
        {
        }
        public override GH_Exposure Exposure => GH_Exposure.tertiary;

        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddNumberParameter("Values", "X", "Double values", GH_ParamAccess.list);
        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddNumberParameter("Results", "Y", "Results between [-1, 1]", GH_ParamAccess.list);
            pManager.AddGenericParameter("Function", "F(x)", "Function as an agnostic Func<double, double>", GH_ParamAccess.item);

        }

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        /// <param name="DA">The DA object is used to retrieve from inputs and store in outputs.</param>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            List<double> values = new List<double>();
            // With no values the component returns early, and neither output is set, including the
            // function.
            if (!DA.GetDataList(0, values)) { return; }

            // The list overload maps the input values. The output description gives the range as
            // [-1, 1].
            DA.SetDataList(0, MathTools.SawToothFunction(values));
            // The parameterless overload returns the function itself, which does not depend on the
            // input values.
            DA.SetData(1, MathTools.SawToothFunction());
        }

        /// <summary>
        /// Provides an Icon for the component.
        /// </summary>
        protected override System.Drawing.Bitmap Icon => Nautilus.Properties.Resources.SawFunctionComponent;

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid => new Guid("8D0C0D65-AA0E-4BDD-A098-97C3FBA3EEB3");
    }
}
