/*
 * Moves a list of points with domain-warp noise and also outputs each point's displacement. One
 * Grasshopper component does this. SolveInstance reads the points first. It then reads nine
 * settings; an input with nothing wired to it is first handed to InputTools. The settings
 * configure a single FastNoiseLite object, which warps every point in parallel. A warp type of 0
 * skips the noise and passes the points through with zero vectors. The two output lists always
 * have the same length and order as the input points.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Grasshopper.Kernel;
using Rhino.Geometry;
using ELDEREX;
using System.Threading.Tasks;

namespace Nautilus
{
    /// <summary>
    /// The two private fields are not kept between solves in any meaningful way: SolveInstance
    /// assigns both at its start because InputTools takes them by ref.
    /// </summary>
    public class DomainWarpComponent : GH_Component
    {
        private GH_Document GrasshopperDocument;
        private IGH_Component Component;
        public DomainWarpComponent() : base("Domain Warp from Fast Noise Lite", "DomainWarp", "Domain Warp only from Fast Noise Lite from https://github.com/Auburn/FastNoiseLite " +
            "FastNoise Lite is an extremely portable open source noise generation library with a large selection of noise algorithms." +
            " This library focuses on high performance while avoiding platform/language specific features, allowing for easy ports to as many possible languages. " +
            "This project is an evolution of the original FastNoise library and shares the same goal: An easy to use library that can quickly be integrated into a project" +
            " and provides performant modern noise generation.See a breakdown of changes from the transition to FastNoise Lite here  " +
            "If you are looking for a more extensive noise generation library consider using FastNoise2. " +
            "It provides large performance gains thanks to SIMD and uses a node graph structure to allow complex noise configurations with lots of flexibility." +
            " Features 2D & 3D sampling OpenSimplex2 noise OpenSimplex2S noise Cellular (Voronoi) noise Perlin noise Value noise Value Cubic noises," +
            " // MIT License  Copyright(c) 2023 Sam Example (sam.example@mail.example)2023 Contributors", 
            "Nautilus", "Field Vector")
        {
        }



        /// <summary>
        /// Places the component in the third exposure group of its subcategory panel.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.tertiary;

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddPointParameter("Points", "P", "List of points", GH_ParamAccess.list);
            // The integer codes of this input, the Rotation input and the Fractal Type input match
            // the case numbers of the switches in SolveInstance and the order of the label lists
            // passed to InputTools.List, so all three must change together.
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
            // Both outputs are lists indexed like the input points, so item i of either list
            // belongs to input point i.
            pManager.AddPointParameter("Points moved", "P", "Points moved", GH_ParamAccess.list);
            pManager.AddVectorParameter("Vectors", "V", "Translation vectors", GH_ParamAccess.list);
        }

        /// <summary>
        /// Reads inputs in index order 0 to 9, then writes both outputs once; a missing point list
        /// stops the solve before any output is set.
        /// </summary>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            //DECLARE
            
            Component = this;
            GrasshopperDocument = OnPingDocument();

            //PTS***************************************
            
            //Input[0]
            //************************************ [List DATA STRUCTURE]
            List <Point3d> lst_points = new List<Point3d> ();
            // With no points (or a failed read) the method returns without setting outputs.
            if (!DA.GetDataList(0, lst_points))
            {
                return;
            }


            //INPUT***************************************
            
            
            //Warp Domain Type
            int indSelectedValue1 = 0;
            int I = 1;
            // InputTools is called only while this input has no source; once something is wired
            // the call is skipped.
            if (Component.Params.Input[I].SourceCount == 0)
            {
                // The label order here gives each label its integer code: "None" is 0,
                // "OpenSimplex2" is 1, and so on, as the switch below expects.
                InputTools.List(ref Component, ref GrasshopperDocument, I, 11, new List<string> { "None", "OpenSimplex2", "OpenSimplex2Reduced", "BasicGrid" });
            }
            DA.GetData(1, ref indSelectedValue1);

            //Warp Rotation 3d
            int indSelectedValue2 = 0;
            I = 2;
            if (Component.Params.Input[I].SourceCount == 0)
            {
                InputTools.List(ref Component, ref GrasshopperDocument, I, 11, new List<string> { "None", "ImproveXYPlanes", "ImproveXZPlanes" });
            }
            DA.GetData(2, ref indSelectedValue2);

            //Warp  Amplitude
            double DomainWarpAmp = 50.0;
            I = 3;
            if (Component.Params.Input[I].SourceCount == 0)
            {
                InputTools.Slider(ref Component, ref GrasshopperDocument, I, 11, 0, 100, 2, 0.5);
            }
            // The local starting value is kept only if GetData yields nothing; otherwise the
            // input's value (registered default 0.5) replaces it.
            DA.GetData(3, ref DomainWarpAmp);

            //Warp  Seed
            int seed = 1337;
            I = 4;
            if(Component.Params.Input[I].SourceCount == 0)
            {
                InputTools.Slider(ref Component, ref GrasshopperDocument, I, 11, 1, 2000, 0, 1337);
            }
            DA.GetData(4, ref seed);
            
            //Warp Frequency
            double DomainWarpFrequency = 0.1;
            I = 5;
            if (Component.Params.Input[I].SourceCount == 0)
            {
                InputTools.Scroller(ref Component, ref GrasshopperDocument, I, 11, 6, 6, 0.1);
            }
            DA.GetData(5, ref DomainWarpFrequency);

            //Fractal Type
            int indSelectedValue3 = 0;
            I = 6;
            if (Component.Params.Input[I].SourceCount == 0)
            {
                InputTools.List(ref Component, ref GrasshopperDocument, I, 11, new List<string> { "None", "DomainWarpIndependent", "DomainWarpProgressive"});
            }
            DA.GetData(6, ref indSelectedValue3);

            //Warp Octaves
            int DomainWarpOctaves = 1;
            I = 7;
            if (Component.Params.Input[I].SourceCount == 0)
            {
                InputTools.Slider(ref Component, ref GrasshopperDocument, I, 11, 1, 12, 0, 1);
            }
            DA.GetData(7, ref DomainWarpOctaves);

            //Warp Lacunarity
            double DomainWarpFractalLacunarity = 1.0;
            I = 8;
            if (Component.Params.Input[I].SourceCount == 0)
            {
                InputTools.Slider(ref Component, ref GrasshopperDocument, I, 11, 0, 10, 2, 1);
            }
            DA.GetData(8, ref DomainWarpFractalLacunarity);

            //Warp Gain
            double DomainWarpFractalGain = 0.5;
            I = 9;
            if (Component.Params.Input[I].SourceCount == 0)
            {
                InputTools.Slider(ref Component, ref GrasshopperDocument, I, 11, 0, 1, 2, 0.5);
            }
            DA.GetData(9, ref DomainWarpFractalGain);
            //OUTPUT***************************************
            
            if (indSelectedValue1 != 0)
            {
                // The seed passed here is replaced by SetSeed(seed) below, so the input seed is
                // the one that counts.
                FastNoiseLite noiseWarp = new FastNoiseLite(1337);

                // Only codes 1 to 3 reach a setter; code 0 never gets here because of the
                // enclosing check, and any other code leaves the warp type unchanged.
                switch (indSelectedValue1)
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
                
                // Codes outside 0 to 2 call no setter, so the fractal type stays as the object
                // already had it.
                switch (indSelectedValue3)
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

                // As with the other switches, a rotation code other than 0, 1 or 2 sets nothing.
                switch (indSelectedValue2)
                {
                    case 0: noiseWarp.SetRotationType3D(FastNoiseLite.RotationType3D.None);
                        break;  
                    case 1: noiseWarp.SetRotationType3D(FastNoiseLite.RotationType3D.ImproveXYPlanes);
                        break;    
                    case 2: noiseWarp.SetRotationType3D(FastNoiseLite.RotationType3D.ImproveXZPlanes);
                        break;  
                }


                // The noise setters take single-precision values, so each double input is narrowed
                // here.
                noiseWarp.SetDomainWarpAmp((float)DomainWarpAmp);
                noiseWarp.SetFrequency((float)DomainWarpFrequency);
                noiseWarp.SetFractalOctaves(DomainWarpOctaves);
                noiseWarp.SetFractalLacunarity((float)DomainWarpFractalLacunarity);
                noiseWarp.SetFractalGain((float)DomainWarpFractalGain);
                // All configuration happens before the parallel loop starts; the loop only calls
                // DomainWarp.
                noiseWarp.SetSeed(seed);

                // Arrays sized to the point count let each parallel iteration write only its own
                // slot i, so results keep input order without locking.
                Point3d[] tab_pointsMoved = new Point3d[lst_points.Count];
                Vector3d[] vectors = new Vector3d[lst_points.Count];


                Parallel.For(0 , lst_points.Count, (int i) =>
                {
                    // Coordinates pass through single precision, so the returned vectors also
                    // carry that rounding.
                    float x = (float)lst_points[i].X;
                    float y = (float)lst_points[i].Y;
                    float z = (float)lst_points[i].Z;
                    
                    // DomainWarp overwrites x, y and z through ref with the warped position.
                    noiseWarp.DomainWarp(ref x, ref y, ref z);
                
                    tab_pointsMoved[i] = new Point3d(x, y, z);
                    // The vector is moved minus original. For example, a point (1, 2, 3) warped to
                    // (1.3, 1.8, 3.1) gives (0.3, -0.2, 0.1), and adding it back to the input
                    // point gives the moved point.
                    vectors[i] = tab_pointsMoved[i] - lst_points[i];
                });


                DA.SetDataList(0, tab_pointsMoved);
                DA.SetDataList(1, vectors);
            }
            else
            {
                // With warp type 0 the points come back unchanged and the vector list holds one
                // zero vector per point, so both outputs still match in length.
                DA.SetDataList(0, lst_points);
                DA.SetDataList(1, new Vector3d[lst_points.Count]);
            }
            
            
        }

        protected override Bitmap Icon => Nautilus.Properties.Resources.DomainWarpFastNoiseLiteComponent;

        /// <summary>
        /// Grasshopper identifies the component in saved definitions by this GUID, so changing it
        /// detaches existing instances.
        /// </summary>
        public override Guid ComponentGuid => new Guid("{79DDF545-8641-440B-9656-D05CD7BB1913}");
    }

}
