using System;
using Grasshopper.Kernel;
using ELDEREX;
using Rhino.Geometry;
using Grasshopper.Kernel.Types;
using Nautilus.Properties;
using System.Drawing;

namespace Nautilus.Various
{
    /// <summary>
    /// Class FieldFromEquationComponent
    /// </summary>
    public class FieldFromEquationComponent : GH_Component
    {
        /// <summary>
        /// Initializes a new instance of the FieldFromEquationComponent class.
        /// </summary>
        public FieldFromEquationComponent()
          : base("Field From Equation", "FieldFromEquation",
              "Vector Field : from equations for each axis (x, y and z)",
              "Nautilus", "Field Vector")
        {
        }

        /// <summary>
        /// Note if this component must be exposed
        /// </summary>
        public override GH_Exposure Exposure
        {
            get
            {
                return GH_Exposure.tertiary;
            }
        }

        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddTextParameter("Equation for X", "Ex", "Equation for X (variables are x, y and z)", GH_ParamAccess.item, "sin(x)");
            pManager.AddTextParameter("Equation for Y", "Ey", "Equation for Y (variables are x, y and z)", GH_ParamAccess.item, "Cos(y)");
            pManager.AddTextParameter("Equation for Z", "Ez", "Equation for Z (variables are x, y and z)", GH_ParamAccess.item, "Abs(z)");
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
        /// <param name="DA">The DA object can be used to retrieve data from input parameters and 
        /// to store data in output parameters.</param>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // These fallbacks are used only when GetData returns nothing. Otherwise the registered
            // defaults or the wired text replace them.
            string equationXText = @"sin(x)";
            DA.GetData(0, ref equationXText);

            string equationYText = @"cos(y)";
            DA.GetData(1, ref equationYText);

            string equationZText = @"abs(z)";
            DA.GetData(2, ref equationZText);

            // The equation text is passed to FieldFromEquation as given. Nothing is parsed or
            // validated in this method, so malformed text raises no warning here.
            FieldFromEquation ff = new FieldFromEquation(equationXText, equationYText, equationZText);
            // A GH_Field holds a list of elements. This one gets a single FieldFromEquation
            // element that covers all three axes.
            GH_Field gH_Field = new GH_Field();
            gH_Field.Elements.Add(ff);

            DA.SetData(0, gH_Field);
        }

        /// <summary>
        /// Provides an Icon for the component.
        /// </summary>
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Resources.FieldFromEquationComponent;
            }
        }

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("8FF2970D-37BC-460E-97ED-C7094E020E32"); }
        }
    }
}
