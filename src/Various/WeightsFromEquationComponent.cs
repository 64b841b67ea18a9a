using System;
using System.Collections.Generic;
using Grasshopper;
using Grasshopper.Kernel;
using ELDEREX;
using Grasshopper.Kernel.Types;
using Grasshopper.Kernel.Data;
using Nautilus.Properties;
using System.Drawing;

namespace Nautilus.Various
{
    /// <summary>
    /// Class WeightsOnPointsFromEquationComponent
    /// </summary>
    public class WeightsOnPointsFromEquationComponent : GH_Component
    {
        /// <summary>
        /// Read by scalarFieldEvaluator each time it is called, so the delegate evaluates whatever
        /// function its instance holds at that moment.
        /// </summary>
        FunctionFromText functionFromText;

        /// <summary>
        /// Initializes a new instance of the WeightsOnPointsFromEquationComponent class.
        /// </summary>
        public WeightsOnPointsFromEquationComponent()
          : base("Weights On Points From Function", "WeightsOnPointsFromEquation",
              "Evaluate a function with variable x, y and z that comes from Points",
              "Nautilus", "Field Scalar")
        {
        }

        /// <summary>
        /// Note if this component must be exposed
        /// </summary>
        public override GH_Exposure Exposure
        {
            get
            {
                return GH_Exposure.secondary;
            }
        }

        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddPointParameter("Points", "P", "Points", GH_ParamAccess.tree);
            pManager.AddTextParameter("Equation", "Eq", "Equation with variables  x, y and z", GH_ParamAccess.item, "sin(x) +sin(y) + sin(z)");
        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddNumberParameter("Weights", "Wp", "Weight for each point", GH_ParamAccess.tree);
            pManager.AddGenericParameter("ScalarField", "SF", "Scalar Field as Delegate Func<Point3d,double> scalarField", GH_ParamAccess.item);
        }

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        /// <param name="DA">The DA object can be used to retrieve data from input parameters and 
        /// to store data in output parameters.</param>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            GH_Structure<GH_Point> gH_pts_tree;
            if (!DA.GetDataTree(0, out gH_pts_tree)) return;

            // Same default as the registered input, apart from spaces.
            string equationText = @"sin(x)+sin(y)+sin(z)";
            DA.GetData(1, ref equationText);

            // The variable order x, y, z must match the argument order passed to Evaluate.
            functionFromText = new FunctionFromText(equationText, new List<string> { "x", "y", "z" });

            var dt_points = GrasshopperTools.GH_Structure_Point_to_DataTree(gH_pts_tree);
            DataTree<double> treeWeights = new DataTree<double>();
            for (int i = 0; i < dt_points.Branches.Count; i++)
            {
                GH_Path path = dt_points.Path(i);
                var results = new double[dt_points.Branch(i).Count];
                // Each j writes only its own slot, so the output order matches the input order.
                // This relies on Evaluate being callable from several threads at once.
                System.Threading.Tasks.Parallel.For(0, dt_points.Branch(i).Count, (j) =>
                {
                    results[j] = functionFromText.Evaluate(dt_points.Branch(i)[j].X, dt_points.Branch(i)[j].Y, dt_points.Branch(i)[j].Z);
                });
                treeWeights.AddRange(results, path);
            }
            DA.SetDataTree(0, treeWeights);

            // The delegate is bound to a shallow copy. A later solve that reassigns
            // functionFromText on this component does not change a delegate already output.
            Func<Rhino.Geometry.Point3d, double> scalarFieldFunc = ((WeightsOnPointsFromEquationComponent)MemberwiseClone()).scalarFieldEvaluator;
            DA.SetData(1, scalarFieldFunc);
        }
        private double scalarFieldEvaluator(Rhino.Geometry.Point3d pt)
        {
            return functionFromText.Evaluate(pt.X, pt.Y, pt.Z);
        }

        /// <summary>
        /// Provides an Icon for the component.
        /// </summary>
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Resources.WeightsOnPointFromEquationComponent;
            }
        }

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("6605AFCF-59E0-41FF-A956-1253D0D52430"); }
        }
    }
}
