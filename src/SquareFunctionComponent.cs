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
    /// Exposes MathTools.SquareFunction both as a list transform and as a reusable function object.
    /// </summary>
    public class SquareFunctionComponent : GH_Component

    {
        public SquareFunctionComponent()
          : base("Square Function", "Square",
              "Transform double like the sinus function but with a square pattern",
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
            DA.SetDataList(0, MathTools.SquareFunction(values));
            // The parameterless overload returns the function itself, for components that take a
            // Func<double, double>.
            DA.SetData(1, MathTools.SquareFunction());
        }

        /// <summary>
        /// Provides an Icon for the component.
        /// </summary>
        protected override System.Drawing.Bitmap Icon => Nautilus.Properties.Resources.SquareFunctionComponent;

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid => new Guid("D895C90D-1DD5-4E8F-A87F-6ACDEEB64C64");
    }
}
