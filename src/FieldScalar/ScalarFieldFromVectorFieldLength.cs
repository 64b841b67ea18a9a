using System;
using System.Linq;
using System.Windows.Forms;

using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Grasshopper.GUI.Canvas;

using Rhino;
using Rhino.Geometry;
using Nautilus;
using Rhino.Display;
using Grasshopper.Kernel.Attributes;
using Grasshopper.GUI;
using Rhino.DocObjects;
using ELDEREX;

namespace Nautilus.FieldScalar
{
    public class ScalarFiedlFromVectorFieldLengthComponent1 : GH_Component
    {




        /// <summary>
        /// Initializes a new instance of the ScalarFiedlFromVectorFieldLengthComponent1 class.
        /// </summary>
        public ScalarFiedlFromVectorFieldLengthComponent1()
          : base("Vector Field Length", "VFlength",
              "Make a scalar field using a the length of a vector field",
              "Nautilus", "Field Scalar")
        {

        }

        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.primary;
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("Vector Field", "VF", "Vector Field (agnostic or Grasshopper1)", GH_ParamAccess.item);
            // The default domain applies when nothing is connected. Per the description, [0, 1]
            // yields output in [0, max vector length].
            pManager.AddIntervalParameter("Target", "T", "Target Domain, by default [0, 1], so by default output will be[0, max Vector Length]", GH_ParamAccess.item, new Interval(0.0, 1.0));
        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Scalar Field", "SF", "Scalar Field (agnostic)", GH_ParamAccess.item);
        }

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        /// <param name="DA">The DA object can be used to retrieve data from input parameters and 
        /// to store data in output parameters.</param>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            IGH_Goo field = null;
            if (!DA.GetData(0, ref field)) return;
            Interval target = new Interval(0, 1);
            // If the interval cannot be read, [0, 1] is used, matching the parameter default.
            if (!DA.GetData(1, ref target)) target = new Interval(0, 1);

            var typeOfGoo = field.GetType();
            Func<Point3d, Vector3d> vectorField = null;
            Func<Point3d, double> funct = null;
            // A delegate Func<Point3d, Vector3d> is tried first; only if that cast fails is the
            // input treated as a GH_Field, so an input supporting both is always read as a
            // delegate.
            if (!field.CastTo(out vectorField))
            {

                GH_Field tree = null;
                if (field is GH_Field)
                {
                    tree = (GH_Field)field;
                }
                else
                {
                    // Goo that is not a GH_Field itself may still convert to one through CastTo,
                    // so that path is tried before reporting an error.
                    if (field.CastTo(out GH_Field res))
                    {
                        tree = res;
                    }
                    else
                    {
                        if (field is IGH_Goo)
                        {
                            IGH_Goo bridgeValue = (IGH_Goo)field;
                            if (bridgeValue.CastTo(out GH_Field scalartree))
                            {
                                tree = scalartree;
                            }
                            else
                            {
                                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Input is not a valid Field.");
                                return;
                            }
                        }
                        else
                        {
                            AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Input is not a valid Field.");
                            return;
                        }
                    }

                }
                // An empty or missing field stops with a warning and no output instead of building
                // a length function over nothing.
                if (tree == null || tree.Elements.Count == 0)
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Field is empty or invalid.");
                    return;
                }
                // Length is passed as a method group and becomes a Func<Point3d, double>. The tree
                // and target interval are captured here, so later changes to the inputs need a new
                // solve.
                funct = new GhVectorFieldLength(tree, target).Length;

            }
            else
            {
                funct = new VectorFieldLength(vectorField, target).Length;
            }

            if (funct != null)
            {
                // The function itself is the output, not sampled values. Downstream components
                // evaluate it at whatever points they need.
                DA.SetData(0, funct);
            }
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
        protected override System.Drawing.Bitmap Icon => null;

        /// <summary>
        /// Each component must have a unique Guid to identify it. 
        /// It is vital this Guid doesn't change otherwise old ghx files 
        /// that use the old ID will partially fail during loading.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("C3C73276-E6CC-4970-BB85-0C5A9B735063"); }
        }
    }
}
