using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino;
using Rhino.Geometry;
using System;
using ELDEREX;

namespace Nautilus.Conversion
{
    /// <summary>
    /// GH_Component - GraphMapperToFunctionComponent
    /// </summary>
    public class GraphMapperToFunctionComponent : GH_Component
    {
        /// <summary>
        /// Initializes a new instance of the GraphMapperToFunctionComponent class.
        /// </summary>
        public GraphMapperToFunctionComponent()
          : base("Object to equation", "ObjEqn",
              "Transform a Graph Mapper, a Curve, a function ... into an equation y=f(x)",
          "Nautilus", "Function")
        {
        }

        /// <summary>
        /// Hide or show component
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.primary;

        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("obj", "obj", "Something that can be transformed to an equation, Graph Mapper, Curve in XY plane," +
                " an equation defined by text with x as variable or just a double", GH_ParamAccess.item);
            pManager.AddIntegerParameter("N", "N", "Number of sample points, for example if input is a curve", GH_ParamAccess.item, 100);
        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("F(x)", "F(x)", "Function of one variable (agnostic)", GH_ParamAccess.item);
        }

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            int N = 100;
            // N is read before the object and keeps 100 when input 1 yields nothing.
            DA.GetData(1, ref N);
            IGH_Goo goo = null;
            if (!DA.GetData(0, ref goo)) return;
            // GetData can succeed with a null item, so this second guard keeps null out of the
            // conversion.
            if (goo == null) return;
            Func<double, double> function = GrasshopperTools.GetAgnosticFunctionFromParam(Params.Input[0], goo, N);
            // If conversion fails, the constant function 1 is output, so a connected object always
            // yields a function and no error is raised.
            if (function == null)
                function = t => 1.0;
            // The delegate itself is the output; downstream components cast it back to
            // Func<double, double>.
            DA.SetData(0, function);
        }

        /// <summary>
        /// Provides an Icon for every component that will be visible in the User Interface.
        /// Icons need to be 24x24 pixels.
        /// You can add image files to your project resources and access them like this:
        /// return Resources.IconForThisComponent;
        /// </summary>
        protected override System.Drawing.Bitmap Icon => Properties.Resources.NewComponent;

        /// <summary>
        /// Each component must have a unique Guid to identify it. 
        /// It is vital this Guid doesn't change otherwise old ghx files 
        /// that use the old ID will partially fail during loading.
        /// </summary>
        public override Guid ComponentGuid => new Guid("3335E1B3-DF10-4D13-B54F-472D8A1CDE41");
    }
}
