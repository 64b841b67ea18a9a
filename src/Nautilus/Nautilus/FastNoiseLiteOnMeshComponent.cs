/*
 * Samples FastNoiseLite noise at every vertex of an input mesh, colors the mesh with a gradient,
 * and also returns the raw values and a reusable point-to-value function. Registration fixes
 * sixteen inputs whose positions SolveInstance reads by index, so inputs and reads must stay in
 * the same order. Each solve first stores the component and its document in fields and reads every
 * setting, calling an InputTools helper for any input with nothing wired in. It then resolves the
 * gradient and configures one FastNoiseLite instance. Finally it fills a per-vertex array in
 * parallel and sets the three outputs from that same instance.
 */
using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using Rhino.Geometry;
using ELDEREX;
using System.Linq;
using System.Drawing;
using Grasshopper.GUI.Gradient;
using Grasshopper.Kernel.Special;

namespace Nautilus
{
    public class FastNoiseLiteOnMeshComponent : GH_Component
    {
        /// <summary>
        /// Set to the owning document at the start of every solve. It is passed by reference,
        /// together with Component, to the InputTools helpers, and it is used to look up the
        /// gradient source.
        /// </summary>
        GH_Document GrasshopperDocument;
        /// <summary>
        /// Holds this component as an IGH_Component so it can be passed by reference to the
        /// InputTools helpers. It is assigned at the start of every solve.
        /// </summary>
        IGH_Component Component;
        /// <summary>
        /// Index returned when the Gradient input was registered (14 with the current order), used
        /// in SolveInstance instead of a hard-coded number.
        /// </summary>
        int inputGradient;
        /// <summary>
        /// Passes the name, the nickname, the long description text, category Nautilus and
        /// subcategory MeshCalc to GH_Component. The description is only shown to users and has no
        /// effect on the computation.
        /// </summary>
        public FastNoiseLiteOnMeshComponent()
          : base("Fast Noise Lite on Mesh", "MeshFastNoiseLite",
              ""+
            "\nFast Noise Lite from https://github.com/noise-author/FastNoiseLite" +
            "\n FastNoise Lite is an extremely portable open source noise generation library with a large selection of noise algorithms. This library focuses on high performance while avoiding platform/language specific features, allowing for easy ports to as many possible languages. This project is an evolution of the original FastNoise library and shares the same goal: An easy to use library that can quickly be integrated into a project and provides performant modern noise generation." + 
            "\nSee a breakdown of changes from the transition to FastNoise Lite here " +
            "\n If you are looking for a more extensive noise generation library consider using FastNoise2. It provides large performance gains thanks to SIMD and uses a node graph structure to allow complex noise configurations with lots of flexibility." + 
            "\n\t\t Features" +
            "\n\t\t\t 2D & 3D sampling" +
            "\n\t\t\t OpenSimplex2 noise" +
            "\n\t\t\t OpenSimplex2S noise" +
            "\n\t\t\t Cellular (Voronoi) noise" +
            "\n\t\t\t Perlin noise" +
            "\n\t\t\t Value noise" +
            "\n\t\t\t Value Cubic noises, " +
            "\n// MIT License" + 
            "\n " +
            "\n Copyright(c) 2023 Sam Sample (sam.sample@example.com)" +
            "\n2023 Contributors", "Nautilus", "MeshCalc")
        { }
        /// <summary>
        /// Places the component in the third exposure group of its subcategory panel.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.tertiary;
        /// <summary>
        /// Input order here defines the indices read in SolveInstance: 0 mesh, 1 noise type, 2
        /// rotation, 3 frequency, 4 fractal type, 5 octaves, 6 lacunarity, 7 gain, 8 weighted
        /// strength, 9 ping-pong strength, 10 distance type, 11 cellular return type, 12 jitter, 13
        /// invert, 14 gradient, 15 seed. Inserting or moving one input shifts every later index.
        /// </summary>
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            // Only the vertex positions of this mesh are read in this component.
            pManager.AddMeshParameter("Mesh", "mP", "Mesh used just for its Points", GH_ParamAccess.item);
            // Integer codes 0 to 5 map to the noise type switch in SolveInstance, and any other
            // value leaves the noise type unchanged.
            pManager.AddIntegerParameter("Noise Type", "N", "Cellular=0, OpenSimplex2=1, OpenSimplex2S=2, Perlin=3, Value=4,ValueCubic=5", GH_ParamAccess.item,1);
            pManager.AddIntegerParameter("Rotation 3d", "R", "None            = 0"+
                "\nImproveXYPlanes = 1;"+
                "\nImproveXZPlanes = 2", GH_ParamAccess.item, 1);
            // Passed to SetFrequency as a float. FastNoiseLite multiplies coordinates by it, so
            // with 0.1 a move of 10 model units changes the sampled coordinate by 1.
            pManager.AddNumberParameter("Frequency", "F", "The cell size (real unit) is 1 / Frequency", GH_ParamAccess.item, 0.1);
            pManager.AddIntegerParameter("Fractal Type", "R", "FractalType.None = 0, , " +
                "FractalType.FBm = 1, " +
                "FractalType.PingPong = 2, " +
                "FractalType.Ridged = 2, " +
                "FractalType.DomainWarpIndependent (NOT EFFECT NOW) =4, " +
                "FractalType.DomainWarpProgressive (NOT EFFECT NOW) = 5", GH_ParamAccess.item, 1);
            pManager.AddIntegerParameter("Octaves", "O", "Number of octaves (1,12)", GH_ParamAccess.item, 1);
            pManager.AddNumberParameter("Lacunarity", "L", "Lacunarity", GH_ParamAccess.item, 1.0);
            pManager.AddNumberParameter("Gain", "G", "Gain [0, 1]", GH_ParamAccess.item, 0.5);
            pManager.AddNumberParameter("FractalWeightedStrength", "W", "FractalWeightedStrength [0, 1]", GH_ParamAccess.item, 0.5);
            pManager.AddNumberParameter("PingPong Strength", "P", "Gain [0, 10[", GH_ParamAccess.item, 1);
            pManager.AddIntegerParameter("Distance Type", "D", "Euclidean   = 0, EuclideanSq = 1," +
                "Hybrid = 2," +
                "Manhattan = 3" , GH_ParamAccess.item,0);
            pManager.AddIntegerParameter("CellularReturnType", "C", "CellValue    = 0, Distance = 1, Distance2 = 2, " +
                "Distance2Add = 3, Distance2Div = 4," +
                "Distance2Mul = 5, Distance2Su = 6", GH_ParamAccess.item, 0);
            pManager.AddNumberParameter("cellularJitter", "J", "Jitter for [0, 1]", GH_ParamAccess.item, 0.5);
            pManager.AddBooleanParameter("Invert", "I", "Invert", GH_ParamAccess.item, false);
            // Generic so it can accept either a gradient control object or wrapped gradient data.
            // It is optional, so the component still runs with nothing attached and then uses a
            // grey scale.
            inputGradient =pManager.AddGenericParameter("Gradient", "Gr", "Connect a Gradient to control the output coloring", GH_ParamAccess.item);
            pManager[inputGradient].Optional = true;
            // Registered last, so it is read at index 15.
            pManager.AddIntegerParameter("Seed", "S", "Random seed", GH_ParamAccess.item, 1);
        }
        /// <summary>
        /// Outputs: 0 is the colored mesh, 1 is one value per vertex in vertex order, and 2 is a
        /// Func&lt;Point3d,double&gt; that evaluates the same configured noise at any point.
        /// </summary>
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddMeshParameter("Mesh", "mPC", "Mesh with initial Points and Colors on each vertex (depending of the input Gradiant)", GH_ParamAccess.item);
            pManager.AddNumberParameter("Output Noise", "Wv", "Weight for each mesh Vertex, [-1, 1] or [0, 1]", GH_ParamAccess.list);
            pManager.AddGenericParameter("ScalarField", "SF", "Scalar Field as Delegate Func<Point3d,double> scalarField", GH_ParamAccess.item);
        }
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // Refreshed on every solve so the InputTools helpers receive this component and its
            // current document.
            Component = this;
            GrasshopperDocument = OnPingDocument();
            Mesh mesh = null;
            // Without a mesh the solve ends with no outputs set.
            if (!DA.GetData(0, ref mesh)) { return; }

            // We declare here all X parameters 

            int a;
            // j holds the noise type code, and a is reused as the current input index in each
            // block below.
            int j = 0;
            a = 1;
            // The helper runs only while nothing is wired into this input; once a source exists,
            // the value is simply read. The same pattern repeats for every setting up to input 13.
            if (Component.Params.Input[a].SourceCount == 0)
            {
                InputTools.List(ref Component, ref GrasshopperDocument, a, 11, new List<string> { "Cellular", "OpenSimplex2", "OpenSimplex2S", "Perlin", "Value","ValueCubic" });
            }
            // If GetData yields nothing, j keeps its local value 0, which selects Cellular below.
            DA.GetData(a, ref j);

            int rot = 0;
            a = 2;
            if (Component.Params.Input[a].SourceCount == 0)
            {
                InputTools.List(ref Component, ref GrasshopperDocument, a, 11, new List<string> { "None", "ImproveXYPlanes", "ImproveXZPlanes" });
            }
            DA.GetData(a, ref rot);

            double frequency = 0.1;
            a = 3;
            if (Component.Params.Input[a].SourceCount == 0)
            {
                InputTools.Scroller(ref Component, ref GrasshopperDocument, a, 11, 6, 6, 0.1, true);
            }
            DA.GetData(a, ref frequency);

            int fractalType = 0;
            a = 4;
            if (Component.Params.Input[a].SourceCount == 0)
            {
                InputTools.List(ref Component, ref GrasshopperDocument, a, 11, new List<string> { "FractalType.None", "FractalType.FBm", "FractalType.PingPong", "FractalType.Ridged" });
            }
            DA.GetData(a, ref fractalType);

            // The octave count goes unchanged to SetFractalOctaves, and the stated 1 to 12 range
            // is not enforced in this method.
            int octave = 1;
            a = 5;
            if (Component.Params.Input[a].SourceCount == 0)
            {
                InputTools.Slider(ref Component, ref GrasshopperDocument, a, 11, 1, 12, 0, 1);
            }
            DA.GetData(a, ref octave);

            double lacunarity = 1;
            a = 6;
            if (Component.Params.Input[a].SourceCount == 0)
            {
                InputTools.Slider(ref Component, ref GrasshopperDocument, a, 11, 0, 10, 2, 1);
            }
            DA.GetData(a, ref lacunarity);

            double fracGain = 0.5;
            a = 7;
            if (Component.Params.Input[a].SourceCount == 0)
            {
                InputTools.Slider(ref Component, ref GrasshopperDocument, a, 11, 0, 1, 2, 0.5);
            }
            DA.GetData(a, ref fracGain);

            double fracWeighted = 0.5;
            a = 8;
            if (Component.Params.Input[a].SourceCount == 0)
            {
                InputTools.Slider(ref Component, ref GrasshopperDocument, a, 11, 0, 1, 2, 0.5);
            }
            DA.GetData(a, ref fracWeighted);

            double pingPong = 0.5;
            a = 9;
            if (Component.Params.Input[a].SourceCount == 0)
            {
                InputTools.Slider(ref Component, ref GrasshopperDocument, a, 11, 0, 10, 2, 1);
            }
            DA.GetData(a, ref pingPong);

            int distanceType = 0;
            a = 10;
            if (Component.Params.Input[a].SourceCount == 0)
            {
                InputTools.List(ref Component, ref GrasshopperDocument, a, 11, new List<string> {" Euclidean", "EuclideanSq", "Hybrid", "Manhattan" });
            }
            DA.GetData(a, ref distanceType);

            int cellularType = 0;
            a = 11;
            if (Component.Params.Input[a].SourceCount == 0)
            {
                InputTools.List(ref Component, ref GrasshopperDocument, a, 11, new List<string> { " CellValue", "Distance", "Distance2", "Distance2Add", "Distance2Div", "Distance2Mul", "Distance2Su" });
            }
            DA.GetData(a, ref cellularType);

            double cellularJitter = 0.5;
            a = 12;
            if (Component.Params.Input[a].SourceCount == 0)
            {
                InputTools.Slider(ref Component, ref GrasshopperDocument, a, 11, 0, 1, 2, 0.5);
            }
            DA.GetData(a, ref cellularJitter);

            bool invert = false;
            a = 13;
            if (Component.Params.Input[a].SourceCount == 0)
            {
                InputTools.ToggleButton(ref Component, ref GrasshopperDocument, a, 11, false);
            }
            DA.GetData(a, ref invert);

            // Init Gradient 

            GH_Gradient gr = GH_Gradient.GreyScale();
            // Only the first source is examined. Its top-level owner is looked up in the document,
            // and if it is a gradient control with a non-null gradient, that gradient replaces the
            // grey scale default. If the owner is found but is not a gradient control, or its
            // gradient is null, the grey scale stays.
            if (this.Params.Input[inputGradient].Sources.Count > 0) // work only for comp connected
            {
                Guid gid = this.Params.Input[inputGradient].Sources[0].Attributes.GetTopLevel.DocObject.InstanceGuid;
                var obj = GrasshopperDocument.FindObject(gid, true);
                if (obj != null)
                {
                    if (InputTools.IsGradientComponent(obj))
                    {
                        GH_GradientControl ggc = obj as GH_GradientControl;
                        if (ggc != null)
                        {
                            if (ggc.Gradient != null)
                            {
                                gr = ggc.Gradient;
                            }
                        }
                    }
                }
                else
                {
                    // Reached when the owner is not found in the document, so the input is read as
                    // wrapped data and cast to a gradient. A failed read ends the solve with no
                    // outputs, and a failed cast falls back to the EarthlyBrown preset.
                    Grasshopper.Kernel.Types.GH_ObjectWrapper wrapper = null;

                    if (!DA.GetData(inputGradient, ref wrapper))
                    {
                        return;
                    }

                    if (!wrapper.CastTo(out gr))
                    {
                        gr = GH_Gradient.EarthlyBrown();
                    }
                }
            }



            // random

            int seed = 1;
            // Read by the literal index 15, which must match the position of the Seed input.
            DA.GetData(15, ref seed);

            // A single instance is configured and then shared by the parallel sampling loop and
            // the returned scalar field, so every setting must be applied before sampling starts.
            var noise = new FastNoiseLite();
            noise.SetSeed(seed);

            // 1. NoiseType

            switch (j)
            {
                case 0: noise.SetNoiseType(FastNoiseLite.NoiseType.Cellular); break;
                case 1: noise.SetNoiseType(FastNoiseLite.NoiseType.OpenSimplex2); break;
                case 2: noise.SetNoiseType(FastNoiseLite.NoiseType.OpenSimplex2S); break;
                case 3: noise.SetNoiseType(FastNoiseLite.NoiseType.Perlin); break;
                case 4: noise.SetNoiseType(FastNoiseLite.NoiseType.Value); break;
                case 5: noise.SetNoiseType(FastNoiseLite.NoiseType.ValueCubic); break;
                // An out-of-range code leaves whatever noise type the instance already had. The
                // same holds for the default branch of every switch below.
                default: break;
            }
            // Double inputs are narrowed to float because these FastNoiseLite setters take float
            // arguments.
            noise.SetFrequency((float)frequency);
            noise.SetFractalLacunarity((float)lacunarity);
            noise.SetFractalGain((float)fracGain);
            noise.SetFractalOctaves(octave);
            noise.SetFractalPingPongStrength((float)pingPong);
            // Codes 0 to 5 follow the order given in the Fractal Type input description.
            switch (fractalType)
            {
                case 0: noise.SetFractalType(FastNoiseLite.FractalType.None); break;
                case 1: noise.SetFractalType(FastNoiseLite.FractalType.FBm); break;
                case 2: noise.SetFractalType(FastNoiseLite.FractalType.PingPong); break;
                case 3: noise.SetFractalType(FastNoiseLite.FractalType.Ridged); break;
                case 4: noise.SetFractalType(FastNoiseLite.FractalType.DomainWarpIndependent); break;
                case 5: noise.SetFractalType(FastNoiseLite.FractalType.DomainWarpProgressive); break;
                default: break;
            }
            // Distance function and return type are cellular settings. They are set for every
            // noise type but only take part when the noise type is Cellular.
            switch (distanceType)
            {
                case 0: noise.SetCellularDistanceFunction(FastNoiseLite.CellularDistanceFunction.Euclidean); break;
                case 1: noise.SetCellularDistanceFunction(FastNoiseLite.CellularDistanceFunction.EuclideanSq); break;
                case 2: noise.SetCellularDistanceFunction(FastNoiseLite.CellularDistanceFunction.Hybrid); break;
                case 3: noise.SetCellularDistanceFunction(FastNoiseLite.CellularDistanceFunction.Manhattan); break;
                default: break;
            }
            switch (cellularType)
            {
                case 0: noise.SetCellularReturnType(FastNoiseLite.CellularReturnType.CellValue); break;
                case 1: noise.SetCellularReturnType(FastNoiseLite.CellularReturnType.Distance); break;
                case 2: noise.SetCellularReturnType(FastNoiseLite.CellularReturnType.Distance2); break;
                case 3: noise.SetCellularReturnType(FastNoiseLite.CellularReturnType.Distance2Add); break;
                case 4: noise.SetCellularReturnType(FastNoiseLite.CellularReturnType.Distance2Div); break;
                case 5: noise.SetCellularReturnType(FastNoiseLite.CellularReturnType.Distance2Mul); break;
                case 6: noise.SetCellularReturnType(FastNoiseLite.CellularReturnType.Distance2Sub); break;
                default: break;
            }
            noise.SetCellularJitter((float)cellularJitter);

            // Fixed at 0, so the domain warp type is always BasicGrid, and the amplitude below is
            // fixed at 1.0. No input reaches either value.
            int idDomainWarpType = 0;
            switch (idDomainWarpType)
            {
                case 0: noise.SetDomainWarpType(FastNoiseLite.DomainWarpType.BasicGrid); break;
                case 1: noise.SetDomainWarpType(FastNoiseLite.DomainWarpType.OpenSimplex2); break;
                case 2: noise.SetDomainWarpType(FastNoiseLite.DomainWarpType.OpenSimplex2Reduced); break;
                default: break;
            }
            double idDomainWarpAmp = 1.0;
            noise.SetDomainWarpAmp((float)idDomainWarpAmp);
            switch (rot)
            {
                case 0: noise.SetRotationType3D(FastNoiseLite.RotationType3D.None); break;
                case 1: noise.SetRotationType3D(FastNoiseLite.RotationType3D.ImproveXYPlanes); break;
                case 2: noise.SetRotationType3D(FastNoiseLite.RotationType3D.ImproveXZPlanes); break;
                default: break;
            }
            noise.SetFractalWeightedStrength((float)fracWeighted);

            // One slot per vertex, indexed like mesh.Vertices, so each parallel iteration writes
            // only its own slot and the result order does not depend on scheduling.
            double[] noiseData = new double[mesh.Vertices.Count];

            System.Threading.Tasks.Parallel.For(0, mesh.Vertices.Count, i =>
            {
                float x = (float)mesh.Vertices[i].X;
                float y = (float)mesh.Vertices[i].Y;
                float z = (float)mesh.Vertices[i].Z;

                // Invert only flips the sign of each sample, so 0.4 becomes -0.4.
                if (invert)
                {
                    noiseData[i] = -noise.GetNoise(x, y, z);
                }
                else
                {
                    noiseData[i] = noise.GetNoise(x, y, z);
                }
            });

            // The colored mesh is built from the same values as output 1 and from the gradient gr
            // resolved above.
            DA.SetData(0, MeshTools.ColorMeshListGradientAutoScale(mesh, noiseData.ToList(), gr));
            DA.SetDataList(1, noiseData.ToList());

            // The lambda captures the configured noise instance and the invert flag, so later
            // calls apply the same sign convention as the list output.
            Func<Point3d, double> scalarField = p => invert ? -noise.GetNoisePoint3d(p) : noise.GetNoisePoint3d(p);
            DA.SetData(2, scalarField);
        }

        protected override System.Drawing.Bitmap Icon => Properties.Resources.FastNoiseLiteOnMEshComponent;

        /// <summary>
        /// Grasshopper identifies this component in saved files by this fixed value, so changing it
        /// breaks existing definitions.
        /// </summary>
        public override Guid ComponentGuid => new Guid("A11A52C1-92E9-45F3-8E27-57996AEDA324");
    }

}
