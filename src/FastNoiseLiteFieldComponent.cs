/*
 * Builds a Grasshopper vector field from FastNoiseLite noise settings. SolveInstance reads all 23
 * inputs in registration order, maps the integer choices onto FastNoiseLite enums through switch
 * statements, and configures one noise generator. For every input except the seed, it first calls
 * an InputTools helper while that input has nothing wired into it. When the warp type input is
 * nonzero, it configures a second generator from the warp inputs and passes it to
 * FieldFromFastNoiseLite together with the first; otherwise it uses only the first. The resulting
 * field element is negated when Invert is set and returned as a single GH_Field.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using ELDEREX;
using Rhino;
using Rhino.Geometry;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Nautilus
{
    /// <summary>
    /// Grasshopper calls RegisterInputParams and RegisterOutputParams to lay out the parameters,
    /// then SolveInstance for each solution. The input indices used in SolveInstance depend on the
    /// registration order, so the two methods must change together.
    /// </summary>
    public class FastNoiseLiteFieldComponent : GH_Component
    {
        /// <summary>
        /// Document that owns this component. It is refreshed at the start of every SolveInstance
        /// and passed by ref to the InputTools helpers.
        /// </summary>
        private GH_Document GrasshopperDocument;
        /// <summary>
        /// This component typed as IGH_Component. It is kept in a field because the helpers take it
        /// by ref, and `this` cannot be passed by ref.
        /// </summary>
        private IGH_Component Component;

        /// <summary>
        /// The base constructor arguments are the display name, nickname, description, tab category
        /// and subcategory.
        /// </summary>
        public FastNoiseLiteFieldComponent()
          : base("Field Fast Noise Lite ", "FNLTF",
              "Vector Field : Gradient field of Fast Noise Lite",
              "Nautilus", "Field Vector")
        {
        }

        /// <summary>
        /// Tertiary exposure places the component in the third group of its subcategory panel.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.tertiary;

        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            //Noise type
            pManager.AddIntegerParameter("Noise Type", "N", "Cellular=0, OpenSimplex2=1, OpenSimplex2S=2, Perlin=3, Value=4,ValueCubic=5", GH_ParamAccess.item, 1);

            //Rotation
            pManager.AddIntegerParameter("Rotation 3d", "R", "None = 0, ImproveXYPlanes = 1, ImproveXZPlanes = 2", GH_ParamAccess.item, 1);

            //Frequency
            pManager.AddNumberParameter("Frequency", "F", "The cell size (real unit) is 1 / Frequency", GH_ParamAccess.item, 0.1);

            //FractalType: none,FBm,PingPong,Ridged
            pManager.AddIntegerParameter("Fractal Type", "R", "FractalType.None = 0, , FractalType.FBm = 1, FractalType.PingPong = 2, FractalType.Ridged = 3", GH_ParamAccess.item, 1);

            //Octaves: [1, 12]
            pManager.AddIntegerParameter("Octaves", "O", "Number of octaves (1,12)", GH_ParamAccess.item, 1);

            //Lacunarity: [0, infinity]
            pManager.AddNumberParameter("Lacunarity", "L", "Lacunarity", GH_ParamAccess.item, 1.0);

            //Gain: [0, 1]
            pManager.AddNumberParameter("Gain", "G", "Gain [0, 1]", GH_ParamAccess.item, 0.5);

            //FractalWeightedStrength: [0, 1]
            pManager.AddNumberParameter("FractalWeightedStrength", "W", "FractalWeightedStrength [0, 1]", GH_ParamAccess.item, 0.5);

            //Pingpong Strength :[0, infinity]
            pManager.AddNumberParameter("PingPong Strength", "P", "Gain [0, 10[", GH_ParamAccess.item, 1.0);

            //CellularDistanceFunction
            pManager.AddIntegerParameter("Distance Type", "D", "Euclidean   = 0, EuclideanSq = 1,Hybrid = 2,Manhattan = 3", GH_ParamAccess.item, 0);

            //cellularReturn
            pManager.AddIntegerParameter("CellularReturnType", "C", "CellValue    = 0, Distance = 1, Distance2 = 2, Distance2Add = 3, Distance2Div = 4,Distance2Mul = 5, Distance2Su = 6", GH_ParamAccess.item, 0);

            //cellular jitter; [0, 1]
            pManager.AddNumberParameter("cellularJitter", "J", "Jitter for [0, 1]", GH_ParamAccess.item, 0.5);

            //invert
            pManager.AddBooleanParameter("Invert", "I", "Invert", GH_ParamAccess.item, false);

            //seed
            pManager.AddIntegerParameter("Seed", "S", "Random seed", GH_ParamAccess.item, 1);

            //domain warp
            pManager.AddIntegerParameter("Warp Domain Type", "DW", "None   = 0, OpenSimplex2 = 1,OpenSimplex2Reduced = 2,BasicGrid = 3", GH_ParamAccess.item, 0);


            //domain wart rotation
            pManager.AddIntegerParameter("Warp Rotation 3d", "Rw", "None = 0, ImproveXYPlanes = 1, ImproveXZPlanes = 2", GH_ParamAccess.item, 1);

            //domain warp Amplitude
            pManager.AddNumberParameter("Warp  Amplitude", "Aw", "Maximum movement distance", GH_ParamAccess.item, 0.5);

            //domain warp seed
            pManager.AddIntegerParameter("Warp  Seed", "Sw", "Random seed", GH_ParamAccess.item, 1337);

            //Frequency
            pManager.AddNumberParameter("Warp Frequency", "Fw", "The cell size (real unit) is 1 / Frequency", GH_ParamAccess.item, 0.1);


            //FractalType: None, DomainWarpIndependent, DomainWarpProgressive
            pManager.AddIntegerParameter("Fractal Type", "R", "FractalType.None = 0, FractalType.DomainWarpIndependent =1, FractalType.DomainWarpProgressive = 2", GH_ParamAccess.item, 1);

            //Octaves: [1, 12]
            pManager.AddIntegerParameter("Warp Octaves", "Ow", "Number of octaves (1,12)", GH_ParamAccess.item, 1);

            //Lacunarity: [0, infinity]
            pManager.AddNumberParameter("Warp Lacunarity", "Lw", "Lacunarity", GH_ParamAccess.item, 1.0);

            //Gain: [0, 1]
            pManager.AddNumberParameter("Warp Gain", "Gw", "Gain [0, 1]", GH_ParamAccess.item, 0.5);
        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            // Single item output carrying one GH_Field. Its first element is the noise field,
            // possibly wrapped for inversion.
            pManager.AddFieldParameter("Field", "F", "Vector Field, Grasshopper 1 type", GH_ParamAccess.item);
        }

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        /// <param name="DA">The DA object is used to retrieve from inputs and store in outputs.</param>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // Assigned on every solve so the helper calls below see the current component and its
            // document.
            Component = this;
            // Looked up on each solve rather than once at construction, since the component is
            // created before it is placed in a document.
            GrasshopperDocument = OnPingDocument();

            //noise type
            int nt = 0;
            // Each block below sets i to the input's registration index. Reordering or inserting
            // inputs in RegisterInputParams means renumbering these indices, or values will be
            // read from the wrong input.
            int i = 0;
            i = 0;
            // The helper is called only while nothing is wired into the input. Once a source is
            // connected, later solutions skip the call. The same guard is repeated for every input
            // except the seed.
            if (Component.Params.Input[i].SourceCount == 0)
            {
                // The labels are listed in the same order as the cases of the noise type switch
                // further down, so label position k corresponds to case k.
                InputTools.List(ref Component, ref GrasshopperDocument, i, 11, new List<string>() { "Cellular", "OpenSimplex2", "OpenSimplex2S", "Perlin", "Value", "ValueCubic" });
            }
            // If GetData cannot read a value, nt stays unchanged and the initial 0 acts as the
            // fallback. Every other read below relies on its initializer in the same way.
            DA.GetData(i, ref nt);

            //rotation
            int nr = 0;
            i = 1;
            if (Component.Params.Input[i].SourceCount == 0)
            {
                // The labels follow the order of the RotationType3D switch: 0 None, 1
                // ImproveXYPlanes, 2 ImproveXZPlanes.
                InputTools.List(ref Component, ref GrasshopperDocument, i, 11, new List<string>() { "None", "ImproveXYPlanes", "ImproveXZPlanes" });
            }
            DA.GetData(i, ref nr);

            //Frequency
            double f = 0.1;
            i = 2;
            if (Component.Params.Input[i].SourceCount == 0)
            {
                // Frequency gets a Scroller helper rather than a list or slider. The warp
                // frequency at index 18 uses the same call.
                InputTools.Scroller(ref Component, ref GrasshopperDocument, i, 11, 6, 6, 0.1);
            }
            DA.GetData(i, ref f);

            //FractalType
            int t = 0;
            i = 3;
            if (Component.Params.Input[i].SourceCount == 0)
            {
                // Only the four non-warp fractal types are offered here, matching cases 0 to 3 of
                // the fractal type switch.
                InputTools.List(ref Component, ref GrasshopperDocument, i, 11, new List<string>() { "FractalType.None", "FractalType.FBm", "FractalType.PingPong", "FractalType.Ridged" });
            }
            DA.GetData(i, ref t);

            //Octaves
            int o = 1;
            i = 4;
            if (Component.Params.Input[i].SourceCount == 0)
            {
                InputTools.Slider(ref Component, ref GrasshopperDocument, i, 11, 1, 12, 0, 1);
            }
            // Octaves are read as an integer and passed straight to SetFractalOctaves without
            // clamping.
            DA.GetData(i, ref o);

            //Lacunarity
            double l = 1.0;
            i = 5;
            if (Component.Params.Input[i].SourceCount == 0)
            {
                InputTools.Slider(ref Component, ref GrasshopperDocument, i, 11, 0, 10.0, 2, 1);
            }
            // Lacunarity is read as a double and narrowed to float when handed to the noise, as
            // are all real-valued settings.
            DA.GetData(i, ref l);

            //Gain
            double g = 0.5;
            i = 6;
            if (Component.Params.Input[i].SourceCount == 0)
            {
                InputTools.Slider(ref Component, ref GrasshopperDocument, i, 11, 0, 1.0, 2, 0.5);
            }
            DA.GetData(i, ref g);

            //FractalWeightedStrength
            double w = 0.5;
            i = 7;
            if (Component.Params.Input[i].SourceCount == 0)
            {
                InputTools.Slider(ref Component, ref GrasshopperDocument, i, 11, 0, 1.0, 2, 0.5);
            }
            DA.GetData(i, ref w);

            //Pingpong Strength
            double s = 0.5;
            i = 8;
            if (Component.Params.Input[i].SourceCount == 0)
            {
                InputTools.Slider(ref Component, ref GrasshopperDocument, i, 11, 0, 10.0, 2, 1);
            }
            DA.GetData(i, ref s);

            //CellularDistanceFunction
            int c = 0;
            i = 9;
            if (Component.Params.Input[i].SourceCount == 0)
            {
                // The labels follow the CellularDistanceFunction case order: 0 Euclidean, 1
                // EuclideanSq, 2 Hybrid, 3 Manhattan.
                InputTools.List(ref Component, ref GrasshopperDocument, i, 11, new List<string>() { " Euclidean", "EuclideanSq", "Hybrid", "Manhattan" });
            }
            DA.GetData(i, ref c);

            //cellularReturn
            int r = 0;
            i = 10;
            if (Component.Params.Input[i].SourceCount == 0)
            {
                // Seven labels for cases 0 to 6 of the cellular return type switch.
                InputTools.List(ref Component, ref GrasshopperDocument, i, 11, new List<string>() { " CellValue", "Distance", "Distance2", "Distance2Add", "Distance2Div", "Distance2Mul", "Distance2Su" });
            }
            DA.GetData(i, ref r);


            //cellular jitter
            double j = 0.5;
            i = 11;
            if (Component.Params.Input[i].SourceCount == 0)
            {
                InputTools.Slider(ref Component, ref GrasshopperDocument, i, 11, 0, 1.0, 2, 0.5);
            }
            DA.GetData(i, ref j);


            //invert
            bool inv = false;
            i = 12;
            if (Component.Params.Input[i].SourceCount == 0)
            {
                // Invert is a boolean, so it gets a toggle helper instead of a list or slider.
                InputTools.ToggleButton(ref Component, ref GrasshopperDocument, i, 11, false);
            }
            DA.GetData(i, ref inv);

            //Seed
            int seed = 1;
            // The seed has no helper. When nothing is wired, it is read from its registered
            // default of 1.
            i = 13;
            DA.GetData(i, ref seed);

            //FastNoiseLite declare
            FastNoiseLite noise = new FastNoiseLite(1337);
            // SetSeed is always called, so the seed given to the constructor is replaced by the
            // Seed input.
            noise.SetSeed(seed);

            #region noise type
            // Maps the integer onto NoiseType; for example, nt = 3 selects Perlin. A value outside
            // 0 to 5 matches no case and leaves the noise type as the new instance had it.
            switch (nt)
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
            #endregion

            #region frequency
            // Frequency is narrowed to float, so 0.1 becomes the nearest float value.
            noise.SetFrequency((float)f);
            #endregion

            #region fractal lacunarity and gain

            // Lacunarity, gain, octaves and ping-pong strength are set regardless of the fractal
            // type chosen below. Ping-pong strength only matters when t selects PingPong.
            noise.SetFractalLacunarity((float)l);
            noise.SetFractalGain((float)g);
            noise.SetFractalOctaves(o);
            noise.SetFractalPingPongStrength((float)s);
            #endregion

            #region fractal type
            // Cases 4 and 5 select the domain-warp fractal types. The list helper does not offer
            // them, but a wired integer can reach them. Any other value outside 0 to 5 leaves the
            // fractal type unchanged.
            switch (t)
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
            #endregion


            #region CellularDistanceFunction
            // The distance function and return type are set whichever noise type was chosen,
            // although they belong to Cellular noise.
            switch (c)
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
            #endregion

            #region cellularReturnType
            // Case 6 selects Distance2Sub. Any value below 0 or above 6 leaves the return type
            // unchanged.
            switch (r)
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
            noise.SetCellularJitter((float)j);
            #endregion

            #region domain warp type and amp
            int dwType = 0;
            switch (dwType)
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

            double dwAmp = 1.0;
            noise.SetDomainWarpAmp((float)dwAmp);
            #endregion


            #region rotation
            // Rotation is read at index 1 but applied here; for example, nr = 1 selects
            // ImproveXYPlanes.
            switch (nr)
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
            #endregion

            //FractalWeightedStrength
            noise.SetFractalWeightedStrength((float)w);

            //DOMAIN WARP
            //domain warp type
            int dwnt = 0;
            // The warp inputs are read after the main noise is fully configured. They only feed
            // the second generator built below.
            i = 14;
            if (Component.Params.Input[i].SourceCount == 0)
            {
                // Index 0 is None, which skips the warp branch entirely. Indices 1 to 3 match the
                // warp type switch inside that branch.
                InputTools.List(ref Component, ref GrasshopperDocument, i, 11, new List<string>() { "None", "OpenSimplex2", "OpenSimplex2Reduced", "BasicGrid" });
            }
            DA.GetData(i, ref dwnt);

            //domain warp rotation
            int dwnr = 0;
            i = 15;
            if (Component.Params.Input[i].SourceCount == 0)
            {
                InputTools.List(ref Component, ref GrasshopperDocument, i, 11, new List<string>() { "None", "ImproveXYPlanes", "ImproveXZPlanes" });
            }
            DA.GetData(i, ref dwnr);

            //domain warp
            double dwam = 50;
            i = 16;
            if (Component.Params.Input[i].SourceCount == 0)
            {
                InputTools.Slider(ref Component, ref GrasshopperDocument, i, 11, 0, 100, 2, 0.5);
            }
            // The warp amplitude reaches the warp generator through SetDomainWarpAmp.
            DA.GetData(i, ref dwam);

            //domain warp seed
            int dwseed = 1337;
            i = 17;
            if (Component.Params.Input[i].SourceCount == 0)
            {
                InputTools.Slider(ref Component, ref GrasshopperDocument, i, 11, 1, 2000, 0, 1337);
            }
            DA.GetData(i, ref dwseed);

            //domain warp frequency
            double dwf = 0.1;
            i = 18;
            if (Component.Params.Input[i].SourceCount == 0)
            {
                InputTools.Scroller(ref Component, ref GrasshopperDocument, i, 11, 6, 6, 0.1);
            }
            DA.GetData(i, ref dwf);


            //DOMAIN WARP FRACTAL TYPE
            //FractalType
            int dwt = 0;
            i = 19;
            if (Component.Params.Input[i].SourceCount == 0)
            {
                // Only None and the two domain-warp fractal types are offered, matching cases 0 to
                // 2 of the warp fractal switch.
                InputTools.List(ref Component, ref GrasshopperDocument, i, 11, new List<string>() { "None", "DomainWarpIndependent", "DomainWarpProgressive" });
            }
            DA.GetData(i, ref dwt);

            //Octaves
            int dwo = 1;
            i = 20;
            if (Component.Params.Input[i].SourceCount == 0)
            {
                InputTools.Slider(ref Component, ref GrasshopperDocument, i, 11, 1, 12, 0, 1);
            }
            // The warp octaves, like the main octaves, are passed on without clamping.
            DA.GetData(i, ref dwo);

            //Lacunarity
            double dwl = 1.0;
            i = 21;
            if (Component.Params.Input[i].SourceCount == 0)
            {
                InputTools.Slider(ref Component, ref GrasshopperDocument, i, 11, 0, 10.0, 2, 1);
            }
            DA.GetData(i, ref dwl);

            //Gain
            double dwg = 0.5;
            i = 22;
            if (Component.Params.Input[i].SourceCount == 0)
            {
                InputTools.Slider(ref Component, ref GrasshopperDocument, i, 11, 0, 1.0, 2, 0.5);
            }
            DA.GetData(i, ref dwg);

            // The field starts empty. Exactly one element is added by the branch below, which the
            // inversion step relies on when it reads Elements[0].
            GH_Field field = new GH_Field();

            //DOMAIN WARP ON
            if (dwnt != 0)
            {
                //FastNoiseLite declare
                FastNoiseLite dwnoise = new FastNoiseLite(1337);
                #region domain warp type, rotation
                // dwnt is nonzero here, so default covers only values outside 1 to 3. In that case
                // the warp type stays as the new instance had it.
                switch (dwnt)
                {
                    default:
                        break;
                    case 1:
                        dwnoise.SetDomainWarpType(FastNoiseLite.DomainWarpType.OpenSimplex2);
                        break;
                    case 2:
                        dwnoise.SetDomainWarpType(FastNoiseLite.DomainWarpType.OpenSimplex2Reduced);
                        break;
                    case 3:
                        dwnoise.SetDomainWarpType(FastNoiseLite.DomainWarpType.BasicGrid);
                        break;
                }

                // The warp generator gets its own fractal type, independent of the main noise's.
                // For example, dwt = 2 selects DomainWarpProgressive.
                switch (dwt)
                {
                    case 0:
                        dwnoise.SetFractalType(FastNoiseLite.FractalType.None);
                        break;
                    case 1:
                        dwnoise.SetFractalType(FastNoiseLite.FractalType.DomainWarpIndependent);
                        break;
                    case 2:
                        dwnoise.SetFractalType(FastNoiseLite.FractalType.DomainWarpProgressive);
                        break;
                }


                // The rotation for the warp generator comes from index 15 and is independent of
                // the main noise rotation read at index 1.
                switch (dwnr)
                {
                    case 0:
                        dwnoise.SetRotationType3D(FastNoiseLite.RotationType3D.None);
                        break;
                    case 1:
                        dwnoise.SetRotationType3D(FastNoiseLite.RotationType3D.ImproveXYPlanes);
                        break;
                    case 2:
                        dwnoise.SetRotationType3D(FastNoiseLite.RotationType3D.ImproveXZPlanes);
                        break;
                }
                #endregion
                // Amplitude, frequency, octaves, lacunarity and gain come only from the warp
                // inputs. None of the main noise values carry over to this generator.
                dwnoise.SetDomainWarpAmp((float)dwam);
                dwnoise.SetFrequency((float)dwf);
                dwnoise.SetFractalOctaves(dwo);
                dwnoise.SetFractalLacunarity((float)dwl);
                dwnoise.SetFractalGain((float)dwg);
                // The warp seed is set last and replaces the seed passed to the constructor.
                dwnoise.SetSeed(dwseed);

                // Both configured generators are passed to FieldFromFastNoiseLite. The main noise
                // keeps its own settings, and the second generator carries only the warp inputs.
                field.Elements.Add(new FieldFromFastNoiseLite(noise, dwnoise));
            }
            else
            {
                // With warp type 0, the field is built from the main noise alone, and the warp
                // inputs read above do not affect the result.
                field.Elements.Add(new FieldFromFastNoiseLite(noise));

            }

            //FIELD
            var element = field.Elements[0];
            // element is captured in a local before Elements[0] is replaced. If the lambda read
            // field.Elements[0] when evaluated, it would find the wrapper itself and recurse. With
            // Invert on, a force of (1, 0, 2) at a point becomes (-1, 0, -2).
            field.Elements[0] = inv ? new FieldFromAgnosticVectorField(p => -element.Force(p)) : element;
            // Index 0 is the only output registered, and it carries the whole field as one item.
            DA.SetData(0, field);
        }



        /// <summary>
        /// Provides an Icon for the component.
        /// </summary>
        protected override System.Drawing.Bitmap Icon => Nautilus.Properties.Resources.FastNoiseLiteField;

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid => new Guid("6ED1A439-5B1D-4356-AE5B-A5458D115192");
    }
}
