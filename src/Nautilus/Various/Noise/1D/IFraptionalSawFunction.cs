/*
 * Exposes the inverse sawtooth function from MathTools in two forms: applied to an input list of
 * numbers, and as a Func<double, double> object that other components can call.
 */
using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using ELDEREX;
using Nautilus.Properties;
using System.Drawing;

namespace Nautilus.Various
{
    public class InverseSawFunctionComponent : GH_Component
    {
        public InverseSawFunctionComponent()
            : base("Inverse Saw Function", "InvSaw", "Inverse Saw Function", "Nautilus", "Function") { }
        public override GH_Exposure Exposure => GH_Exposure.tertiary;
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddNumberParameter("Values", "X", "Double values", GH_ParamAccess.list);
        }
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddNumberParameter("Results", "Y", "Results between [-1, 1]", GH_ParamAccess.list);
            pManager.AddGenericParameter("Function", "F(x)", "Function as an agnostic Func<double, double>", GH_ParamAccess.item);

        }
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            List<double> param = new List<double>();
            // Returns with no output at all, not even the function object, when the input list
            // cannot be read.
            if (!DA.GetDataList(0, param)) { return; }
            // The list overload of MathTools.InverseSawToothFunction produces the values. The
            // parameterless overload supplies the function object for output 1.
            DA.SetDataList(0, MathTools.InverseSawToothFunction(param));
            DA.SetData(1, MathTools.InverseSawToothFunction());
        }




        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Resources.InverseSawFunctionComponent;
            }
        }

        public override Guid ComponentGuid
        {
            get { return new Guid("5D6B294F-CDFD-4303-96F6-602467E04B04"); }
        }
    }
}
