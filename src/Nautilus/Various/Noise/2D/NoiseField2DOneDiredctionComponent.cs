/*
 * Builds a two-dimensional noise field of type PerlinFieldOneDirection2D from scale, time,
 * details, roughness, a coefficient and a shift, and outputs it inside a GH_Field. SolveInstance
 * first stores this component and its document in the two fields. Then, for scale, details and
 * roughness, it calls InputTools.Scroller or InputTools.Slider by reference when that input has no
 * wire, and only afterwards reads the input. The coefficient and shift are read directly, with no
 * helper, and passed in last.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using ELDEREX;
using Nautilus.Properties;
using System;
using System.Drawing;

namespace Nautilus.Various
{
    public class NoiseField2DOneDiredctionComponent : GH_Component
    {
        /// <summary>
        /// Both fields are reassigned at the start of each solve and exist so they can be passed by
        /// reference to InputTools.
        /// </summary>
        GH_Document GrasshopperDocument;
        IGH_Component Component;

        public NoiseField2DOneDiredctionComponent()
            : base("Field Noise 2D", "FieldNoise", "Vector Field : Curl Noise, Field of noise in 2D (XY plane)", "Nautilus", "Field Vector") { }
        public override GH_Exposure Exposure => GH_Exposure.tertiary;
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddNumberParameter("Scale", "S", "Scale coefficient, it is like a frequency, 1 is like Sinus(x), 0.1 is like Sinus(x*0.1) ", GH_ParamAccess.item, 1);
            pManager.AddNumberParameter("Time", "T", "Time", GH_ParamAccess.item, 0);
            pManager.AddNumberParameter("Details", "D", "Number of octave (scale multiplied by 2 each time)", GH_ParamAccess.item, 1);
            pManager.AddNumberParameter("Roughness", "R", "Roughness factor between 0 and 1.0", GH_ParamAccess.item, 0.5);
            pManager.AddNumberParameter("Coeff", "C", "Multiplication of rotation", GH_ParamAccess.item, 1);
            pManager.AddNumberParameter("Shift", "S", "Shift of rotation", GH_ParamAccess.item, 0);
        }
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddFieldParameter("Field", "F", "Vector Field", GH_ParamAccess.item);
        }
        protected override void SolveInstance(IGH_DataAccess DA)
        {

            Component = this;
            GrasshopperDocument = OnPingDocument();

            // The local 0.1 is what InputTools.Scroller receives, since scale is read only after
            // the helper call.
            double scale = 0.1;
            int index = 0;
            // The helper runs only when nothing is wired to this input. Once a wire is present,
            // SourceCount is nonzero and the call is skipped.
            if (Component.Params.Input[index].SourceCount == 0)
            {
                InputTools.Scroller(ref Component, ref GrasshopperDocument, index, 11, 6, 6, scale);
            }
            DA.GetData(0, ref scale);
            double time = 0;
            DA.GetData(1, ref time);

            double details = 1;
            index = 2;
            if (Component.Params.Input[index].SourceCount == 0)
            {
                // Slider gets the input index, fixed numeric arguments and the current local
                // details value.
                InputTools.Slider(ref Component, ref GrasshopperDocument, index, 11, 0, 8, 0, details);
            }
            DA.GetData(index, ref details);
            double roughness = 0.5;

            index = 3;
            if (Component.Params.Input[index].SourceCount == 0)
            {
                // The same Slider call shape is used for roughness, with its own numeric arguments
                // and the local 0.5.
                InputTools.Slider(ref Component, ref GrasshopperDocument, index, 11, 0, 1, 2, roughness);
            }
            DA.GetData(index, ref roughness);

            // Coeff comes from input 4 and shift from input 5; both keep their registered defaults
            // of 1 and 0 when unwired.
            double coeff = 1;
            DA.GetData(4, ref coeff);

            double shift = 0;
            DA.GetData(5, ref shift);

            // Argument order matters here: coeff comes before shift, matching inputs 4 and 5.
            PerlinFieldOneDirection2D res = new PerlinFieldOneDirection2D(scale, time, details, roughness, coeff, shift);
            GH_Field field = new GH_Field();
            // The GH_Field output holds this one element.
            field.Elements.Add(res);
            DA.SetData(0, field);
        }
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Resources.FieldOnMeshComponent;
            }
        }
        public override Guid ComponentGuid
        {
            get { return new Guid("A9671A04-354B-4286-97D3-0053700A17A6"); }
        }
    }
}
