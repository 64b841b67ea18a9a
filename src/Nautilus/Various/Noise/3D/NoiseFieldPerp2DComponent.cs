/*
 * Builds a PerlinFieldPerp2D noise field from scale, time, details, roughness, step, a rotation
 * angle and a step angle, and outputs it inside a GH_Field. All inputs are read directly with
 * DA.GetData, with no InputTools helper and no stored fields. Each of the two angles is converted
 * to radians when its parameter is set to degrees, so the constructor receives both in radians.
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
    public class NoiseFieldPerp2DComponent : GH_Component
    {
        public NoiseFieldPerp2DComponent()
            : base("Noise Field Perp2D", "NoiseFieldPerp2D", "Vector Field : ", "Nautilus", "Field Vector") { }
        public override GH_Exposure Exposure => GH_Exposure.tertiary;
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddNumberParameter("Scale", "S", "Scale coefficient, it is like a frequency, 1 is like Sinus(x), 0.1 is like Sinus(x*0.1) ", GH_ParamAccess.item, 1);
            pManager.AddNumberParameter("Time", "T", "Time", GH_ParamAccess.item, 0.0);
            pManager.AddNumberParameter("Details", "D", "Number of octave (scale multiplied by 2 each time)", GH_ParamAccess.item, 1);
            pManager.AddNumberParameter("Roughness", "R", "Roughness factor between 0 and 1.0", GH_ParamAccess.item, 0.5);
            pManager.AddNumberParameter("Step", "S", "Step for calculation", GH_ParamAccess.item, 0.01);
            pManager.AddAngleParameter("Rotation", "R", "Angle of Rotation", GH_ParamAccess.item, 0);
            pManager.AddAngleParameter("Step Angle", "Srot", "Step", GH_ParamAccess.item, Math.PI / 4);
        }
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddFieldParameter("Field", "F", "Vector Field", GH_ParamAccess.item);
        }
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // The local defaults apply only when GetData cannot read a value. Otherwise the
            // input's value, or its registered default, replaces them.
            double scale = 1;
            DA.GetData(0, ref scale);
            double time = 0;
            DA.GetData(1, ref time);

            double details = 1;

            DA.GetData(2, ref details);
            double roughness = 0.5;

            DA.GetData(3, ref roughness);


            double step = 0.01;
            DA.GetData(4, ref step);

            // Rotation is read from input 5 and converted below if needed.
            double angle = 0;
            DA.GetData(5, ref angle);
            // AddAngleParameter creates a Param_Number, whose UseDegrees flag tells whether the
            // stored value is in degrees. For example, a rotation of 90 becomes about 1.571
            // radians. The cast check skips conversion for any other parameter type.
            if (Params.Input[5] as Grasshopper.Kernel.Parameters.Param_Number != null)
            {
                if ((Params.Input[5] as Grasshopper.Kernel.Parameters.Param_Number).UseDegrees)
                {
                    angle = RhinoMath.ToRadians(angle);
                }
            }

            // This local fallback is 10 degrees in radians, about 0.1745. The registered default
            // for input 6 is π/4.
            double stepAngle = Math.PI/180*10;
            DA.GetData(6, ref stepAngle);
            // The step angle gets the same degrees check as the rotation, using input 6's own
            // UseDegrees flag, so the two inputs can use different units.
            if (Params.Input[6] as Grasshopper.Kernel.Parameters.Param_Number != null)
            {
                if ((Params.Input[6] as Grasshopper.Kernel.Parameters.Param_Number).UseDegrees)
                {
                    stepAngle = RhinoMath.ToRadians(stepAngle);
                }
            }

            // Both angles reach the constructor in radians, rotation first and then step angle.
            PerlinFieldPerp2D res = new PerlinFieldPerp2D(scale, time, details, roughness, step, angle, stepAngle);
            GH_Field field = new GH_Field();
            // The output field holds this single element.
            field.Elements.Add(res);
            DA.SetData(0, field);
        }
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Resources.Field;
            }
        }
        public override Guid ComponentGuid
        {
            get { return new Guid("D8878EFF-616A-480D-93EB-9E8D90B640F9"); }
        }
    }
}
