/*
 * Grasshopper component that reads scale, time, octave count, roughness, seed and a target
 * interval, builds an OpenSimplexNoise generator from the seed, and outputs a Func<Point3d,double>
 * scalar field. The inputs are stored in instance fields that the evaluator reads at call time.
 * When the Scale input has no wire, a scroller helper is applied to it before values are read.
 */
using Grasshopper.Kernel;
using ELDEREX;
using Rhino.Geometry;
using System;

namespace Nautilus.FieldScalar
{
    public class Scalar_Field_NOiseBlender : GH_Component
    {
        private GH_Document GrasshopperDocument;
        private IGH_Component Component;

        /// <summary>
        /// A new generator is created on every solve, so a copied component keeps the generator
        /// from its own solve.
        /// </summary>
        private OpenSimplexNoise op;

        private double scale;
        private double time;
        private double details;
        private double roughness;
        private Interval interval;

        public Scalar_Field_NOiseBlender() : base("Noise Blender 3D, Scalar Field", "NoiseBlenderSF", "Scalar Field representing Noise in 3D like the one in blender", "Nautilus", "Field Scalar")
        {

        }

        public override GH_Exposure Exposure => GH_Exposure.primary;

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddNumberParameter("Scale", "S", "Scale coefficient, it is like a frequency, 1 is like Sinus(x), 0.1 is like Sinus(x*0.1) ", GH_ParamAccess.item, 1);
            pManager.AddNumberParameter("Time", "T", "Time", GH_ParamAccess.item, 0);
            pManager.AddNumberParameter("Details", "D", "Number of octave (scale multiplied by 2 each time)", GH_ParamAccess.item, 1);
            pManager.AddNumberParameter("Roughness", "R", "Roughness factor between 0 and 1.0", GH_ParamAccess.item, 0.5);
            pManager.AddIntegerParameter("Seed", "Seed", "Seed", GH_ParamAccess.item, 1);
            pManager.AddIntervalParameter("Target", "T", "Target Domain, by default [0, 1]", GH_ParamAccess.item, new Rhino.Geometry.Interval(0,1));
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("ScalarField", "SF", "Scalar Field as Delegate Func<Point3d,double> scalarField", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // Reset before the scroller call, which receives it as its last argument, and before
            // GetData, so a solve never starts from the previous value.
            scale = 1;
            Component = this;
            GrasshopperDocument = OnPingDocument();

            //Check if the scroller is needed
            int i = 0;
            // Index 0 is the Scale input, so only an unconnected Scale triggers the scroller.
            if (Component.Params.Input[i].SourceCount == 0)
            {
                InputTools.Scroller(ref Component, ref GrasshopperDocument, i, 11.0F, 6, 6, scale);
            }
            DA.GetData(0, ref scale);

            time = 0;
            DA.GetData(1, ref time);

            details = 1;
            DA.GetData(2, ref details);

            roughness = 0.5;
            DA.GetData(3, ref roughness);

            int seed = 1;
            DA.GetData(4, ref seed);

            interval = new Interval(0, 1);
            // If no interval arrives, the default [0, 1] is assigned again.
            if (!DA.GetData(5, ref interval))
            {
                interval = new Interval(0, 1);
            }
            op = new OpenSimplexNoise(seed);

            // Binding to a memberwise copy freezes this solve's fields, so fields overwritten by
            // later solves never change delegates already sent downstream.
            Func<Point3d, double> scalarField = ((Scalar_Field_NOiseBlender)MemberwiseClone()).scalarFieldEvaluator;
            DA.SetData(0, scalarField);
        }

        private double scalarFieldEvaluator(Point3d pt)
        {
            // Each point is evaluated on demand with the copied parameters.
            return op.EvaluateFractalNoiseBlender(pt, scale, time, details, roughness, interval);
        }

        protected override System.Drawing.Bitmap Icon => Properties.Resources.NoiseBlenderComponent;

        public override Guid ComponentGuid => new Guid("D4C778D5-B28A-42BE-A4FB-226EE392ABAE");
    }
}
