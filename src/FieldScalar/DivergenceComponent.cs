/*
 * Builds a divergence scalar field from a vector-field input and passes it downstream as a
 * delegate rather than as sampled values. The input is first tried as a plain Func<Point3d,
 * Vector3d>. Failing that, it is treated as a Grasshopper GH_Field. Each case is wrapped in its
 * own divergence helper built with the same finite-difference step. Evaluation happens only when a
 * consumer calls the emitted Func<Point3d, double>.
 */
using System;
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;
using ELDEREX;
using Nautilus.Properties;
namespace Nautilus.FieldScalar
{
    public class DivergenceComponent : GH_Component
    {
        public DivergenceComponent() : base(
            "Divergence Vector Field",
            "Divergence",
            "Generate a Scalar Field that represent the divergence of a Vector Field",
            "Nautilus",
            "Field Scalar"
        )
        { }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("Vector Field", "VF", "Vector Field (agnostic or Grasshopper1)", GH_ParamAccess.item);
            pManager.AddNumberParameter("Step", "Step", "Step used for calculation (>0)", GH_ParamAccess.item, 0.001);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Scalar Field", "SF", "Scalar Field (agnostic)", GH_ParamAccess.item);
        }

        /// <summary>
        /// Nothing is output on missing input, an unusable field or an empty field, so downstream
        /// components see no data rather than a zero field.
        /// </summary>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // Stays null unless the cast into the plain delegate form succeeds; a non-null value
            // selects the agnostic branch.
            Func<Point3d, Vector3d> f = null;
            IGH_Goo vfGoo = null;

            if (!DA.GetData(0, ref vfGoo))
                return;

            // The registered default is also 0.001, and the value reaches either wrapper without a
            // range check.
            double step = 0.001;
            DA.GetData(1, ref step);

            var runtime = vfGoo.GetType();

            // Try direct cast into agnostic Func<Point3d, Vector3d>
            if (!vfGoo.CastTo(out f))
            {
                // Not agnostic: try to handle Grasshopper1.Field
                GH_Field field = null;

                // Some possible casts
                if (vfGoo is GH_Field ghField)
                    field = ghField;
                else if (vfGoo.CastTo(out GH_Field gg1))
                    field = gg1;
                else if (vfGoo is IGH_Goo g && g.CastTo(out GH_Field tmp))
                    field = tmp;

                // Reached after all three ways of obtaining a GH_Field have failed.
                if (field == null)
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Input is not a valid Field.");
                    return;
                }

                // A field with no elements gets a warning, not an error.
                if (field == null || field.Elements.Count == 0)
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Field is empty or invalid.");
                    return;
                }

                // Crée le wrapper avec le step
                var grasshopperDivField = new DivergenceOfGhVectorField(field, step);

                // Convertit en Func<Point3d,double>
                var divergenceEval = new Func<Point3d, double>(grasshopperDivField.Divergence);

                // Output direct
                if (divergenceEval != null)
                    DA.SetData(0, divergenceEval);
            }
            else
            {
                // Agnostic case
                var div = new DivergenceOfVectorField(f, step);
                // The delegate is bound to the wrapper's instance method, so the wrapper and its
                // step stay alive as long as a downstream component holds the delegate.
                var divergenceEval = new Func<Point3d, double>(div.Divergence);

                // Output direct
                if (divergenceEval != null)
                    DA.SetData(0, divergenceEval);
            }
        }

        protected override System.Drawing.Bitmap Icon => global::Nautilus.Properties.Resources.Divergence;


        public override Guid ComponentGuid => new Guid("EF843E66-277E-4E01-BB50-F2D1D8AF52F6");
    }
}
