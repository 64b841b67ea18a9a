/*
 * Samples FastNoiseLite noise at every vertex of an input mesh, optionally after displacing each
 * vertex position with a second, domain-warp generator, and returns a gradient-coloured copy of
 * the mesh plus the raw per-vertex values. SolveInstance reads the 25 inputs by fixed index, in
 * the order RegisterInputParams declares them. For each input with no wire attached, it first
 * calls an InputTools helper with the cached component and document before reading the value. It
 * then configures a main FastNoiseLite instance and, when the warp type is non-zero, a separate
 * warp instance. Finally it fills a per-vertex array in parallel and hands it to MeshTools for
 * colouring.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Grasshopper.GUI.Gradient;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Special;
using Grasshopper.Kernel.Types;
using Rhino.DocObjects;
using Rhino.Geometry;
using ELDEREX;

namespace Nautilus
{
    /// <summary>
    /// Grasshopper component that reads noise and warp settings, evaluates noise per mesh vertex,
    /// and writes a coloured mesh and a list of values whose order follows the mesh's vertex
    /// indices.
    /// </summary>
    public class FastNoiseLiteDomainWarpOnMeshComponent : GH_Component
    {
        /// <summary>
        /// Set to the owning document at the start of every solve so it can be passed by reference
        /// to the InputTools helpers.
        /// </summary>
        private GH_Document GrasshopperDocument;
        /// <summary>
        /// Holds this component as an IGH_Component, reassigned on every solve, because the
        /// InputTools calls take it by reference and a ref argument cannot be this.
        /// </summary>
        private IGH_Component Component;
        /// <summary>
        /// Index returned when the gradient input is registered; with the order below it is 14, and
        /// SolveInstance uses it to inspect that input's sources.
        /// </summary>
        private int inputGradient;

        /// <summary>
        /// Initializes a new instance of the FastNoiseLiteDomainWarpOnMeshComponent class.
        /// </summary>
        public FastNoiseLiteDomainWarpOnMeshComponent()
            : base("Fast Noise Lite on Mesh Domain Warp", "MeshFastNoiseLiteWarp",
                "Fast Noise Lite from https://noise.example/FastNoiseLite " +

                "FastNoise Lite is an extremely portable open source noise generation library with a large selection " +
                "of noise algorithms. This library focuses on high performance while avoiding platform/language " +
                "specific features, allowing for easy ports to as many possible languages. This project is an evolution " +
                "of the original FastNoise library and shares the same goal: An easy to use library that can quickly be " +
                "integrated into a project and provides performant modern noise generation." +
                "See a breakdown of changes from the transition to FastNoise Lite here  " +

                "If you are looking for a more extensive noise generation library consider using FastNoise2. It provides large " +
                "performance gains thanks to SIMD and uses a node graph structure to allow complex noise configurations with lots " +
                "of flexibility. " +

                "Features " +
                "2D & 3D sampling " +
                "OpenSimplex2 noise OpenSimplex2S noise " +
                "Cellular (Voronoi) noise " +
                "Perlin noise " +
                "Value noise Value Cubic noises, " +

                "// MIT License " +

                " Copyright(c) 2023 Alex Sample (alex.sample@mail.example)2023 Contributors",
                "Nautilus", "MeshCalc")
        {
        }



        /// <summary>
        /// Gets the Exposure property.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.tertiary;

        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            // Registration order fixes every input index that SolveInstance reads: mesh 0 through
            // warp gain 24. Inserting, removing or reordering a parameter here shifts every later
            // index, so the hard-coded i values and DA.GetData(15, ...) must change to match.
            pManager.AddMeshParameter("Mesh", "mP", "Mesh used just for its Points",
                GH_ParamAccess.item);

            // The integer codes listed here are the same codes the noise-type switch in
            // SolveInstance maps to FastNoiseLite.NoiseType.
            pManager.AddIntegerParameter("Noise Type", "N", "Cellular=0, OpenSimplex2=1, OpenSimplex2S=2, Perlin=3, Value=4,ValueCubic=5",
                GH_ParamAccess.item, 1);

            // Codes 0 to 2 map to RotationType3D.None, ImproveXYPlanes and ImproveXZPlanes on the
            // main generator.
            pManager.AddIntegerParameter("Rotation 3d", "R", "None = 0, ImproveXYPlanes = 1, ImproveXZPlanes = 2",
                GH_ParamAccess.item, 1);

            // Worked example of the description: the default 0.1 gives a cell size of 1 / 0.1 = 10
            // model units.
            pManager.AddNumberParameter("Frequency", "F", "The cell size (real unit) is 1 / Frequency", GH_ParamAccess.item, 0.1);

            // Read at index 4 for the main generator; its codes 0 to 3 match the switch that calls
            // SetFractalType.
            pManager.AddIntegerParameter("Fractal Type", "R", "FractalType.None = 0, , FractalType.FBm = 1, FractalType.PingPong = 2, FractalType.Ridged = 3",
                GH_ParamAccess.item, 1);

            // The slider created for this input when it is unwired uses the same 1 and 12 bounds
            // as this description.
            pManager.AddIntegerParameter("Octaves", "O", "Number of octaves (1,12)", GH_ParamAccess.item, 1);

            pManager.AddNumberParameter("Lacunarity", "L", "Lacunarity", GH_ParamAccess.item, 1.0);

            pManager.AddNumberParameter("Gain", "G", "Gain [0, 1]", GH_ParamAccess.item, 0.5);

            pManager.AddNumberParameter("FractalWeightedStrength", "W", "FractalWeightedStrength [0, 1]", GH_ParamAccess.item, 0.5);

            pManager.AddNumberParameter("PingPong Strength", "P", "Gain [0, 10[", GH_ParamAccess.item, 1.0);

            // Used only by the cellular noise settings; codes 0 to 3 follow the order of the
            // cellular distance switch.
            pManager.AddIntegerParameter("Distance Type", "D", "Euclidean   = 0, EuclideanSq = 1,Hybrid = 2,Manhattan = 3", GH_ParamAccess.item, 0);

            // Codes 0 to 6 follow the order of the CellularReturnType switch; code 6 selects
            // Distance2Sub.
            pManager.AddIntegerParameter("CellularReturnType", "C", "CellValue    = 0, Distance = 1, Distance2 = 2, Distance2Add = 3, Distance2Div = 4," +
                                                                    "Distance2Mul = 5, Distance2Su = 6",
                GH_ParamAccess.item, 0);

            pManager.AddNumberParameter("cellularJitter", "J", "Jitter for [0, 1]", GH_ParamAccess.item, 0.5);

            // When true, every sampled value is negated before it is stored, so 0.3 becomes -0.3.
            pManager.AddBooleanParameter("Invert", "I", "Invert", GH_ParamAccess.item, false);

            // Generic rather than typed, so that either a gradient control object or any value
            // castable to GH_Gradient can be connected.
            inputGradient = pManager.AddGenericParameter("Gradient", "Gr", "Connect a Gradient to control the output coloring", GH_ParamAccess.item);

            // Optional so the component still solves with nothing connected here; in that case
            // SolveInstance keeps the greyscale gradient.
            pManager[inputGradient].Optional = true;

            // Read at index 15 with DA.GetData and no InputTools call, so when unwired it falls
            // back to this registered default of 1.
            pManager.AddIntegerParameter("Seed", "S", "Random seed", GH_ParamAccess.item, 1);
            // Code 0 selects the unwarped branch in SolveInstance; codes 1 to 3 choose the
            // DomainWarpType of the separate warp generator.
            pManager.AddIntegerParameter("Warp Domain Type", "DW", "None   = 0, OpenSimplex2 = 1,OpenSimplex2Reduced = 2,BasicGrid = 3",
                GH_ParamAccess.item, 0);

            pManager.AddIntegerParameter("Warp Rotation 3d", "Rw", "None = 0, ImproveXYPlanes = 1, ImproveXZPlanes = 2",
                GH_ParamAccess.item, 1);

            // Passed to SetDomainWarpAmp on the warp generator at index 18.
            pManager.AddNumberParameter("Warp  Amplitude", "Aw", "Maximum movement distance", GH_ParamAccess.item, 0.5);

            pManager.AddIntegerParameter("Warp  Seed", "Sw", "Random seed", GH_ParamAccess.item, 1337);

            pManager.AddNumberParameter("Warp Frequency", "Fw", "The cell size (real unit) is 1 / Frequency", GH_ParamAccess.item, 0.1);

            // Second parameter with this name, at index 21; it sets the fractal type of the warp
            // generator, not the main one.
            pManager.AddIntegerParameter("Fractal Type", "R", "FractalType.None = 0, FractalType.DomainWarpIndependent =1, FractalType.DomainWarpProgressive = 2",
                GH_ParamAccess.item, 1);

            pManager.AddIntegerParameter("Warp Octaves", "Ow", "Number of octaves (1,12)", GH_ParamAccess.item, 1);

            pManager.AddNumberParameter("Warp Lacunarity", "Lw", "Lacunarity", GH_ParamAccess.item, 1.0);

            pManager.AddNumberParameter("Warp Gain", "Gw", "Gain [0, 1]", GH_ParamAccess.item, 0.5);
        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            // Output 0 receives the mesh produced by MeshTools.ColorMeshListGradientAutoScale from
            // the input mesh, the values and the gradient.
            pManager.AddMeshParameter("Mesh", "mPC", "Mesh with initial Points and Colors on each vertex (depending of the input Gradiant)",
                GH_ParamAccess.item);
            // Output 1 is a list with one value per mesh vertex, in vertex index order.
            pManager.AddNumberParameter("Output Noise", "Wv", "Weight for each mesh Vertex, [-1, 1] or [0, 1]", GH_ParamAccess.list);
        }

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        /// <param name="DA">The DA object is used to retrieve from inputs and store in outputs.</param>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // Refresh both cached fields on every solve, because each InputTools call below
            // receives them by reference.
            Component = this;
            // OnPingDocument returns the Grasshopper document that contains this component; it is
            // also used later to look up the gradient source object.
            GrasshopperDocument = OnPingDocument();

            Mesh mesh = null;
            // Without a mesh the solve ends here and neither output is set.
            if (!DA.GetData(0, ref mesh))
                return;

            // Each block below sets i, calls InputTools with the same arguments only when input i
            // has no source, and then reads input i into its local.
            int i;
            int noiseType = 0;
            i = 1;
            // SourceCount is 0 only when nothing is wired in, so an input that already has a
            // source is not passed to InputTools.
            if (Component.Params.Input[i].SourceCount == 0)
            {
                // The labels are in the same order as the integer codes the noise-type switch
                // expects, so label position k pairs with code k.
                InputTools.List(ref Component, ref GrasshopperDocument,i,
                    11f,
                    new List<string>
                    {
                        "Cellular",
                        "OpenSimplex2",
                        "OpenSimplex2S",
                        "Perlin",
                        "Value",
                        "ValueCubic"
                    });

            }


            // If GetData yields nothing, noiseType stays 0, which the switch below maps to
            // Cellular.
            DA.GetData(i, ref noiseType);



            int rotationType3dInt = 0;
            i = 2;
            // Same pattern for 3D rotation; the three labels follow codes 0 to 2 of the rotation
            // switch.
            if (Component.Params.Input[i].SourceCount == 0)
            {
                InputTools.List(ref Component, ref GrasshopperDocument, i,
                    11f,
                    new List<string>
                    {
                        "None",
                        "ImproveXYPlanes",
                        "ImproveXZPlanes"
                    });
            }

            DA.GetData(i, ref rotationType3dInt);


            double frequency = 0.1;

            i = 3;
            if (Component.Params.Input[i].SourceCount == 0)
            {
                // Frequency is fed from a Scroller rather than a Slider when unwired; the value
                // read is cast to float before SetFrequency.
                InputTools.Scroller(ref Component, ref GrasshopperDocument, i,
                    11f,
                6, 6,0.1);
            }

            DA.GetData(i, ref frequency);


            // Main-generator fractal type; it is a different local from the warp fractalType read
            // at index 21.
            int fractalTypeInt = 0;

            i = 4;
            if (Component.Params.Input[i].SourceCount == 0)
            {
                InputTools.List(ref Component, ref GrasshopperDocument, i,
                    11f,
                    new List<string>
                    {
                        "FractalType.None",
                        "FractalType.FBm",
                        "FractalType.PingPong",
                        "FractalType.Ridged"
                    });
            }

            DA.GetData(i, ref fractalTypeInt);







            int octaves = 1;

            i = 5;
            if (Component.Params.Input[i].SourceCount == 0)
            {
                // For octaves the bounds 1 and 12 match the input description, and the value is
                // read into an int.
                InputTools.Slider(ref Component, ref GrasshopperDocument, i,
                    11f,
                    1, 12, 0, 1.0);
            }


            DA.GetData(i, ref octaves);



            double lacunarity = 1.0;

            i = 6;
            if (Component.Params.Input[i].SourceCount == 0)
            {
                // Lacunarity control spans 0 to 10 with a starting value of 1.0, matching the
                // registered default.
                InputTools.Slider(ref Component, ref GrasshopperDocument, i,
                    11f,
                    0, 10, 2, 1.0);
            }

            DA.GetData(i, ref lacunarity);



            double gain = 0.5;

            i = 7;
            if (Component.Params.Input[i].SourceCount == 0)
            {
                InputTools.Slider(ref Component, ref GrasshopperDocument, i,
                    11f,
                    0, 1, 2, 0.5);
            }


            DA.GetData(i, ref gain);



            double fractalWeightedStrength = 0.5;

            i = 8;
            if (Component.Params.Input[i].SourceCount == 0)
            {
                InputTools.Slider(ref Component, ref GrasshopperDocument, i,
                    11f,
                    0, 1, 2, 0.5);
            }

            DA.GetData(i, ref fractalWeightedStrength);



            // The local starts at 0.5, but a successful read replaces it with the input value,
            // whose registered default is 1.0.
            double pingPongStrength = 0.5;

            i = 9;
            if (Component.Params.Input[i].SourceCount == 0)
            {
                InputTools.Slider(ref Component, ref GrasshopperDocument, i,
                    11f,
                    0, 10, 2, 1.0);
            }

            DA.GetData(i, ref pingPongStrength);


            // Cellular distance and return type only affect output when noise type 0 (Cellular) is
            // chosen, but they are always read and set.
            int cellularDistanceFunction = 0;

            i = 10;
            if (Component.Params.Input[i].SourceCount == 0)
            {
                // The first label has a leading space; labels are display strings, and the code
                // read is still the position 0 to 3.
                InputTools.List(ref Component, ref GrasshopperDocument,i,
                    11f,
                    new List<string>
                    {
                        " Euclidean",
                        "EuclideanSq",
                        "Hybrid",
                        "Manhattan"
                    });
            }

            DA.GetData(i, ref cellularDistanceFunction);
           
            int cellularReturnType = 0;

            i = 11;
            if (Component.Params.Input[i].SourceCount == 0)
            {
                // Seven labels, in the same order as codes 0 to 6 of the return-type switch.
                InputTools.List(ref Component, ref GrasshopperDocument, i,
                    11f,
                    new List<string>
                    {
                        " CellValue",
                        "Distance",
                        "Distance2",
                        "Distance2Add",
                        "Distance2Div",
                        "Distance2Mul",
                        "Distance2Su"
                    });
            }

            DA.GetData(i, ref cellularReturnType);

            double cellularJitter = 0.5;

            i = 12;
            if (Component.Params.Input[i].SourceCount == 0)
            {
                InputTools.Slider(ref Component, ref GrasshopperDocument, i,
                    11f,
                    0, 1, 2, 0.5);
            }


            DA.GetData(i, ref cellularJitter);

            bool invert = false;

            i = 13;
            if (Component.Params.Input[i].SourceCount == 0)
            {
                // Unwired, the Invert input is passed to the ToggleButton helper with false,
                // matching its registered default.
                InputTools.ToggleButton(ref Component, ref GrasshopperDocument, i,11f, false);
            }

            DA.GetData(i, ref invert);

            // Default colouring when no gradient is wired; it is replaced only by one of the paths
            // below.
            var myGradient = GH_Gradient.GreyScale();

            // Resolution order: a directly connected gradient control wins; otherwise the wired
            // value is cast; a failed cast yields EarthlyBrown.
            if ((Params.Input[inputGradient].Sources.Count > 0))
            {
                bool gradientFound = false;
                // Only the first source is checked, and its top-level object is used, so a wire
                // coming from a component's output resolves to that owning component.
                var id = Params.Input[inputGradient].Sources[0].Attributes.GetTopLevel.DocObject.InstanceGuid;
                // Looks the object up in the document cached above; a null result leaves
                // gradientFound false and falls through to the wrapper path.
                var obj = GrasshopperDocument.FindObject(id, true);
                if (obj != null)
                {
                    // Reading the control's Gradient directly keeps its stops and colours without
                    // going through a cast.
                    if (obj is GH_GradientControl gradientControl)
                        if (gradientControl.Gradient != null)
                        {
                            myGradient = gradientControl.Gradient;
                            gradientFound = true;
                        }
                }

                if (!gradientFound)
                {
                    GH_ObjectWrapper wrapper = null;
                    // If the wired input yields no value, the solve returns early and neither
                    // output is set.
                    if (!DA.GetData(inputGradient, ref wrapper))
                        return;

                    // A value that cannot be cast to GH_Gradient is not an error here; the mesh is
                    // coloured with EarthlyBrown instead.
                    if (!wrapper.CastTo(ref myGradient))
                        myGradient = GH_Gradient.EarthlyBrown();
                }
            }



            int seed = 1;

            DA.GetData(15, ref seed);
            // The constructor seed is replaced immediately by SetSeed, so the seed input alone
            // decides the main pattern.
            FastNoiseLite noise = new FastNoiseLite(1337);
            noise.SetSeed(seed);



            // Integer codes outside the listed cases match no branch, so no SetNoiseType call is
            // made for them.
            switch (noiseType)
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
            // All numeric settings are read as double and narrowed to float, the type these
            // FastNoiseLite setters take.
            noise.SetFrequency((float)frequency);

            noise.SetFractalLacunarity((float)lacunarity);
            noise.SetFractalGain((float)gain);
            noise.SetFractalOctaves(octaves);
            noise.SetFractalPingPongStrength((float)pingPongStrength);

            // Maps the main fractal code; codes 4 and 5 select the two domain-warp fractal types.
            switch (fractalTypeInt)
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

            // Codes outside 0 to 3 make no SetCellularDistanceFunction call.
            switch (cellularDistanceFunction)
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


            // Code 6 maps to Distance2Sub, although the dropdown label reads Distance2Su.
            switch (cellularReturnType)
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
            noise.SetCellularJitter((float)cellularJitter);

            int warpNoiseTypeInt = 0;
            switch (warpNoiseTypeInt)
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


            double warpAmplitude = 1.0;
            noise.SetDomainWarpAmp((float)warpAmplitude);

            // The rotation code read at index 2 is applied to the main generator here; the warp
            // generator gets its own code from index 17.
            switch (rotationType3dInt)
            {
                case 0:
                    noise.SetRotationType3D(FastNoiseLite.RotationType3D.None);
                    break;
                case 1:
                    noise.SetRotationType3D(FastNoiseLite.RotationType3D.ImproveXYPlanes);
                    break;
                case 2:
                    noise.SetRotationType3D(FastNoiseLite.RotationType3D.ImproveXZPlanes);
                    break;
            }
            noise.SetFractalWeightedStrength((float)fractalWeightedStrength);


            // Warp settings are read only after the main generator has been configured; they are
            // used only if this code is non-zero.
            int warpNoiseType = 0;
            i = 16;
            if (Component.Params.Input[i].SourceCount == 0)
            {
                // Label order None, OpenSimplex2, OpenSimplex2Reduced, BasicGrid gives codes 0 to
                // 3, matching the warp-type switch and the test warpNoiseType != 0.
                InputTools.List(ref Component, ref GrasshopperDocument, i,
                    11f,
                    new List<string>
                    {
                        "None",
                        "OpenSimplex2",
                        "OpenSimplex2Reduced",
                        "BasicGrid"
                    });

            }


            DA.GetData(i, ref warpNoiseType);



            int warpRotationType3dType = 0;
            i = 17;
            if (Component.Params.Input[i].SourceCount == 0)
            {
                InputTools.List(ref Component, ref GrasshopperDocument, i,
                    11f,
                    new List<string>
                    {
                        "None",
                        "ImproveXYPlanes",
                        "ImproveXZPlanes"
                    });

            }


            DA.GetData(i, ref warpRotationType3dType);

            


            // The starting value 50 is replaced by the input value on a successful read; the
            // registered default is 0.5 and the unwired slider spans 0 to 100.
            double warpAmp = 50.0;

            i = 18;
            if (Component.Params.Input[i].SourceCount == 0)
            {
                InputTools.Slider(ref Component, ref GrasshopperDocument, i,
                    11f,
                    0, 100, 2, 0.5);
            }


            DA.GetData(i, ref warpAmp);


            int warpSeed = 1337;

            i = 19;
            if (Component.Params.Input[i].SourceCount == 0)
            {
                // Warp seed control spans 1 to 2000 with 1337 as its starting value, matching the
                // registered default.
                InputTools.Slider(ref Component, ref GrasshopperDocument, i,
                    11f,
                    1, 2000, 0, 1337);
            }


            DA.GetData(i, ref warpSeed);


            double warpFrequency = 0.1;

            i = 20;
            if (Component.Params.Input[i].SourceCount == 0)
            {
                // Same Scroller call as the main frequency, but for input 20; it controls the warp
                // generator's frequency only.
                InputTools.Scroller(ref Component, ref GrasshopperDocument, i,
                11f, 6, 6, 0.1);
            }

            DA.GetData(i, ref warpFrequency);

            // Warp-generator fractal code: 0 None, 1 DomainWarpIndependent, 2
            // DomainWarpProgressive, in the order of the list below.
            int fractalType = 0;
            i = 21;
            if (Component.Params.Input[i].SourceCount == 0)
            {
                InputTools.List(ref Component, ref GrasshopperDocument, i,
                    11f,
                    new List<string>
                    {
                        "None",
                        "DomainWarpIndependent",
                        "DomainWarpProgressive"
                    });

            }


            DA.GetData(i, ref fractalType);

            int warpOctaves = 1;

            i = 22;
            if (Component.Params.Input[i].SourceCount == 0)
            {
                // Warp octaves use the same 1 to 12 slider as the main octaves, applied through
                // SetFractalOctaves on the warp generator.
                InputTools.Slider(ref Component, ref GrasshopperDocument, i,
                    11f,
                    1, 12, 0, 1.0);
            }


            DA.GetData(i, ref warpOctaves);


            double warpLacunarity = 1.0;

            i = 23;
            if (Component.Params.Input[i].SourceCount == 0)
            {
                InputTools.Slider(ref Component, ref GrasshopperDocument, i,
                    11f,
                    0, 10, 2, 1.0);
            }

            DA.GetData(i, ref warpLacunarity);

            double warpGain = 0.5;
            i = 24;
            if (Component.Params.Input[i].SourceCount == 0)
            {
                InputTools.Slider(ref Component, ref GrasshopperDocument, i,
                    11f,
                    0, 1, 2, 0.5);
            }

            DA.GetData(i, ref warpGain);


            // Code 0 skips warping entirely and takes the else branch, which samples the raw
            // vertex positions.
            if (warpNoiseType != 0)
            {
                // A second generator is used so that the warp settings and warp seed stay separate
                // from the main noise settings; its constructor seed is replaced at SetSeed below.
                FastNoiseLite noiseWarp = new FastNoiseLite(1337);

                // Codes here are shifted by one compared with the main generator's warp switch,
                // because 0 means no warp; for example, code 3 selects BasicGrid.
                switch (warpNoiseType)
                {
                    case 1:
                        noiseWarp.SetDomainWarpType(FastNoiseLite.DomainWarpType.OpenSimplex2);
                        break;
                    case 2:
                        noiseWarp.SetDomainWarpType(FastNoiseLite.DomainWarpType.OpenSimplex2Reduced);
                        break;
                    case 3:
                        noiseWarp.SetDomainWarpType(FastNoiseLite.DomainWarpType.BasicGrid);
                        break;
                }

                switch (fractalType)
                {
                    case 0:
                        noiseWarp.SetFractalType(FastNoiseLite.FractalType.None);
                        break;
                    case 1:
                        noiseWarp.SetFractalType(FastNoiseLite.FractalType.DomainWarpIndependent);
                        break;
                    case 2:
                        noiseWarp.SetFractalType(FastNoiseLite.FractalType.DomainWarpProgressive);
                        break;
                }

                switch (warpRotationType3dType)
                {
                    case 0:
                        noiseWarp.SetRotationType3D(FastNoiseLite.RotationType3D.None);
                        break;
                    case 1:
                        noiseWarp.SetRotationType3D(FastNoiseLite.RotationType3D.ImproveXYPlanes);
                        break;
                    case 2:
                        noiseWarp.SetRotationType3D(FastNoiseLite.RotationType3D.ImproveXZPlanes);
                        break;
                }

                // The warp generator gets all of its settings before the parallel loop, so every
                // vertex is warped with the same configuration.
                noiseWarp.SetDomainWarpAmp((float)warpAmp);
                noiseWarp.SetFrequency((float)warpFrequency);

                noiseWarp.SetFractalOctaves(warpOctaves);
                noiseWarp.SetFractalLacunarity((float)warpLacunarity);
                noiseWarp.SetFractalGain((float)warpGain);

                // The seed is set last, after the type and fractal settings, and before any
                // sampling.
                noiseWarp.SetSeed(warpSeed);

                // One slot per vertex; each parallel iteration writes only to its own index, so
                // results end up in vertex order whatever order the iterations run in.
                double[] noiseData = new double[mesh.Vertices.Count];

                // Vertices are processed concurrently; both generators are shared by all
                // iterations and are only read from inside the loop.
                System.Threading.Tasks.Parallel.For(0, mesh.Vertices.Count, vertexIndex =>
                {
                    // Coordinates are copied into locals because DomainWarp modifies its arguments
                    // by reference, and the mesh vertices must stay untouched.
                    float tX = (float)mesh.Vertices[vertexIndex].X;
                    float tY = (float)mesh.Vertices[vertexIndex].Y;
                    float tZ = (float)mesh.Vertices[vertexIndex].Z;

                    // Moves the sample point by the warp generator's displacement, then the main
                    // generator is sampled at the moved point rather than at the vertex itself.
                    noiseWarp.DomainWarp(ref tX, ref tY, ref tZ);
                    // The invert flag is tested per vertex; negating keeps a range symmetric
                    // around zero, so a -1 to 1 result stays within -1 to 1.
                    if (invert)
                        noiseData[vertexIndex] = -noise.GetNoise(tX, tY, tZ);
                    else
                        noiseData[vertexIndex] = noise.GetNoise(tX, tY, tZ);
                });

                // The same value array, converted to a list, is used both for colouring and for
                // output 1, so the colours and the listed values correspond per vertex.
                DA.SetData(0, MeshTools.ColorMeshListGradientAutoScale(mesh, noiseData.ToList(), myGradient));
                DA.SetDataList(1, noiseData.ToList());
                // Returns explicitly so the unwarped branch below does not run after the outputs
                // are set.
                return;

            }
            else
            {
                // Unwarped path: identical sampling and outputs, but each vertex position is
                // passed straight to the main generator.
                double[] noiseData = new double[mesh.Vertices.Count];

                System.Threading.Tasks.Parallel.For(0, mesh.Vertices.Count, vertexIndex =>
                {
                    float tX = (float)mesh.Vertices[vertexIndex].X;
                    float tY = (float)mesh.Vertices[vertexIndex].Y;
                    float tZ = (float)mesh.Vertices[vertexIndex].Z;

                    // With frequency 0.1, neighbouring vertices about 10 units apart fall roughly
                    // one noise cell apart, since the cell size is 1 / 0.1 = 10.
                    if (invert)
                        noiseData[vertexIndex] = -noise.GetNoise(tX, tY, tZ);
                    else
                        noiseData[vertexIndex] = noise.GetNoise(tX, tY, tZ);
                });


                // Outputs are set the same way as in the warped branch, so downstream components
                // see the same structure from either path.
                DA.SetData(0, MeshTools.ColorMeshListGradientAutoScale(mesh, noiseData.ToList(), myGradient));
                DA.SetDataList(1, noiseData.ToList());
                return;
            }
        }

        /// <summary>
        /// Provides an Icon for the component.
        /// </summary>
        protected override System.Drawing.Bitmap Icon => Properties.Resources.FastNoiseLiteOnMEshComponent;

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid => new Guid("5841A512-BF45-40B5-8E87-5354C0884EAA");
    }
}
