using ELDEREX;
using Nautilus.Properties;
using System;
using System.Net.NetworkInformation;
using Grasshopper.Kernel;
using Rhino.Geometry;
using Grasshopper;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Linq;
using Grasshopper.Kernel.Types;
using System.Windows.Forms.VisualStyles;
using Rhino.FileIO;
using Rhino;
using Rhino.DocObjects;
using Rhino.Geometry.Intersect;

namespace Nautilus.FieldScalar
{
    /// <summary>
    /// Builds a scalar field from a text equation in the variables x, y and z.
    /// </summary>
    public class Scalar_Field_fromEquation : GH_Component
    {
        private FunctionFromText functionFromText;
        public Scalar_Field_fromEquation()
          : base("Scalar Field From Equation", "SFFromEquation",
              "Evaluate a Scalar Field using an equation with x,y and z as variables",
              "Nautilus", "Field Scalar")
        {


        }


        public override GH_Exposure Exposure => GH_Exposure.primary;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddTextParameter("Equation", "Eq", "Equation with variables  x, y and z", GH_ParamAccess.item, "sin(x) +sin(y) + sin(z)");
        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Scalar Field", "SF", "Scalar Field as Delegate Func<Point3d,double> scalarField", GH_ParamAccess.item);
        }

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        /// <param name="DA">The DA object can be used to retrieve data from input parameters and 
        /// to store data in output parameters.</param>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // Fallback text used if no equation is read. It matches the input's default apart from
            // spacing.
            string text  = "sin(x)+sin(y)+sin(z)";
            DA.GetData(0, ref text);


            // The variable order x, y, z must match the argument order passed to Evaluate below.
            functionFromText = new FunctionFromText(text, new List<string>() { "x", "y", "z" });

            // The clone keeps this solve's parsed function. A later solve assigns a new
            // FunctionFromText, so fields already sent downstream still evaluate their own
            // equation.
            Func<Point3d, double> funct = ((Scalar_Field_fromEquation)MemberwiseClone()).scalarFieldEvaluator;

            DA.SetData(0, funct);
        }

        private double scalarFieldEvaluator(Point3d pt)
        {
            // The point's coordinates map to x, y and z in that order.
            return functionFromText.Evaluate(pt.X, pt.Y, pt.Z);
        }

        /// <summary>
        /// The Exposure property controls where in the panel a component icon 
        /// will appear. There are seven possible locations (primary to septenary), 
        /// each of which can be combined with the GH_Exposure.obscure flag, which 
        /// ensures the component will only be visible on panel dropdowns.
        /// </summary>


        /// <summary>
        /// Provides an Icon for every component that will be visible in the User Interface.
        /// Icons need to be 24x24 pixels.
        /// </summary>
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Resources.WeightsOnPointFromEquationComponent;
            }
        }

        /// <summary>
        /// Each component must have a unique Guid to identify it. 
        /// It is vital this Guid doesn't change otherwise old ghx files 
        /// that use the old ID will partially fail during loading.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("21B802A9-6581-4B68-A0BC-A9C060145150"); }
        }

    }
}
