using System;
using System.Collections.Generic;
using ELDEREX;
using Rhino.Geometry;
using Grasshopper.Kernel;
using Grasshopper;
using System.Drawing;

namespace Nautilus
{
    /// <summary>
    /// Evaluates fractal noise at the given points and also outputs a Func&lt;Point3d,double&gt;
    /// that evaluates the same noise with the same settings.
    /// </summary>
    public class NoiseBlenderComponent : GH_Component
    {
        GH_Document GrasshopperDocument;
        IGH_Component Component;
        OpenSimplexNoise op;

        /// <summary>
        /// These fields are read by scalarFieldEvaluator, so they must hold this solve's values
        /// when the delegate is created.
        /// </summary>
        double scale;
        double time;
        double details;
        double roughness;

        public NoiseBlenderComponent()
          : base("Noise Blender 3D", "NoiseBlender",
              "Noise in 3D like the one in blender",
              "Nautilus", "Field Scalar")
        {
        }

        public override GH_Exposure Exposure => GH_Exposure.tertiary;
        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddPointParameter("Points", "P", "List of points", GH_ParamAccess.list);
            pManager.AddNumberParameter("Scale", "S", "Scale coefficient, it is like a frequency, 1 is like Sinus(x), 0.1 is like Sinus(x*0.1) ", GH_ParamAccess.item, 1);
            pManager.AddNumberParameter("Time", "T", "Time", GH_ParamAccess.item,0);
            pManager.AddNumberParameter("Details","D", "Number of octave (scale multiplied by 2 each time)", GH_ParamAccess.item,1);
            pManager.AddNumberParameter("Roughness", "R", "Roughness factor between 0 and 1.0", GH_ParamAccess.item, 0.5);
            pManager.AddIntegerParameter("Seed", "Seed", "Seed", GH_ParamAccess.item,1);
        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddNumberParameter("Output Noise", "O", "Output values of noise [0, 1]", GH_ParamAccess.list);
            pManager.AddGenericParameter("ScalarField", "SF", "Scalar Field as Delegate Func<Point3d,double> scalarField", GH_ParamAccess.item);
        }

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        /// <param name="DA">The DA object can be used to retrieve data from input parameters and
        /// to store data in output parameters.</param>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            List<Point3d> pts = new List<Point3d>();
            DA.GetDataList(0,pts);
            // The fields persist between solves, so each one is reset before GetData; an input
            // that yields nothing then gets the default, not the previous solve's value.
            scale = 1;
            // Both are passed by ref to InputTools.Scroller, so they must be set before that call.
            Component = this;
            GrasshopperDocument = OnPingDocument();
            int index = 1;
            // InputTools.Scroller runs only while nothing is wired into Scale, and receives the
            // default of 1.
            if (Component.Params.Input[index].SourceCount == 0) { InputTools.Scroller(ref Component, ref GrasshopperDocument, index, 11f,6,6,scale); }
            DA.GetData(1, ref scale);
            time = 0;
            DA.GetData(2, ref time);
            details = 1;
            DA.GetData(3, ref details);
            roughness = 0.5;
            DA.GetData(4, ref roughness);
            int seed = 1;
            DA.GetData(5, ref seed);

            // A new instance per solve makes a change of Seed take effect.
            op = new OpenSimplexNoise(seed);
            List<double> vals = new List<double>();
            // An empty point list gives an empty output; the field delegate below is still
            // produced.
            foreach (Point3d pt in pts)
                vals.Add(op.EvaluateFractalNoiseBlender(pt, scale,time,details,roughness));
            DA.SetDataList(0, vals);
            // MemberwiseClone copies the numeric fields and the op reference, so the delegate
            // keeps this solve's settings even after later solves overwrite this instance.
            Func<Point3d, double> f = ((NoiseBlenderComponent)MemberwiseClone()).scalarFieldEvaluator;
            DA.SetData(1, f);
        }

        double scalarFieldEvaluator(Point3d pt)
        {
            return op.EvaluateFractalNoiseBlender(pt, scale, time, details, roughness);
        }

        /// <summary>
        /// Provides an Icon for the component.
        /// </summary>
        protected override System.Drawing.Bitmap Icon => Properties.Resources.NoiseBlenderComponent;

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid => new Guid("B5C60D4A-7C56-48A7-9607-D074A6B15574");
    }
}
