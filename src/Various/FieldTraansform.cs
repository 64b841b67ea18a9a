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
    /// Class FieldTransformComponent
    /// </summary>
    public class FieldTransformComponent : GH_Component
    {
        /// <summary>
        /// Initializes a new instance of the FieldTransformComponent class.
        /// </summary>
        public FieldTransformComponent()
          : base("Field Transform", "FieldTransform",
              "Vector Field : Apply a transform on a vector field",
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
                return GH_Exposure.quinary;
            }
        }

        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddFieldParameter("Field", "Field", "Field used for orienting geometry", GH_ParamAccess.item);
            pManager.AddTransformParameter("Transform", "T", "Transformation", GH_ParamAccess.item);
        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddFieldParameter("Field", "F", "Vector Field", GH_ParamAccess.item);
        }

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        /// <param name="DA">The DA object can be used to retrieve data from input parameters and 
        /// to store data in output parameters.</param>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            GH_Field gH_field = new GH_Field();
            // A field is required. The placeholder instance is replaced when GetData succeeds.
            if (!DA.GetData(0, ref gH_field)) return;

            // The default Transform value is never used. If no transform is read, the component
            // returns before building anything.
            Transform trs = new Transform();
            if (!DA.GetData(1, ref trs)) return;

            // The whole input GH_Field, with all of its elements, is handed to one FieldTransform.
            FieldTransform fieldTransform = new FieldTransform(gH_field, trs);
            // The output is a new GH_Field whose only element is that FieldTransform.
            GH_Field gH_field_retour = new GH_Field();
            gH_field_retour.Elements.Add(fieldTransform);
            DA.SetData(0, gH_field_retour);
        }

        /// <summary>
        /// Provides an Icon for the component.
        /// </summary>
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Resources.TransformField;
            }
        }

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("F8620023-6044-4009-8EB6-90D4A0E2ADA6"); }
        }
    }
}
