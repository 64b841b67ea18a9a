/*
 * Builds a FastNoiseLite generator from fifteen positional inputs and outputs its point evaluator
 * as a scalar field delegate. SolveInstance first stores the component and its document in fields
 * so they can be handed to InputTools by reference. For each input with nothing wired to it, it
 * calls InputTools with that input's index before reading the value. Integer inputs then pass
 * through switch statements that pick FastNoiseLite enum settings, and real inputs are narrowed to
 * float. The Target interval, reversed when Invert is set, goes to SetIntervalOut, and the
 * Func<Point3d, double> handed out is bound to that freshly configured instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;
using ELDEREX;
using Nautilus.Properties;
using Grasshopper.Kernel.Attributes;
using Grasshopper.GUI;
using Rhino.UI;
using System.Windows.Forms;
using Grasshopper.GUI.Canvas;
namespace Nautilus.FieldScalar
{
    /// <summary>
    /// The output carries a delegate rather than geometry, so downstream components such as Scalar
    /// Field Evaluate or Merge Scalar Fields cast the goo back to Func&lt;Point3d, double&gt; and
    /// call it per point.
    /// </summary>
    public class Scalar_Field_FastNoiseLIte : GH_Component
    {
        /// <summary>
        /// Refreshed from OnPingDocument at the start of every solve, and held as a field because
        /// InputTools takes the document by ref.
        /// </summary>
        private GH_Document GrasshopperDocument;
        /// <summary>
        /// Always set to this at the start of SolveInstance; this cannot be passed by ref inside a
        /// class, so the field provides a variable that can.
        /// </summary>
        private IGH_Component Component;




        /// <summary>
        /// Initializes a new instance of the Scalar_Field_FastNoiseLIte class.
        /// </summary>
        ///
        #region "Constructors"
        public Scalar_Field_FastNoiseLIte()
          : base("Fast Noise Lite", "FastNoiseLiteSF",
              "Scalar Field From Fast Noise Lite from https://github.com/noise-author/FastNoiseLite"
        + " FastNoise Lite is an extremely portable open source noise generation library with a large selection of noise algorithms. This library focuses on high performance while avoiding platform/language specific features, allowing for easy ports to as many possible languages. This project is an evolution of the original FastNoise library and shares the same goal: An easy to use library that can quickly be integrated into a project and provides performant modern noise generation."
        + "See a breakdown of changes from the transition to FastNoise Lite here " +
        " If you are looking for a more extensive noise generation library consider using " +
        "FastNoise2. It provides large performance gains thanks to SIMD and uses a node graph " +
        "structure to allow complex noise configurations with lots of flexibility. " +
        "Features " +
        "2D & 3D sampling " +
        "OpenSimplex2 noise " +
        "OpenSimplex2S noise " +
        "Cellular (Voronoi) noise " +
        "Perlin noise " +
        "Value noise " +
        "Value Cubic noises," +
        " // MIT License" +
        "  Copyright(c) 2023 Sam Example (sam.example@mail.example)" +
        "2023 Contributors",
              "Nautilus", "Field Scalar")
        {

        }
        #endregion
        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        #region "Component Parameters"
        public override GH_Exposure Exposure => GH_Exposure.primary;
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {

            // SolveInstance reads inputs back by position, so the order of registration here fixes
            // indices 0 to 14; inserting or reordering a parameter means updating every index
            // there.
            pManager.AddIntegerParameter("Noise Type", "N", "Cellular=0, OpenSimplex2=1, OpenSimplex2S=2, Perlin=3, Value=4,ValueCubic=5", GH_ParamAccess.item, 1);
            // The integer chooses a case in the rotation switch: 0 None, 1 ImproveXYPlanes, 2
            // ImproveXZPlanes; any other value leaves the generator's rotation setting as it was.
            pManager.AddIntegerParameter("Rotation 3d", "R","None            = 0"
+ "ImproveXYPlanes = 1;"
+ "ImproveXZPlanes = 2", GH_ParamAccess.item,1);
            pManager.AddNumberParameter("Frequency", "F", "The cell size (real unit) is 1 / Frequency",  GH_ParamAccess.item, 0.1);
            // The fractal switch accepts 0 to 5, matching the order FastNoiseLite.FractalType
            // values are listed in the switch.
            pManager.AddIntegerParameter("Fractal Type", "R", "FractalType.None = 0, , FractalType.FBm = 1, FractalType.PingPong = 2, FractalType.Ridged = 2, FractalType.DomainWarpIndependent (NOT EFFECT NOW) =4, FractalType.DomainWarpProgressive (NOT EFFECT NOW) = 5",  GH_ParamAccess.item,1);

            pManager.AddIntegerParameter("Octaves", "O", "Number of octaves (1,12)", GH_ParamAccess.item, 1);
            pManager.AddNumberParameter("Lacunarity", "L", "Lacunarity",  GH_ParamAccess.item, 1.0);
            pManager.AddNumberParameter("Gain", "G", "Gain [0, 1]",  GH_ParamAccess.item, 0.5);
            pManager.AddNumberParameter("FractalWeightedStrength", "W", "FractalWeightedStrength [0, 1]",  GH_ParamAccess.item, 0.5);
            pManager.AddNumberParameter("PingPong Strength", "P", "Gain [0, 10[",  GH_ParamAccess.item, 1.0);
           
            pManager.AddIntegerParameter("Distance Type", "D", "Euclidean   = 0, EuclideanSq = 1,Hybrid = 2,Manhattan = 3" , GH_ParamAccess.item, 0);
            // Read as index 10; values 0 to 6 map in order to the CellularReturnType cases, ending
            // with Distance2Sub.
            pManager.AddIntegerParameter("CellularReturnType", "C", "CellValue    = 0, Distance = 1, Distance2 = 2, Distance2Add = 3, Distance2Div = 4,Distance2Mul = 5, Distance2Su = 6",  GH_ParamAccess.item, 0);
            pManager.AddNumberParameter("cellularJitter", "J", "Jitter for [0, 1]",  GH_ParamAccess.item, 0.5);

            pManager.AddBooleanParameter("Invert", "I", "Invert", GH_ParamAccess.item, false);

            // The only input for which SolveInstance calls no InputTools helper, so an unwired
            // seed simply reads this default of 1.
            pManager.AddIntegerParameter("Seed", "S", "Random seed", GH_ParamAccess.item, 1);
            // Read with the literal index 14; the interval is handed to SetIntervalOut, swapped
            // end for end when Invert is true.
            pManager.AddIntervalParameter("Target", "T", "Target Domain, by default [0, 1]", GH_ParamAccess.item, new Interval(0.0, 1.0));

        }


        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            // The value set here is a delegate, not a number; nothing is evaluated until a
            // consumer invokes it.
            pManager.AddGenericParameter("ScalarField", "SF", "Scalar Field as Delegate Func<Point3d,double> scalarField", GH_ParamAccess.item);
        }
        #endregion



        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        /// <param name="DA">The DA object can be used to retrieve data from input parameters and 
        /// to store data in output parameters.</param>

        #region "Solve Instance and Calculations"
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            #region "Setting default values and creating inputs"
            // Copying this into the field gives InputTools a variable it can take by ref; the
            // document is fetched afresh each solve.
            this.Component = this;
            this.GrasshopperDocument = this.OnPingDocument();

            // One index variable is reused per input so the SourceCount check, the InputTools call
            // and GetData all refer to the same parameter.
            int index;
            int noiseType = 0; index = 0;
            // InputTools.List is called only while the input has no sources; its six labels follow
            // the order of the noise-type switch below, Cellular at 0 through ValueCubic at 5.
            if (Component.Params.Input[index].SourceCount == 0) { InputTools.List(ref Component, ref GrasshopperDocument, index, 11f,
                new List<string>() { "Cellular", "OpenSimplex2", "OpenSimplex2S", "Perlin", "Value", "ValueCubic" }); 
            }
            // The boolean result is ignored: if no value is read, noiseType keeps its local 0,
            // which the switch maps to Cellular.
            DA.GetData(index, ref noiseType);

            int rotationType3D = 0; index = 0 + 1;
            if (Component.Params.Input[index].SourceCount == 0)
            {
                InputTools.List(ref Component, ref GrasshopperDocument, index, 11f,
                new List<string>() { "None", "ImproveXYPlanes", "ImproveXZPlanes" });
            }
            DA.GetData(index, ref rotationType3D);

            double frequency = 0.1; index = 0 + 2;
            if (Component.Params.Input[index].SourceCount == 0) { InputTools.Scroller(ref Component, ref GrasshopperDocument, index, 11f, 6, 6, 0.1);}
            DA.GetData(index, ref frequency);


            int fractalType = 0; index = 0 + 3;
            // This list offers four labels, so choices from it give 0 to 3; values 4 and 5 reach
            // the switch only from a wired integer.
            if (Component.Params.Input[index].SourceCount == 0) { InputTools.List(ref Component, ref GrasshopperDocument, index, 11f,
                new List<string>() { "FractalType.None", "FractalType.FBm", "FractalType.PingPong", "FractalType.Ridged" }); 
            }
            DA.GetData(index, ref fractalType);


            int fractalOctaves = 1; index = 0 + 4;
            if (Component.Params.Input[index].SourceCount == 0) { InputTools.Slider(ref Component, ref GrasshopperDocument, index, 11f, 1, 12, 0,1.0); }
            // fractalOctaves is an int, so a real value from the input is converted by Grasshopper
            // before it lands here.
            DA.GetData(index, ref fractalOctaves);
            
            double fractalLacunarity = 1.0; index = 0 + 5;
            if (Component.Params.Input[index].SourceCount == 0) { InputTools.Slider(ref Component, ref GrasshopperDocument, index, 11f, 0.0, 10, 2, 1.0); }
            DA.GetData(index, ref fractalLacunarity);




            double fractalGain = 0.5; index = 0 + 6;
            if (Component.Params.Input[index].SourceCount == 0) { InputTools.Slider(ref Component, ref GrasshopperDocument, index, 11f, 0.0, 1.0, 2, 0.5); }
            DA.GetData(index, ref fractalGain);

            double fractalWeightedStrength = 0.5; index = 0 + 7;
            if (Component.Params.Input[index].SourceCount == 0) { InputTools.Slider(ref Component, ref GrasshopperDocument, index, 11f, 0.0, 1.0, 2, 0.5); }
            DA.GetData(index, ref fractalWeightedStrength);

            // The local 0.5 survives only if GetData reads nothing; the input itself was
            // registered with a default of 1.0.
            double fractalPingPongStrength = 0.5; index = 0 + 8;
            if (Component.Params.Input[index].SourceCount == 0) { InputTools.Slider(ref Component, ref GrasshopperDocument, index, 11f, 0.0, 10, 2, 1.0); }
            DA.GetData(index, ref fractalPingPongStrength);





            int cellularDistanceFunction = 0; index = 0 + 9;
            if (Component.Params.Input[index].SourceCount == 0) { InputTools.List(ref Component, ref GrasshopperDocument, index, 11f,
                new List<string>() { " Euclidean", "EuclideanSq", "Hybrid", "Manhattan" }); 
            }
            DA.GetData(index, ref cellularDistanceFunction);

            int cellularReturnType = 0; index = 0 + 10;
            if (Component.Params.Input[index].SourceCount == 0) { InputTools.List(ref Component, ref GrasshopperDocument, index, 11f,
                new List<string>() { " CellValue", "Distance", "Distance2", "Distance2Add", "Distance2Div", "Distance2Mul", "Distance2Su" }); 
            }
            DA.GetData(index, ref cellularReturnType);

            double cellularJitter = 0.5; index = 0 + 11;
            if (Component.Params.Input[index].SourceCount == 0) { InputTools.Slider(ref Component, ref GrasshopperDocument, index, 11f, 0.0, 1.0, 2, 0.5); }
            DA.GetData(index, ref cellularJitter);
            
            bool invert = false; index = 0 + 12;
            if (Component.Params.Input[index].SourceCount == 0) { InputTools.ToggleButton(ref Component, ref GrasshopperDocument, index, 11f, false); }
            DA.GetData(index, ref invert);

            // No SourceCount check precedes this read, unlike the inputs above.
            int seed = 1; index = 0 + 13;
            DA.GetData(index, ref seed);


            Interval target = new Interval(0, 1);
            // If no interval is read, the target falls back to [0, 1], the same as the registered
            // default.
            if (!DA.GetData(14, ref target)) target = new Interval(0, 1);
            #endregion

            // The constructor seed is replaced by SetSeed on the next line, so only the Seed input
            // decides the noise pattern.
            FastNoiseLite fastNoise = new FastNoiseLite(1337);
            fastNoise.SetSeed(seed);
            // Every switch in this method has an empty default, so an unlisted value such as noise
            // type 7 keeps whatever setting this new instance started with instead of raising an
            // error.
            switch (noiseType)
            {
                case 0:
                    fastNoise.SetNoiseType(FastNoiseLite.NoiseType.Cellular);
                    break;
                case 1:
                    fastNoise.SetNoiseType(FastNoiseLite.NoiseType.OpenSimplex2);
                    break;
                case 2:
                    fastNoise.SetNoiseType(FastNoiseLite.NoiseType.OpenSimplex2S);
                    break;
                case 3:
                    fastNoise.SetNoiseType(FastNoiseLite.NoiseType.Perlin);
                    break;
                case 4:
                    fastNoise.SetNoiseType(FastNoiseLite.NoiseType.Value);
                    break;
                case 5:
                    fastNoise.SetNoiseType(FastNoiseLite.NoiseType.ValueCubic);
                    break;
                default:
                    break;
            }


            // Inputs arrive as double but the setters take float, so each value is narrowed here;
            // by the Frequency input's description, 0.1 gives cells 1 / 0.1 = 10 units across.
            fastNoise.SetFrequency((float)frequency);
            fastNoise.SetFractalLacunarity((float)fractalLacunarity);
            fastNoise.SetFractalGain((float)fractalGain);
            // Octaves are passed through unclamped; the 1 to 12 range appears only in the input
            // description.
            fastNoise.SetFractalOctaves(fractalOctaves);
            fastNoise.SetFractalPingPongStrength((float)fractalPingPongStrength);


            // Cases 4 and 5 select the domain-warp fractal types; in FastNoiseLite those act on
            // domain warping rather than on the FBm, Ridged or PingPong layering of the noise
            // value.
            switch (fractalType)
            {
                case 0:
                    fastNoise.SetFractalType(FastNoiseLite.FractalType.None);
                    break;
                case 1:
                    fastNoise.SetFractalType(FastNoiseLite.FractalType.FBm);
                    break;
                case 2:
                    fastNoise.SetFractalType(FastNoiseLite.FractalType.PingPong);
                    break;
                case 3:
                    fastNoise.SetFractalType(FastNoiseLite.FractalType.Ridged);
                    break;
                case 4:
                    fastNoise.SetFractalType(FastNoiseLite.FractalType.DomainWarpIndependent);
                    break;
                case 5:
                    fastNoise.SetFractalType(FastNoiseLite.FractalType.DomainWarpProgressive);
                    break;

                default:
                    break;
            }



            // Distance function, return type and jitter are Cellular settings in FastNoiseLite;
            // with another noise type they are stored but do not shape the result.
            switch (cellularDistanceFunction)
            {
                case 0:
                    fastNoise.SetCellularDistanceFunction(FastNoiseLite.CellularDistanceFunction.Euclidean);
                    break;
                case 1:
                    fastNoise.SetCellularDistanceFunction(FastNoiseLite.CellularDistanceFunction.EuclideanSq);
                    break;
                case 2:
                    fastNoise.SetCellularDistanceFunction(FastNoiseLite.CellularDistanceFunction.Hybrid);
                    break;
                case 3:
                    fastNoise.SetCellularDistanceFunction(FastNoiseLite.CellularDistanceFunction.Manhattan);
                    break;
                default:
                    break;
            }


            // Case 6 is the only route to Distance2Sub; it is labelled Distance2Su in the input
            // description and list.
            switch (cellularReturnType)
            {
                case 0:
                    fastNoise.SetCellularReturnType(FastNoiseLite.CellularReturnType.CellValue);
                    break;
                case 1:
                    fastNoise.SetCellularReturnType(FastNoiseLite.CellularReturnType.Distance);
                    break;
                case 2:
                    fastNoise.SetCellularReturnType(FastNoiseLite.CellularReturnType.Distance2);
                    break;
                case 3:
                    fastNoise.SetCellularReturnType(FastNoiseLite.CellularReturnType.Distance2Add);
                    break;
                case 4:
                    fastNoise.SetCellularReturnType(FastNoiseLite.CellularReturnType.Distance2Div);
                    break;
                case 5:
                    fastNoise.SetCellularReturnType(FastNoiseLite.CellularReturnType.Distance2Mul);
                    break;
                case 6:
                    fastNoise.SetCellularReturnType(FastNoiseLite.CellularReturnType.Distance2Sub);
                    break;
                default:
                    break;
            }
            // Jitter is passed through without clamping to the [0, 1] range named in its
            // description.
            fastNoise.SetCellularJitter((float)cellularJitter);



            // The warp type is fixed at 0 in code, so this switch always selects BasicGrid; no
            // input reaches it.
            int domainWarpType = 0;
            switch (domainWarpType)
            {
                case 0:
                    fastNoise.SetDomainWarpType(FastNoiseLite.DomainWarpType.BasicGrid);
                    break;
                case 1:
                    fastNoise.SetDomainWarpType(FastNoiseLite.DomainWarpType.OpenSimplex2);
                    break;
                case 2:
                    fastNoise.SetDomainWarpType(FastNoiseLite.DomainWarpType.OpenSimplex2Reduced);
                    break;

                default:
                    break;
            }



            // The warp amplitude is likewise fixed at 1.0 and has no input.
            double domainWarpAmp = 1.0;
            fastNoise.SetDomainWarpAmp((float)domainWarpAmp);

            // Mirrors the three labels built for input 1, so list position and case number agree.
            switch (rotationType3D)
            {
                case 0:
                    fastNoise.SetRotationType3D(FastNoiseLite.RotationType3D.None);
                    break;
                case 1:
                    fastNoise.SetRotationType3D(FastNoiseLite.RotationType3D.ImproveXYPlanes);
                    break;
                case 2:
                    fastNoise.SetRotationType3D(FastNoiseLite.RotationType3D.ImproveXZPlanes);
                    break;

                default:
                    break;
            }
            // Set from input 7, whose description gives [0, 1], without any range check here.
            fastNoise.SetFractalWeightedStrength((float)fractalWeightedStrength);

            // With Target [0, 1] and Invert true, SetIntervalOut receives [1, 0]; with Invert
            // false it receives the target unchanged.
            fastNoise.SetIntervalOut(invert ? new Interval(target.T1, target.T0) : target);



            // The method group captures this fastNoise instance; because a new instance is built
            // on every solve, a delegate emitted earlier keeps its own settings after the inputs
            // change.
            Func<Point3d, double> funct = fastNoise.GetNoisePoint3d;
            // Only the delegate is output; the FastNoiseLite object stays alive through the
            // reference the delegate holds.
            DA.SetData(0, funct);
        }
        #endregion

        /// <summary>
        /// The Exposure property controls where in the panel a component icon 
        /// will appear. There are seven possible locations (primary to septenary), 
        /// each of which can be combined with the GH_Exposure.obscure flag, which 
        /// ensures the component will only be visible on panel dropdowns.
        /// </summary>


        /// <summary>
        /// Provides an Icon for every component that will be visible in the User Interface.
        /// Icons need to be 24x24 pixels.
        /// </summary>
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Resources.FastNoiseLiteComponent;
            }
        }

        /// <summary>
        /// Each component must have a unique Guid to identify it. 
        /// It is vital this Guid doesn't change otherwise old ghx files 
        /// that use the old ID will partially fail during loading.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("B7EA2A43-6CC2-4088-AE19-EBD64EA6A4F0"); }
        }
    }
}
