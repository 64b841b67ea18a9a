/*
 * Builds a vector field from gradient noise settings and outputs it as a one-element GH_Field.
 * SolveInstance reads Scale, Time, Details, Roughness, Step and Seed by index, calling InputTools
 * first for the unwired Scale, Details and Roughness inputs only. Component and
 * GrasshopperDocument are set beforehand because those calls take them by reference. All six
 * values go unchanged into a GradientPerlinField, which is the element the output field holds.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using ELDEREX;
using Rhino;
using Rhino.Geometry;
using System;
using System.Runtime.InteropServices;

namespace Nautilus
{
    public class FieldPerlinGradientComponent : GH_Component
    {
        /// <summary>
        /// Refreshed from OnPingDocument on each solve and passed by ref to InputTools along with
        /// Component.
        /// </summary>
        private GH_Document GrasshopperDocument;
        private IGH_Component Component;
        public FieldPerlinGradientComponent()
          : base("Field Perlin Gradient", "PerlinVector",
              "Vector Field : Gradient of Simplex Noise",
              "Nautilus", "Field Vector")
        {
        }


        public override GH_Exposure Exposure => GH_Exposure.tertiary;

        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddNumberParameter("Scale", "S", "Scale coefficient, it is like a frequency, 1 is like Sinus(x), 0.1 is like Sinus(x*0.1) ", GH_ParamAccess.item, 0.1);
            pManager.AddNumberParameter("Time", "T", "Time", GH_ParamAccess.item, 0.0);
            // Registered as a number rather than an integer, so a fractional octave count reaches
            // GradientPerlinField as given.
            pManager.AddNumberParameter("Details", "D", "Number of octave (scale multiplied by 2 each time)", GH_ParamAccess.item, 1);
            pManager.AddNumberParameter("Roughness", "R", "Roughness factor between 0 and 1.0", GH_ParamAccess.item, 0.5);
            pManager.AddNumberParameter("Step", "S", "Step distance, used for the calculation of field", GH_ParamAccess.item, 0.01);
            pManager.AddIntegerParameter("Seed", "Seed", "Seed", GH_ParamAccess.item, 1);
        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddFieldParameter("Field", "F", "Field", GH_ParamAccess.item);
        }

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        /// <param name="DA">The DA object is used to retrieve from inputs and store in outputs.</param>
        protected override void SolveInstance(IGH_DataAccess DA)
        {

            // Set before the InputTools calls below, which take both fields by reference.
            Component = this;
            GrasshopperDocument = OnPingDocument();

            double scale = 0.1;
            int i = 0;
            if (Component.Params.Input[i].SourceCount == 0)
            {
                // The local default 0.1 is passed to the helper, the same value as the registered
                // default.
                InputTools.Scroller(ref Component, ref GrasshopperDocument, i, 11, 6, 6, scale);
            }
            // Index 0 is written literally here; it equals i at this point.
            DA.GetData(0, ref scale);

            double time = 0.0;
            // Time, Step and Seed get no InputTools call, so when unwired they use their
            // registered defaults.
            DA.GetData(1, ref time);

            double details = 1.0;
            i = 2;
            if (Component.Params.Input[i].SourceCount == 0)
            {
                InputTools.Slider(ref Component, ref GrasshopperDocument, i, 11, 0, 8, 0, details);
            }
            DA.GetData(i, ref details);

            double roughness = 0.5;
            i = 3;
            if (Component.Params.Input[i].SourceCount == 0)
            {
                InputTools.Slider(ref Component, ref GrasshopperDocument, i, 11, 0, 1, 2, roughness);
            }
            DA.GetData(i, ref roughness);

            double step = 0.01;
            DA.GetData(4, ref step);

            int seed = 1;
            DA.GetData(5, ref seed);

            // Arguments follow input order: scale, time, details, roughness, step, seed.
            GradientPerlinField field = new GradientPerlinField(scale, time, details, roughness, step, seed);
            // Exactly one element is added, so the output GH_Field always holds a single field.
            GH_Field field1 = new GH_Field();
            field1.Elements.Add(field);

            DA.SetData(0, field1);

        }


        /// <summary>
        /// Provides an Icon for the component.
        /// </summary>
        protected override System.Drawing.Bitmap Icon => Nautilus.Properties.Resources.NoiseField3DComponent;

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid => new Guid("98893CAC-EEC6-4D53-B6F1-85CA8C362315");
    }
}
