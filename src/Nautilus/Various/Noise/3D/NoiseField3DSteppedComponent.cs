/*
 * Builds a stepped three-dimensional noise field, a PerlinField3DStepped, and outputs it inside a
 * GH_Field. Each solve stores this component and its document in fields. For scale, details,
 * roughness and angle it calls InputTools.Scroller or InputTools.Slider by reference when that
 * input is unwired, then reads the value. The angle is converted to radians when its parameter is
 * set to degrees. A boolean input then tells the field whether the angle is discretized.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using ELDEREX;
using Nautilus.Properties;
using Rhino;
using System;
using System.Drawing;

namespace Nautilus.Various
{
    public class NoiseField3dSteppedComponent : GH_Component
    {
        /// <summary>
        /// Reassigned at the start of each solve so InputTools can receive them by reference.
        /// </summary>
        GH_Document GrasshopperDocument;
        IGH_Component Component;

        public NoiseField3dSteppedComponent()
            : base("Field Noise 3D Stepped", "Noise3dStepped", "Vector Field : Curl Noise Stepped, Field of noise in 3D like the one in blender", "Nautilus", "Field Vector") { }
        public override GH_Exposure Exposure => GH_Exposure.tertiary;
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddNumberParameter("Scale", "S", "Scale coefficient, it is like a frequency, 1 is like Sinus(x), 0.1 is like Sinus(x*0.1) ", GH_ParamAccess.item, 0.1);
            pManager.AddNumberParameter("Time", "T", "Time", GH_ParamAccess.item, 0.0);
            // Details defaults to 0 here, and the local default below matches it.
            pManager.AddNumberParameter("Details", "D", "Number of octave (scale multiplied by 2 each time)", GH_ParamAccess.item, 0);
            pManager.AddNumberParameter("Roughness", "R", "Roughness factor between 0 and 1.0", GH_ParamAccess.item, 0.5);
            pManager.AddNumberParameter("Step", "S", "Step for calculation", GH_ParamAccess.item, 0.01);
            pManager.AddAngleParameter("Angle", "A", "Angle discretization", GH_ParamAccess.item, Math.PI / 4); 
            pManager.AddBooleanParameter("Is Angle Discretized", "B", "Step", GH_ParamAccess.item, true);
        }
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddFieldParameter("Field", "F", "Vector Field", GH_ParamAccess.item);
        }
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            Component = this;
            GrasshopperDocument = OnPingDocument();

            // Scroller receives this local 0.1, since scale is read from the input only
            // afterwards.
            double scale = 0.1;
            int index = 0;
            // The helper is called only when no wire feeds the input.
            if (Component.Params.Input[index].SourceCount == 0)
            {
                InputTools.Scroller(ref Component, ref GrasshopperDocument, index, 11, 6, 6, scale);
            }
            DA.GetData(0, ref scale);
            double time = 0;
            DA.GetData(1, ref time);

            double details = 0;
            index = 2;
            if (Component.Params.Input[index].SourceCount == 0)
            {
                // Slider gets the input index, fixed numeric arguments and the local details
                // value, 0.
                InputTools.Slider(ref Component, ref GrasshopperDocument, index, 11, 0, 8, 0, details);
            }
            DA.GetData(index, ref details);
            double roughness = 0.5;

            index = 3;
            if (Component.Params.Input[index].SourceCount == 0)
            {
                // Roughness goes through the same check, call and read steps, passing the local
                // 0.5.
                InputTools.Slider(ref Component, ref GrasshopperDocument, index, 11, 0, 1, 2, roughness);
            }
            DA.GetData(index, ref roughness);

            double step = 0.01;
            DA.GetData(4, ref step);

            double angle = Math.PI / 4;
            index = 5;
            if (Component.Params.Input[index].SourceCount == 0)
            {
                // The angle Slider receives the local π/4 as its current value.
                InputTools.Slider(ref Component, ref GrasshopperDocument, index, 11, 0, 3.14159, 2, angle);
            }
            DA.GetData(index, ref angle);
            // AddAngleParameter registers a Param_Number. When its UseDegrees is on, the value
            // read is in degrees and is converted here. For example, 45 becomes about 0.785
            // radians. The cast guards against the input being some other parameter type.
            if (Component.Params.Input[5] as Grasshopper.Kernel.Parameters.Param_Number != null)
            {
                if ((Component.Params.Input[5] as Grasshopper.Kernel.Parameters.Param_Number).UseDegrees)
                {
                    angle = RhinoMath.ToRadians(angle);
                }
            }
            // With nothing wired, the registered default true is used.
            bool discreteAngle = true;
            DA.GetData(6, ref discreteAngle);

            // Angle reaches the constructor in radians, followed by the discretization flag.
            PerlinField3DStepped res = new PerlinField3DStepped(scale, time, details, roughness, step, angle, discreteAngle);
            GH_Field field = new GH_Field();
            // The output field holds this one element.
            field.Elements.Add(res);
            DA.SetData(0, field);
        }
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Resources.NoiseField3dSteppedComponent;
            }
        }
        public override Guid ComponentGuid
        {
            get { return new Guid("D684453E-D840-467D-9277-70F08733FEE4"); }
        }
    }
}
