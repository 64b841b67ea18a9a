/*
 * Runs an iterative differential-growth simulation on a mesh when the Calculation input is true,
 * and keeps its results between solves. Each solve reads the mesh and field, then fills a
 * DifferentialGrowthSettings object input by input. Inputs with nothing wired are handed to
 * InputTools helpers. The settings, iteration count, method flag, time limit and field go to
 * DifferentialGrowth.DiffGrowthList, which fills the outMeshes field by reference. Outputs come
 * from that field, so a previous run's meshes and timing are emitted again while Calculation stays
 * false.
 */
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Types;
using ELDEREX;
using Nautilus.Properties;
using Rhino.Geometry;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;

namespace Nautilus
{
    public class DifferentialGrowthComponent : GH_Component
    {
        /// <summary>
        /// Stored as fields because the InputTools helpers take the document and component by
        /// reference; both are refreshed on every solve before any helper is called.
        /// </summary>
        GH_Document GrasshopperDocument;
        IGH_Component Component;

        /// <summary>
        /// Persists across solves and stays null until the first run; DiffGrowthList fills it by
        /// reference, and every output is read from it rather than from a local result.
        /// </summary>
        List<Mesh> outMeshes;
        double calcTime;

        public DifferentialGrowthComponent()
          : base("Differential Growth", "DiffGrowth", "Copy of procedural mesh generation with Differential Growth addon for Blender https://www.youtube.com/watch?v=Q-nu3SOcvOg, sliders are set with values usable for a mesh having edges length ~equals to 1", "Nautilus", "Mesh")
        {
            calcTime = 0;
        }

