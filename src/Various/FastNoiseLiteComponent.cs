/*
 * Builds one configured noise generator from the component inputs and samples it at every input
 * point. It returns the samples, gradient colours derived from them, and a point-to-value delegate
 * over the same generator. SolveInstance runs in a single pass. It reads each setting, and first
 * calls InputTools to attach a control whenever that input has no source. It then maps the integer
 * codes onto the generator's enum setters through switch statements. Sampling runs in parallel
 * into a fixed array, and colours are then computed one by one from a rescaled copy of the
 * samples.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Grasshopper.Kernel;
using Rhino.Geometry;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Special;
using Grasshopper.Kernel.Types;
using ELDEREX;
using System.Threading.Tasks;
using Grasshopper.GUI.Gradient;

namespace Nautilus.Various
{
    /// <summary>
    /// Grasshopper component whose three outputs all come from one FastNoiseLite instance built in
    /// each solve.
    /// </summary>
    public class FastNoiseLiteComponent : GH_Component
    {
        /// <summary>
        /// Refreshed at the start of each solve from OnPingDocument and passed by reference to
        /// every InputTools call.
        /// </summary>
        private GH_Document GrasshopperDocument;
        /// <summary>
        /// Holds this component typed as IGH_Component; assigned at the start of each solve and
        /// passed by reference to InputTools.
        /// </summary>
        private IGH_Component Component;
        /// <summary>
        /// Index of the optional Gradient input, kept from registration and used in SolveInstance
        /// to look up its sources.
        /// </summary>
        private int inputGradient;

        public FastNoiseLiteComponent()
          : base("Fast Noise Lite", "FastNoiseLite",
              "Fast Noise Lite from https://code.example/noise/FastNoiseLite FastNoise Lite is an extremely portable open source noise generation library with a large selection of noise algorithms. This library focuses on high performance while avoiding platform/language specific features, allowing for easy ports to as many possible languages. This project is an evolution of the original FastNoise library and shares the same goal: An easy to use library that can quickly be integrated into a project and provides performant modern noise generation." +
                "See a breakdown of changes from the transition to FastNoise Lite here  " +
                "If you are looking for a more extensive noise generation library consider using FastNoise2. " +
                "It provides large performance gains thanks to SIMD and uses a node graph structure to allow complex noise configurations with lots of flexibility. " +
                "Features " +
                "2D & 3D sampling " +
                "OpenSimplex2 noise " +
                "OpenSimplex2S noise " +
                "Cellular (Voronoi) noise " +
                "Perlin noise " +
                "Value noise " +
                "Value Cubic noises, " +
                "// MIT License " +
                " Copyright(c) 2023 Alex Moreno (alex.moreno@mail.example)" +
                "2023 Contributors",
              "Nautilus", "Field Scalar")
        { }

        public override GH_Exposure Exposure => GH_Exposure.tertiary;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddPointParameter("Points", "P", "List of points", GH_ParamAccess.list);
            // These integer codes match the cases of the noise type switch in SolveInstance, where
            // Cellular is 0 and ValueCubic is 5.
            pManager.AddIntegerParameter("Noise Type", "N", "Cellular=0, OpenSimplex2=1, OpenSimplex2S=2, Perlin=3, Value=4,ValueCubic=5", GH_ParamAccess.item, 1);
            pManager.AddIntegerParameter("Rotation 3d", "R", "None            = 0ImproveXYPlanes = 1;ImproveXZPlanes = 2", GH_ParamAccess.item, 1);
            pManager.AddNumberParameter("Frequency", "F", "The cell size (real unit) is 1 / Frequency", GH_ParamAccess.item, 0.1);
            // In SolveInstance, code 2 selects PingPong, 3 selects Ridged, and 4 and 5 select the
            // two domain warp fractal types.
            pManager.AddIntegerParameter("Fractal Type", "R", "FractalType.None = 0, , FractalType.FBm = 1, FractalType.PingPong = 2, FractalType.Ridged = 2, FractalType.DomainWarpIndependent (NOT EFFECT NOW) =4, FractalType.DomainWarpProgressive (NOT EFFECT NOW) = 5", GH_ParamAccess.item, 1);
            pManager.AddIntegerParameter("Octaves", "O", "Number of octaves (1,12)", GH_ParamAccess.item, 1);
            pManager.AddNumberParameter("Lacunarity", "L", "Lacunarity", GH_ParamAccess.item, 1.0);
            pManager.AddNumberParameter("Gain", "G", "Gain [0, 1]", GH_ParamAccess.item, 0.5);
            pManager.AddNumberParameter("FractalWeightedStrength", "W", "FractalWeightedStrength [0, 1]", GH_ParamAccess.item, 0.5);
            pManager.AddNumberParameter("PingPong Strength", "P", "Gain [0, 10[", GH_ParamAccess.item, 1.0);
            pManager.AddIntegerParameter("Distance Type", "D", "Euclidean   = 0, EuclideanSq = 1,Hybrid = 2,Manhattan = 3", GH_ParamAccess.item,0);
            pManager.AddIntegerParameter("CellularReturnType", "C", "CellValue    = 0, Distance = 1, Distance2 = 2, Distance2Add = 3, Distance2Div = 4,Distance2Mul = 5, Distance2Su = 6", GH_ParamAccess.item, 0);
            pManager.AddNumberParameter("cellularJitter", "J", "Jitter for [0, 1]", GH_ParamAccess.item, 0.5);
            pManager.AddBooleanParameter("Invert", "I", "Invert", GH_ParamAccess.item, false);
            // Registered with no default and marked optional, so the component still solves when
            // nothing is connected; greyscale is then used.
            inputGradient = pManager.AddGenericParameter("Gradient", "Gr", "Connect a Gradient to control the output coloring", GH_ParamAccess.item);
            pManager[inputGradient].Optional = true;
            // Registered last, at index 15, which SolveInstance reads by that fixed number.
            pManager.AddIntegerParameter("Seed", "S", "Random seed", GH_ParamAccess.item, 1);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddNumberParameter("Output Noise", "Wp", "Weight for each Point, [-1, 1] or [0, 1]", GH_ParamAccess.list);
            pManager.AddColourParameter("Colors", "Cp", "Color fo each Point", GH_ParamAccess.list);
            // Carries a Func<Point3d,double> that closes over the generator built during the
            // solve.
            pManager.AddGenericParameter("ScalarField", "SF", "Scalar Field as Delegate Func<Point3d,double> scalarField", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // Set on every solve so that the ref arguments passed to InputTools point at this
            // component and its current document.
            Component = this;
            GrasshopperDocument = OnPingDocument();

            var lst_points = new List<Point3d>();
            // With no points, the solve stops here, before any control is attached or any output
            // is set.
            if (!DA.GetDataList(0, lst_points)) return;


            int inputType = 0;
            int i = 1;
            // InputTools is called only when the input is unconnected; the label order follows the
            // case numbers of the switch below, with Cellular at 0.
            if (Component.Params.Input[i].SourceCount == 0)
                InputTools.List(ref Component, ref GrasshopperDocument, i, 11, new List<string>() { "Cellular", "OpenSimplex2", "OpenSimplex2S", "Perlin", "Value", "ValueCubic" });
            // The return value of GetData is ignored, so if nothing arrives the local's initial
            // value is used.
            DA.GetData(i, ref inputType);


            int inputRotationType3D = 0;
            i = 2;
            if (Component.Params.Input[i].SourceCount == 0)
                InputTools.List(ref Component, ref GrasshopperDocument, i, 11, new List<string>() { "None", "ImproveXYPlanes", "ImproveXZPlanes" });
            DA.GetData(i, ref inputRotationType3D);

            double inputFrequency = 0.1;
            i = 3;
            if (Component.Params.Input[i].SourceCount == 0)
                InputTools.Scroller(ref Component, ref GrasshopperDocument, i, 11, 6, 6, 0.1);
            DA.GetData(i, ref inputFrequency);

            int inputFractalType = 0;
            i = 4;
            if (Component.Params.Input[i].SourceCount == 0)
                InputTools.List(ref Component, ref GrasshopperDocument, i, 11, new List<string>() { "FractalType.None", "FractalType.FBm", "FractalType.PingPong", "FractalType.Ridged" });
            DA.GetData(i, ref inputFractalType);

            int inputFractalOctaves = 1;
            i = 5;
            if (Component.Params.Input[i].SourceCount == 0)
                InputTools.Slider(ref Component, ref GrasshopperDocument, i, 11, 1, 12, 0, 1);
            DA.GetData(i, ref inputFractalOctaves);

            double inputFractalLacunarity = 1;
            i = 6;
            if (Component.Params.Input[i].SourceCount == 0)
                InputTools.Slider(ref Component, ref GrasshopperDocument, i, 11, 0, 10, 2, 1);
            DA.GetData(i, ref inputFractalLacunarity);

            double inputFractalGain = 0.5;
            i = 7;
            if (Component.Params.Input[i].SourceCount == 0)
                InputTools.Slider(ref Component, ref GrasshopperDocument, i, 11, 0, 1, 2, 0.5);
            DA.GetData(i, ref inputFractalGain);

            double inputFractalWeightedStrength = 0.5;
            i = 8;
            if (Component.Params.Input[i].SourceCount == 0)
                InputTools.Slider(ref Component, ref GrasshopperDocument, i, 11, 0, 1, 2, 0.5);
            DA.GetData(i, ref inputFractalWeightedStrength);

            double inputFractalPingPongStrength = 0.5;
            i = 9;
            if (Component.Params.Input[i].SourceCount == 0)
                InputTools.Slider(ref Component, ref GrasshopperDocument, i, 11, 0, 10, 2, 1);
            DA.GetData(i, ref inputFractalPingPongStrength);

            int inputCellularDistanceFunction = 0;
            i = 10;
            if (Component.Params.Input[i].SourceCount == 0)
                InputTools.List(ref Component, ref GrasshopperDocument, i, 11, new List<string>() { " Euclidean", "EuclideanSq", "Hybrid", "Manhattan" });
            DA.GetData(i, ref inputCellularDistanceFunction);

            int inputCellularReturnType = 0;
            i = 11;
            if (Component.Params.Input[i].SourceCount == 0)
                InputTools.List(ref Component, ref GrasshopperDocument, i, 11, new List<string>() { " CellValue", "Distance", "Distance2", "Distance2Add", "Distance2Div", "Distance2Mul", "Distance2Su" });
            DA.GetData(i, ref inputCellularReturnType);

            
            double inputCellularJitter = 0.5;
            i = 12;
            if (Component.Params.Input[i].SourceCount == 0)
                InputTools.Slider(ref Component, ref GrasshopperDocument, i, 11, 0, 1, 2, 0.5);
            DA.GetData(i, ref inputCellularJitter);

            bool invert = false;
            i = 13;
            if (Component.Params.Input[i].SourceCount == 0)
                InputTools.ToggleButton(ref Component, ref GrasshopperDocument, i, 11, false);
            DA.GetData(i, ref invert);

            // Greyscale is the gradient used when the Gradient input has no source.
            GH_Gradient gradient = GH_Gradient.GreyScale();
            if (base.Params.Input[inputGradient].Sources.Count > 0)
            {
                // Resolves the first source's top-level object, so a gradient control wired
                // straight in is read from the canvas instead of through the data stream.
                var id = base.Params.Input[inputGradient].Sources[0].Attributes.GetTopLevel.DocObject.InstanceGuid;
                IGH_DocumentObject docObj = GrasshopperDocument.FindObject(id, true);
                GH_GradientControl gr = docObj as GH_GradientControl;
                if (gr != null && gr.Gradient != null)
                    gradient = gr.Gradient;
                else
                {
                    GH_ObjectWrapper obj = null;
                    // If the wrapped value cannot be read, the whole solve returns here and all
                    // three outputs stay unset.
                    if (!DA.GetData(inputGradient, ref obj)) return;

                    // A connected value that does not cast to a gradient falls back to
                    // EarthlyBrown, not greyscale.
                    if (!obj.CastTo(out gradient))
                        gradient = GH_Gradient.EarthlyBrown();
                }
            }



            int seed = 1;
            // Seed is read by the fixed index 15, the last input. Its return value is ignored, so
            // the seed stays 1 if nothing arrives.
            DA.GetData(15 , ref seed);
            

            // A fresh generator is made each solve. Every setter below configures this one
            // instance, which the sampling loop and the delegate output then share.
            var noise = new FastNoiseLite();
            noise.SetSeed(seed);
            // A code with no case, such as 6 or -1, calls no setter, so the generator keeps the
            // noise type it started with.
            switch (inputType)
            {
                case 0:
                    noise.SetNoiseType(FastNoiseLite.NoiseType.Cellular);
                    break;
                case 1:
                    noise.SetNoiseType(FastNoiseLite.NoiseType.OpenSimplex2);
                    break;
                case 2:
                    noise.SetNoiseType(FastNoiseLite.NoiseType.OpenSimplex2S);
                    break;
                case 3:
                    noise.SetNoiseType(FastNoiseLite.NoiseType.Perlin);
                    break;
                case 4:
                    noise.SetNoiseType(FastNoiseLite.NoiseType.Value);
                    break;
                case 5:
                    noise.SetNoiseType(FastNoiseLite.NoiseType.ValueCubic);
                    break;
            }
            // The double inputs are narrowed to float before they are passed to the generator.
            noise.SetFrequency((float)inputFrequency);
            noise.SetFractalLacunarity((float)inputFractalLacunarity);
            noise.SetFractalGain((float)inputFractalGain);
            noise.SetFractalOctaves(inputFractalOctaves);
            noise.SetFractalPingPongStrength((float)inputFractalPingPongStrength);

            // Codes 4 and 5 reach the domain warp fractal types, which the value list attached
            // earlier does not offer.
            switch (inputFractalType)
            {
                case 0:
                    noise.SetFractalType(FastNoiseLite.FractalType.None);
                    break;
                case 1:
                    noise.SetFractalType(FastNoiseLite.FractalType.FBm);
                    break;
                case 2:
                    noise.SetFractalType(FastNoiseLite.FractalType.PingPong);
                    break;
                case 3:
                    noise.SetFractalType(FastNoiseLite.FractalType.Ridged);
                    break;
                case 4:
                    noise.SetFractalType(FastNoiseLite.FractalType.DomainWarpIndependent);
                    break;
                case 5:
                    noise.SetFractalType(FastNoiseLite.FractalType.DomainWarpProgressive);
                    break;
            }

            switch (inputCellularDistanceFunction)
            {
                case 0:
                    noise.SetCellularDistanceFunction(FastNoiseLite.CellularDistanceFunction.Euclidean);
                    break;
                case 1:
                    noise.SetCellularDistanceFunction(FastNoiseLite.CellularDistanceFunction.EuclideanSq);
                    break;
                case 2:
                    noise.SetCellularDistanceFunction(FastNoiseLite.CellularDistanceFunction.Hybrid);
                    break;
                case 3:
                    noise.SetCellularDistanceFunction(FastNoiseLite.CellularDistanceFunction.Manhattan);
                    break;
            }

            // The last label, Distance2Su at index 6, selects Distance2Sub here.
            switch (inputCellularReturnType)
            {
                case 0:
                    noise.SetCellularReturnType(FastNoiseLite.CellularReturnType.CellValue);
                    break;
                case 1:
                    noise.SetCellularReturnType(FastNoiseLite.CellularReturnType.Distance);
                    break;
                case 2:
                    noise.SetCellularReturnType(FastNoiseLite.CellularReturnType.Distance2);
                    break;
                case 3:
                    noise.SetCellularReturnType(FastNoiseLite.CellularReturnType.Distance2Add);
                    break;
                case 4:
                    noise.SetCellularReturnType(FastNoiseLite.CellularReturnType.Distance2Div);
                    break;
                case 5:
                    noise.SetCellularReturnType(FastNoiseLite.CellularReturnType.Distance2Mul);
                    break;
                case 6:
                    noise.SetCellularReturnType(FastNoiseLite.CellularReturnType.Distance2Sub);
                    break;
            }

            noise.SetCellularJitter((float)inputCellularJitter);


            // The warp type is fixed at 0, so only the BasicGrid case runs.
            int domainWarpType = 0;
            switch (domainWarpType)
            {
                case 0:
                    noise.SetDomainWarpType(FastNoiseLite.DomainWarpType.BasicGrid);
                    break;
                case 1:
                    noise.SetDomainWarpType(FastNoiseLite.DomainWarpType.OpenSimplex2);
                    break;
                case 2:
                    noise.SetDomainWarpType(FastNoiseLite.DomainWarpType.OpenSimplex2Reduced);
                    break;
            }
            // The warp amplitude is likewise fixed at 1 and has no input.
            var inputDomainWarpAmplitude = 1.0;
            noise.SetDomainWarpAmp((float)inputDomainWarpAmplitude);

            switch (inputRotationType3D)
            {
                case 0: //None
                    noise.SetRotationType3D(FastNoiseLite.RotationType3D.None);
                    break;
                case 1:
                    noise.SetRotationType3D(FastNoiseLite.RotationType3D.ImproveXYPlanes);
                    break;
                case 2:
                    noise.SetRotationType3D(FastNoiseLite.RotationType3D.ImproveXZPlanes);
                    break;
            }

            // All configuration is finished before the first GetNoise call below.
            noise.SetFractalWeightedStrength((float)inputFractalWeightedStrength);
            //Getting Noise Values
            var noiseData = new double[lst_points.Count];
            // Each iteration writes only its own slot k of noiseData, so output order matches
            // point order. Invert negates each sample; for example, 0.25 becomes -0.25.
            Parallel.For(0, lst_points.Count, k =>
            {
                // Coordinates are narrowed from double to float before sampling, so large
                // coordinate values lose precision.
                float x = (float)lst_points[k].X;
                float y = (float)lst_points[k].Y;
                float z = (float)lst_points[k].Z;
                if (invert)
                    noiseData[k] = -noise.GetNoise(x, y, z);
                else
                    noiseData[k] = noise.GetNoise(x, y, z);
            });

            // Raw samples go to the first output, already sign-flipped when Invert is on.
            DA.SetDataList(0, noiseData.ToList());

            //Color computing
            var colors = new System.Drawing.Color[noiseData.Length];
            // Colours are looked up from the values MathTools.Scale returns for bounds 0 and 1,
            // not from the raw samples. Each colour goes to the same index as its point.
            var nrm = MathTools.Scale(noiseData.ToList(), 0, 1);
            for (int k = 0; k < nrm.Count; k++)
                colors[k] = gradient.ColourAt(nrm[k]);
            DA.SetDataList(1, colors);

            //Function data
            Func<Point3d, double> scalarField = p => invert ? -noise.GetNoisePoint3d(p) : noise.GetNoisePoint3d(p);
            DA.SetData(2, scalarField);
        }

        protected override System.Drawing.Bitmap Icon => Properties.Resources.FastNoiseLiteComponent;
        public override Guid ComponentGuid => new Guid("DAE18657-21E3-4E62-B36F-FD5A5A75B71D");
    }
}
