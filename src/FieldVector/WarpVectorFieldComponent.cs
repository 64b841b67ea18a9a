/*
 * Builds a Grasshopper vector field from a FastNoiseLite domain warp. On each solve, every input
 * with no source gets a value list, slider or scroller through InputTools. The nine inputs are
 * then read and mapped onto FastNoiseLite settings. The configured instance's GetWarpAsVector
 * method becomes a Func<Point3d, Vector3d>. That delegate is output both wrapped in a field and as
 * the raw delegate. When the warp type is 0, a delegate that always returns the zero vector is
 * output instead.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Types;
using ELDEREX;
using Nautilus.Properties;
using Rhino.Geometry;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Nautilus.FieldVector
{
    /// <summary>
    /// Component to create a vector field from warp FastNoiseLite
    /// </summary>
    public class WarpVectorFieldComponent1 : GH_Component
    {
        /// <summary>
        /// Both fields are assigned at the start of every SolveInstance, because InputTools takes
        /// them by ref.
        /// </summary>
        GH_Document GrasshopperDocument;
        IGH_Component Component;
        public WarpVectorFieldComponent1()
          : base("Domain Warp As Vector Field", "DomainWarpField", "Vector Field : Domain Warp from Fast Noise Lite from https://github.com/Auburn/FastNoiseLite FastNoise Lite is an extremely portable open source noise generation library with a large selection of noise algorithms. This library focuses on high performance while avoiding platform/language specific features, allowing for easy ports to as many possible languages. This project is an evolution of the original FastNoise library and shares the same goal: An easy to use library that can quickly be integrated into a project and provides performant modern noise generation.See a breakdown of changes from the transition to FastNoise Lite here  If you are looking for a more extensive noise generation library consider using FastNoise2. It provides large performance gains thanks to SIMD and uses a node graph structure to allow complex noise configurations with lots of flexibility. Features 2D & 3D sampling OpenSimplex2 noise OpenSimplex2S noise Cellular (Voronoi) noise Perlin noise Value noise Value Cubic noises, " +
                "// MIT License  Copyright(c) 2023 Sam Example (sam.example@mail.example)2023 Contributors", "Nautilus", "Field Vector")
        {
        }

        public override GH_Exposure Exposure => GH_Exposure.tertiary;

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddIntegerParameter("Warp Domain Type", "DW", "None   = 0, OpenSimplex2 = 1,OpenSimplex2Reduced = 2,BasicGrid = 3", GH_ParamAccess.item, 0);
            pManager.AddIntegerParameter("Warp Rotation 3d", "Rw", "None = 0, ImproveXYPlanes = 1, ImproveXZPlanes = 2", GH_ParamAccess.item, 1);
            pManager.AddNumberParameter("Warp  Amplitude", "Aw", "Maximum movement distance", GH_ParamAccess.item, 0.5);
            pManager.AddIntegerParameter("Warp  Seed", "Sw", "Random seed", GH_ParamAccess.item, 1337);

            pManager.AddNumberParameter("Warp Frequency", "Fw", "The cell size (real unit) is 1 / Frequency", GH_ParamAccess.item, 0.1);

            pManager.AddIntegerParameter("Fractal Type", "R", "FractalType.None = 0, FractalType.DomainWarpIndependent =1, FractalType.DomainWarpProgressive = 2", GH_ParamAccess.item, 1);
            pManager.AddIntegerParameter("Warp Octaves", "Ow", "Number of octaves (1,12)", GH_ParamAccess.item, 1);
            pManager.AddNumberParameter("Warp Lacunarity", "Lw", "Lacunarity", GH_ParamAccess.item, 1.0);
            pManager.AddNumberParameter("Warp Gain", "Gw", "Gain [0, 1]", GH_ParamAccess.item, 0.5);
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddFieldParameter("Field", "F", "Vector Field, Grasshopper type", GH_ParamAccess.item);
            pManager.AddGenericParameter("VectorField", "VF", "Vector Field as Delegate Func<Point3d,Vector3d> VectorField", GH_ParamAccess.item);
        }
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            Component = this;
            GrasshopperDocument = OnPingDocument();

            int input = 0;
            int i;


            i = 0;
            // SourceCount 0 means nothing is wired to the input, so a helper control is created.
            // Once a source is connected, later solves skip this step.
            if (Component.Params.Input[i].SourceCount == 0)
                InputTools.List(ref Component, ref GrasshopperDocument, i, 11, new List<string> { "None", "OpenSimplex2", "OpenSimplex2Reduced", "BasicGrid" });
            DA.GetData<int>(i, ref input);

            // Domain holds the 3D rotation choice read from input 1, while the warp type from
            // input 0 is held in input.
            int Domain = 0;
            i = 1;
            if (Component.Params.Input[i].SourceCount == 0)
                InputTools.List(ref Component, ref GrasshopperDocument, i, 11, new List<string> { "None", "ImproveXYPlanes", "ImproveXZPlanes" });
            DA.GetData<int>(i, ref Domain);

            // The local 50.0 differs from the registered default of 0.5. It remains only if
            // GetData fails; otherwise the registered default or the connected value replaces it.
            double Amplitude = 50.0;
            i = 2;
            if (Component.Params.Input[i].SourceCount == 0)
                InputTools.Slider(ref Component, ref GrasshopperDocument, i, 11, 0.0, 100.0, 2, 0.5);
            DA.GetData<double>(i, ref Amplitude);

            int Seed = 1337;
            i = 3;
            if (Component.Params.Input[i].SourceCount == 0)
                InputTools.Slider(ref Component, ref GrasshopperDocument, i, 11, 1, 2000, 0, 1337);
            DA.GetData(i, ref Seed);
            double Frequency = 0.1;

            i = 4;
            if (Component.Params.Input[i].SourceCount == 0)
                InputTools.Scroller(ref Component, ref GrasshopperDocument, i, 11, 6, 6, 0.1);
            DA.GetData<double>(i, ref Frequency);
            int fType = 0;
            i = 5;
            if (Component.Params.Input[i].SourceCount == 0)
                InputTools.List(ref Component, ref GrasshopperDocument, i, 11, new List<string> { "None", "DomainWarpIndependent", "DomainWarpProgressive" });
            DA.GetData(i, ref fType);

            int Octaves = 1;
            i = 6;
            if (Component.Params.Input[i].SourceCount == 0)
                InputTools.Slider(ref Component, ref GrasshopperDocument, i, 11, 1, 12, 0, 1);
            DA.GetData(i, ref Octaves);
            double Lacunarity = 1.0;
            i = 7;
            if (Component.Params.Input[i].SourceCount == 0)
                InputTools.Slider(ref Component, ref GrasshopperDocument, i, 11, .0, 10.0, 2, 1);
            DA.GetData<double>(i, ref Lacunarity);

            double Gain = 0.5;
            i = 8;
            if (Component.Params.Input[i].SourceCount == 0)
                InputTools.Slider(ref Component, ref GrasshopperDocument, i, 11, .0, 1.0, 2, 0.5);
            DA.GetData<double>(i, ref Gain);



            if (input != 0)
            {
                // The constructor seed 1337 is overwritten by SetSeed(Seed) before the delegate is
                // created, so the Seed input decides the result.
                FastNoiseLite fastNoiseLite = new FastNoiseLite(1337);

                // Codes outside the listed cases reach default and leave that library setting as
                // constructed; for example, a warp type of 5 keeps the constructor's warp type.
                switch (input)
                {
                    case 1:
                        fastNoiseLite.SetDomainWarpType(FastNoiseLite.DomainWarpType.OpenSimplex2);
                        break;
                    case 2:
                        fastNoiseLite.SetDomainWarpType(FastNoiseLite.DomainWarpType.OpenSimplex2Reduced);
                        break;
                    case 3:
                        fastNoiseLite.SetDomainWarpType(FastNoiseLite.DomainWarpType.BasicGrid);
                        break;

                    default:
                        break;
                }

                switch (fType)
                {
                    case 0:
                        fastNoiseLite.SetFractalType(FastNoiseLite.FractalType.None);
                        break;
                    case 1:
                        fastNoiseLite.SetFractalType(FastNoiseLite.FractalType.DomainWarpIndependent);
                        break;
                    case 2:
                        fastNoiseLite.SetFractalType(FastNoiseLite.FractalType.DomainWarpProgressive);
                        break;

                    default:
                        break;
                }


                // Rotation code 1 (ImproveXYPlanes) is both the registered default and the first
                // choice offered by the list helper for this input.
                switch (Domain)
                {
                    case 0:
                        fastNoiseLite.SetRotationType3D(FastNoiseLite.RotationType3D.None);
                        break;
                    case 1:
                        fastNoiseLite.SetRotationType3D(FastNoiseLite.RotationType3D.ImproveXYPlanes);
                        break;
                    case 2:
                        fastNoiseLite.SetRotationType3D(FastNoiseLite.RotationType3D.ImproveXZPlanes);
                        break;
                    default:
                        break;
                }


                // The library setters take float, so double inputs are narrowed; precision beyond
                // float is lost.
                fastNoiseLite.SetDomainWarpAmp((float)Amplitude);


                fastNoiseLite.SetFrequency((float)Frequency);

                // Octaves are not clamped here; the helper slider offers only 1 to 12, but a
                // connected source can send any integer.
                fastNoiseLite.SetFractalOctaves(Octaves);
                fastNoiseLite.SetFractalLacunarity((float)Lacunarity);
                fastNoiseLite.SetFractalGain((float)Gain);

                fastNoiseLite.SetSeed(Seed);

                // The method group binds to this configured instance, so the delegate keeps it
                // alive. Each solve creates a fresh instance, so earlier outputs keep their own
                // settings.
                Func<Point3d, Vector3d> f = fastNoiseLite.GetWarpAsVector;
                FieldFromAgnosticVectorField fieldAgnostic = new FieldFromAgnosticVectorField(f);
                GH_Field field = new GH_Field();
                field.Elements.Add(fieldAgnostic);



                DA.SetData(0, field);
                // The raw delegate is output as generic data for consumers that need a
                // Func<Point3d, Vector3d> rather than a field.
                DA.SetData(1, f);
            }
            else {

                // With warp type 0, every other input is still read but unused, and both outputs
                // evaluate to zero everywhere.
                Func<Point3d, Vector3d> f = NullVectorField;
                FieldFromAgnosticVectorField emptyField = new FieldFromAgnosticVectorField(f);
                GH_Field field = new GH_Field();
                field.Elements.Add(emptyField);

                
                DA.SetData(0, field);
                DA.SetData(1, f);
            }

        }

        /// <summary>
        /// Returns the zero vector for any point; it is the delegate output when the warp type is
        /// 0.
        /// </summary>
        Vector3d NullVectorField(Point3d pt) 
        {
            return Vector3d.Zero;
        }
        protected override System.Drawing.Bitmap Icon => Resources.DomainWarpFastNoiseLiteComponent;

        public override Guid ComponentGuid => new Guid("01B57632-1F57-48A7-8228-68CA8DC8A5A9");
    }
}