        public override GH_Exposure Exposure => GH_Exposure.senary;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddMeshParameter("Mesh", "Muv", "Mesh with UV value", GH_ParamAccess.item);
            pManager.AddFieldParameter("Field", "F", "Vector Field", GH_ParamAccess.item);
            pManager.AddNumberParameter("Step Size", "Step", "How much growth to apply on each step (0.1)[0.001 10]", GH_ParamAccess.item, 0.2);
            pManager.AddNumberParameter("Split Length", "SL", "Edges above this radius will be subdivided (0.5)[0.01 10]", GH_ParamAccess.item, 0.5);
            pManager.AddNumberParameter("Repulsion Radius", "RR", "Repulsion Radius (1)[0 10]", GH_ParamAccess.item, 0.5);
            pManager.AddNumberParameter("ScaleX", "X", "Applies per-component scale along X to each movement; can be used to limit motion to specific axis", GH_ParamAccess.item,1);
            pManager.AddNumberParameter("ScaleY", "Y", "Applies per-component scale along Y to each movement; can be used to limit motion to specific axis", GH_ParamAccess.item, 1);
            pManager.AddNumberParameter("ScaleZ", "Z", "Applies per-component scale along Z to each movement; can be used to limit motion to specific axis", GH_ParamAccess.item, 1);
            pManager.AddNumberParameter("Fac Attr", "fA", "Attraction Factor (0)[0 1000]", GH_ParamAccess.item, 0.5);
            pManager.AddNumberParameter("Fac Rep", "fR", "Repulsion Factor (1)[0 1000]", GH_ParamAccess.item, 0.5);
            pManager.AddNumberParameter("Fac Noise", "fN", "Noise Factor (1)[0 1000]", GH_ParamAccess.item, 0.5);
            pManager.AddNumberParameter("Fac Growth Dir", "fGD", "Growth Direction Factor (0)[-1000 1000]", GH_ParamAccess.item, 0.0);
            pManager.AddPointParameter("Growth Point", "fGD", "The point towards which to grow ", GH_ParamAccess.item, new Point3d(0, 0, 100));
            pManager.AddNumberParameter("Base Factor", "Bf", "Inhibit non-boundary growth (1)[0 10]", GH_ParamAccess.item, 1.0);
            pManager.AddNumberParameter("Shell Factor", "Sf", "Inhibit growth based on vertex sharpness (0)[0 10]", GH_ParamAccess.item, 0.5);
            // True is passed to DiffGrowthList as the method flag, false selects the other method.
            pManager.AddBooleanParameter("Method", "M", "Method 1 or 2", GH_ParamAccess.item, true);
            pManager.AddNumberParameter("Time Limit", "L", "Limit of time for calculations (s) (30) [0 [", GH_ParamAccess.item, 30.0);
            pManager.AddIntegerParameter("Recursion", "N", "Number of itterations", GH_ParamAccess.item, 10);
            // Calculation gates only the simulation call; every other input is still read, and
            // helpers are still created, on each solve.
            pManager.AddBooleanParameter("Calculation", "Calc", "If true make calculation", GH_ParamAccess.item, false);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddMeshParameter("Meshes", "Ms", "Meshes with weights on UV coordinate (hidden)", GH_ParamAccess.list);
            pManager.HideParameter(0);
            pManager.AddNumberParameter("Calc Time", "Cs", "Calculation time in second", GH_ParamAccess.item);
            pManager.AddMeshParameter("Mesh", "M", "Mesh with weights on UV coordinates", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            Mesh m = null;
            // Missing mesh or field data ends the solve before any output is set, so stored
            // results are not emitted in that case.
            if (!DA.GetData(0, ref m)) return;

            GH_Field _Field = new GH_Field();
            if (!DA.GetData(1, ref _Field)) return;

            // Set here so the ref arguments in the helper calls below point at the current
            // component and document.
            Component = this;
            GrasshopperDocument = OnPingDocument();

            // Each DA.GetData below writes straight into a field of this object by reference, so
            // the settings are complete only after all inputs have been read.
            DifferentialGrowthSettings Settings = new DifferentialGrowthSettings();

            // The SourceCount check means the helper is only called for an input with no wire
            // feeding it; wired inputs are read as they are.
            if (Params.Input[2].SourceCount == 0)
                InputTools.Slider(ref Component, ref GrasshopperDocument, 2, 11, 0.001, 1.0, 3, 0.1);
            DA.GetData(2, ref Settings.dt);

            if (Params.Input[3].SourceCount == 0)
                InputTools.Slider(ref Component, ref GrasshopperDocument, 3, 11, 0.01, 10, 2, 0.5);
            DA.GetData(3, ref Settings.split_radius);

            if (Params.Input[4].SourceCount == 0)
                InputTools.Slider(ref Component, ref GrasshopperDocument, 4, 11, 0.00, 10.0, 1, 1);
            DA.GetData(4, ref Settings.repulsion_radius);

            double ScaleX = 0;
            double ScaleY = 0;
            double ScaleZ = 0;

            if (Params.Input[5].SourceCount == 0)
                InputTools.Slider(ref Component, ref GrasshopperDocument, 5, 11, 0.0, 1, 3, 1);
            DA.GetData(5, ref ScaleX);

            if (Params.Input[6].SourceCount == 0)
                InputTools.Slider(ref Component, ref GrasshopperDocument, 6, 11, 0.0, 1, 3, 1);
            DA.GetData(6, ref ScaleY);

            if (Params.Input[7].SourceCount == 0)
                InputTools.Slider(ref Component, ref GrasshopperDocument, 7, 11, 0.0, 1, 3, 1);
            DA.GetData(7, ref ScaleZ);

            // The three scale inputs are packed into one vector in X, Y, Z order, so the
            // simulation receives them together as Settings.scale.
            Settings.scale = new Vector3d(ScaleX, ScaleY, ScaleZ);

            if (Params.Input[8].SourceCount == 0)
                InputTools.Slider(ref Component, ref GrasshopperDocument, 8, 11, 0.0, 1, 3, 0.0);
            DA.GetData(8, ref Settings.fac_attr);//atraction

            if (Params.Input[9].SourceCount == 0)
                InputTools.Slider(ref Component, ref GrasshopperDocument, 9, 11, 0.0, 1, 3, 1.0);
            DA.GetData(9, ref Settings.fac_rep);//Rep

            if (Params.Input[10].SourceCount == 0)
                InputTools.Slider(ref Component, ref GrasshopperDocument, 10, 11, 0.0, 1, 3, 1.0);
            DA.GetData(10, ref Settings.fac_noise);//Noise

            if (Params.Input[11].SourceCount == 0)
                InputTools.Slider(ref Component, ref GrasshopperDocument, 11, 11, -2.0, 2, 3, 0.0);
            DA.GetData(11, ref Settings.fac_growth_dir);

            // Growth Point has no helper and relies on its registered default of (0, 0, 100) when
            // nothing is wired.
            DA.GetData(12, ref Settings.growth_dir_obj);

            if (Params.Input[13].SourceCount == 0)
                InputTools.Slider(ref Component, ref GrasshopperDocument, 13, 11, 0.0, 10, 1, 0.0);
            DA.GetData(13, ref Settings.inhibit_base);

            if (Params.Input[14].SourceCount == 0)
                InputTools.Slider(ref Component, ref GrasshopperDocument, 14, 11, 0.0, 10, 1, 0.0);
            DA.GetData(14, ref Settings.inhibit_shell);

            // These local starting values are replaced by GetData whenever the input yields data,
            // including the registered defaults.
            bool useMethode1 = true;
            if (Params.Input[15].SourceCount == 0)
                InputTools.ToggleButton(ref Component, ref GrasshopperDocument, 15, 11, true);
            DA.GetData(15, ref useMethode1);


            double timeLimit = 10;
            if (Params.Input[16].SourceCount == 0)
                InputTools.Slider(ref Component, ref GrasshopperDocument, 16, 11, 0.00, 120.0, 0, 10.0);
            DA.GetData(16, ref timeLimit);

            int recursion = 10;
            if (Params.Input[17].SourceCount == 0)
                InputTools.Slider(ref Component, ref GrasshopperDocument, 17, 11, 0.00, 100.0, 0, 10);
            DA.GetData(17, ref recursion);

            if (Params.Input[18].SourceCount == 0)
                InputTools.Button(ref Component, ref GrasshopperDocument, 18, 11);
            bool run = false;
            DA.GetData(18, ref run);
            if(run)
            {
                // The stopwatch brackets only the growth call, so the reported time excludes input
                // reading and helper creation.
                Stopwatch sw = Stopwatch.StartNew();
                DifferentialGrowth.DiffGrowthList(m, Settings, recursion, useMethode1, timeLimit, _Field, ref outMeshes);
                sw.Stop();
                // ElapsedMilliseconds and 1000 are both integers, so the division truncates before
                // the result is stored as a double: 2750 ms gives 2, and a run under one second
                // reports 0.
                calcTime = sw.ElapsedMilliseconds / 1000;
            }
            
            // Results remain in the field after a run, so with Calculation off the last meshes and
            // time are output again.
            if (outMeshes != null && outMeshes.Count > 0)
            {
                DA.SetDataList(0, outMeshes);
                DA.SetData(1, calcTime);
                // The single Mesh output is the last element of the list, the state after the
                // final stored step.
                DA.SetData(2, outMeshes[outMeshes.Count - 1]);
            }
        }

        protected override Bitmap Icon => Resources.DifferentialGrowth;

        public override Guid ComponentGuid => new Guid("D19ED2B3-CA00-4EA6-BAEF-A517F30A8223");
    }
}
