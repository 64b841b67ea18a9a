using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using ELDEREX;
using Rhino.Geometry;
using System;

namespace Nautilus.FieldVector
{
    /// <summary>
    /// GH_Component - ScalarFieldGradientComponent
    /// </summary>
    public class Vector_Field_ScalarFieldGradient : GH_Component
    {
        /// <summary>
        /// Initializes a new instance of the ScalarFieldGradientComponent class.
        /// </summary>
        public Vector_Field_ScalarFieldGradient()
          : base("Scalar Field Gradient", "SFGradient",
              "Vector Field : Gradient of a scalar Field",
          "Nautilus", "Field Vector")
        {
        }

        /// <summary>
        /// Hide or show component
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.quarternary;

        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("ScalarField", "SF", "Scalar Field as Delegate Func<Point3d, double> scalarField",
                GH_ParamAccess.item);
            pManager.AddNumberParameter("Step", "step", "Step in X, Y and Z used to calculate the gradient >= 1e-12", 
                GH_ParamAccess.item, 0.01);
        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddFieldParameter("Field", "VF", "Vector Field", GH_ParamAccess.item);
        }

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            IGH_Goo goo = null;
            if (!DA.GetData(0, ref goo)) return;
            Func<Point3d, double> scalarField = null;
            // The generic input must cast to Func<Point3d, double>; otherwise an error is shown
            // and nothing is output.
            if (!goo.CastTo(out scalarField))
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Not possible to transform object to Delegate Func<Point3d, double> ");
                return;
            }
            double step = 0.01;
            DA.GetData(1, ref step);
            // Steps below 1e-12, including zero and negative values, are raised to 1e-12, the
            // minimum given in the input description.
            if(step < 1e-12) { step = 1e-12; }
            // The gradient field keeps the scalar delegate and evaluates it with this step in X, Y
            // and Z.
            FieldGradientOfScalarField gradientScalarField = new FieldGradientOfScalarField(scalarField, step);
            GH_Field vectorField = new GH_Field();
            // The gradient is wrapped in a GH_Field so it can go to the Field output parameter.
            vectorField.Elements.Add(gradientScalarField);
            DA.SetData(0, vectorField);
        }

        /// <summary>
        /// Provides an Icon for every component that will be visible in the User Interface.
        /// Icons need to be 24x24 pixels.
        /// You can add image files to your project resources and access them like this:
        /// return Resources.IconForThisComponent;
        /// </summary>
        protected override System.Drawing.Bitmap Icon => Properties.Resources.GradientScalarField;

        /// <summary>
        /// Each component must have a unique Guid to identify it. 
        /// It is vital this Guid doesn't change otherwise old ghx files 
        /// that use the old ID will partially fail during loading.
        /// </summary>
        public override Guid ComponentGuid => new Guid("2AF9E3EC-63AF-465C-8E34-6CF5D1FAFE47");
    }
}
