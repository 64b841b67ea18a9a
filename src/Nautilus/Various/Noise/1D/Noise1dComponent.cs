/*
 * Samples one-dimensional fractal OpenSimplex noise at each input number, and also outputs the
 * same noise as a reusable Func<double, double>. One OpenSimplexNoise is built from the seed. Both
 * the list output and the function call EvaluateFractalNoiseBlender with the same scale, time,
 * details and roughness, so calling the function at x gives the value the list holds for x.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Grasshopper.Kernel;
using ELDEREX;
using Nautilus.Properties;
using System.Windows.Forms;

namespace Nautilus.Various
{
    public class Noise1DComponent : GH_Component
    {
        public Noise1DComponent()
            : base("Noise1D", "Noise1D", "Noise in 1D like the one in blender", "Nautilus", "Function") { }
        public override GH_Exposure Exposure => GH_Exposure.secondary;
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddNumberParameter("Values", "X", "List of double", GH_ParamAccess.list);
            pManager.AddNumberParameter("Scale", "S", "Scale coefficient, it is like a frequency, 1 is like Sinus(x), 0.1 is like Sinus(x*0.1) ", GH_ParamAccess.item, 1);
            pManager.AddNumberParameter("Time", "T", "Time", GH_ParamAccess.item, 0);
            pManager.AddNumberParameter("Details", "D", "Number of octave (scale multiplied by 2 each time)", GH_ParamAccess.item, 1);
            pManager.AddNumberParameter("Roughness", "R", "Roughness factor between 0 and 1.0", GH_ParamAccess.item, 0.5);
            pManager.AddIntegerParameter("Seed", "Seed", "Seed", GH_ParamAccess.item,1);
        }
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddNumberParameter("Output Noise", "O", "Output values of noise [0, 1]", GH_ParamAccess.list);
            pManager.AddGenericParameter("Function", "F(x)", "Function as an agnostic Func<double, double>", GH_ParamAccess.item);

        }
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            List<double> param = new List<double>();
            // The result of GetDataList is not checked. With no input, the list stays empty, the
            // value output is empty, and the function is still output.
            DA.GetDataList(0, param);
            double scale = 1;
            DA.GetData(1, ref scale);
            double time = 0;
            DA.GetData(2, ref time);

            double details = 1;
            DA.GetData(3, ref details);
            double roughness = 0.5;
            DA.GetData(4, ref roughness);
            int Seed = 1;
            DA.GetData(5, ref Seed);

            // A new generator is built from Seed on every solve, and the lambda below keeps this
            // same instance.
            OpenSimplexNoise simplex = new OpenSimplexNoise(Seed);
            List<double> res = new List<double>();
            // Values are evaluated one by one, in input order, so res lines up with param index
            // for index.
            foreach (var item in param)
            {
                res.Add(simplex.EvaluateFractalNoiseBlender(item, scale,time, details, roughness));
            }
            DA.SetDataList(0, res);
            // The lambda captures simplex and the local values of this solve, so later calls keep
            // these settings even after the inputs change.
            DA.SetData(1, new Func<double, double>(x => simplex.EvaluateFractalNoiseBlender(x, scale, time, details, roughness)));
        }




        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Resources.Noise1DComponent;
            }
        }

        public override Guid ComponentGuid
        {
            get { return new Guid("9EB5FA30-7380-484A-9F76-58A3EA10554B"); }
        }
    }
}
