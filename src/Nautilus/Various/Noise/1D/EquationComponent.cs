/*
 * Evaluates a typed formula in the variables x, y, z, u, v, w and t once per row of seven number
 * lists, and outputs one number per row. SolveInstance reads the seven lists, giving any list it
 * cannot read a single 0. It pads all seven to the longest length and reads the formula text. It
 * then builds one FunctionFromText and fills a preallocated result array in parallel, by index.
 * The formula is input 7, after the seven variable inputs, so the order of registration fixes the
 * indices SolveInstance reads.
 */
using System;
using System.Collections.Generic;

using Grasshopper.Kernel;
using Rhino.Geometry;
using ELDEREX;
using Nautilus.Properties;
using System.Drawing;
using System.Threading.Tasks;

namespace Nautilus.Various
{
    public class EquationComponent : GH_Component
    {

        public EquationComponent()
            : base("Equation", "Equation", "Evaluate a function with variable x, y, z, u, v, w, t", "Nautilus", "Function") { }
        public override GH_Exposure Exposure => GH_Exposure.primary;
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddNumberParameter("x", "x", "x values", GH_ParamAccess.list, 0);
            pManager.AddNumberParameter("y", "y", "y values", GH_ParamAccess.list, 0);
            pManager.AddNumberParameter("z", "z", "z values", GH_ParamAccess.list, 0);
            pManager.AddNumberParameter("u", "u", "u values", GH_ParamAccess.list, 0);
            pManager.AddNumberParameter("v", "v", "v values", GH_ParamAccess.list, 0);
            pManager.AddNumberParameter("w", "w", "w values", GH_ParamAccess.list, 0);
            pManager.AddNumberParameter("t", "t", "t values", GH_ParamAccess.list, 0);

            // Marking the seven variable inputs optional lets the component solve when only some
            // of them are connected.
            pManager[0].Optional = true;
            pManager[1].Optional = true;
            pManager[2].Optional = true;
            pManager[3].Optional = true;
            pManager[4].Optional = true;
            pManager[5].Optional = true;
            pManager[6].Optional = true;
            pManager.AddTextParameter("Equation", "Eq", "Equation with variables  x, y, z, u, v, t, Formulas:+,-,*,/,%,asin(),acos(),atan(),sinh(),sinhc(),cosh(),tanh(),log10(),sqrt(),cos(),sin(),sinc(),tan(),exp(),sqr(),ln(),log(),abs(),trunc(),ceil(),floor(),not(),min(;),max(;),mod(;),pow(;),si(;;),if(;;),hypoth(;),atan2(;)", GH_ParamAccess.item, "sin(x+t) +sin(y+t) + sin(z+t)");
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddNumberParameter("Weights", "Wp", "Weight for each point", GH_ParamAccess.tree);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            List<double> lst_x = new List<double>();
            // When GetDataList fails, the list becomes a single 0, so this variable still has a
            // value at every row after padding.
            if (!DA.GetDataList(0, lst_x)) { lst_x = new List<double>() { 0 }; };

            List<double> lst_y = new List<double>();
            if (!DA.GetDataList(1, lst_y)) { lst_y = new List<double>() { 0 }; };

            List<double> lst_z = new List<double>();
            if (!DA.GetDataList(2, lst_z)) { lst_z = new List<double>() { 0 }; };

            List<double> lst_u = new List<double>();
            if (!DA.GetDataList(3, lst_u)) { lst_u = new List<double>() { 0 }; };

            List<double> lst_v = new List<double>();
            if (!DA.GetDataList(4, lst_v)) { lst_v = new List<double>() { 0 }; };

            List<double> lst_w = new List<double>();
            if (!DA.GetDataList(5, lst_w)) { lst_w = new List<double>() { 0 }; };

            List<double> lst_t = new List<double>();
            if (!DA.GetDataList(6, lst_t)) { lst_t = new List<double>() { 0 }; };

            // maxLength is the longest of the seven lists. For example, x with 3 values and every
            // other list with 1 gives 3, so three results are produced.
            int maxLength = Math.Max(Math.Max(Math.Max(lst_x.Count, lst_y.Count), Math.Max(lst_z.Count, lst_u.Count)), Math.Max(Math.Max(lst_v.Count, lst_w.Count), lst_t.Count));
            // Stops without output when every list is empty.
            if (maxLength == 0){return;}
            // Each list goes through Tools.FillListRepeatLast with maxLength so that the loop
            // below can read index i from all seven lists.
            lst_x = Tools.FillListRepeatLast(lst_x, maxLength, 0);
            lst_y = Tools.FillListRepeatLast(lst_y, maxLength, 0);
            lst_z = Tools.FillListRepeatLast(lst_z, maxLength, 0);
            lst_u = Tools.FillListRepeatLast(lst_u, maxLength, 0);
            lst_v = Tools.FillListRepeatLast(lst_v, maxLength, 0);
            lst_w = Tools.FillListRepeatLast(lst_w, maxLength, 0);
            lst_t = Tools.FillListRepeatLast(lst_t, maxLength, 0);


            string equation = "sin(x+t)+sin(y+t)+sin(z+t)";
            DA.GetData(7, ref equation);

            // These names are listed in the same order as the arguments passed to Evaluate in the
            // loop. Keep the two in step when adding or removing a variable.
            List<string> variables = new List<string>() {"x","y","z","u","v","w","t"};
            FunctionFromText func = new FunctionFromText(equation, variables);
            // Each parallel iteration writes only its own slot results[i], so the output keeps
            // input order without locking. The single func instance is shared by all iterations,
            // so Evaluate runs on several threads at once.
            double[] results = new double[maxLength ];
            Parallel.For(0, maxLength, i =>
            {
                results[i] = func.Evaluate(lst_x[i], lst_y[i], lst_z[i], lst_u[i],lst_v[i], lst_w[i], lst_t[i]);
            });
            DA.SetDataList(0,results);
        }
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Resources.WeightsOnPointFromEquationComponent;
            }
        }
        /// <summary>
        /// Grasshopper finds this component in saved definitions by this GUID, so changing it stops
        /// existing definitions from locating it.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("4A85FC9B-8023-4492-8DE0-7DA0964240AA"); }
        }

    }
}
