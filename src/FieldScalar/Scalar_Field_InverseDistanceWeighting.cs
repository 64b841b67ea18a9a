using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using ELDEREX;
using Nautilus;
using Nautilus.Properties;

using Rhino;
using Rhino.Geometry;

namespace Nautilus.FieldScalar
{
    /// <summary>
    /// Outputs a scalar field that blends per-point weights by inverse distance weighting.
    /// </summary>
    public class Scalar_Field_InverseDistanceWeighting : GH_Component
    {
        /// <summary>
        /// These hold the inputs of the latest solve. The output delegate reads them through a
        /// clone made in SolveInstance.
        /// </summary>
        List<Point3d> points;
        List<double> vectors;
        double power;
        /// <summary>
        /// Initializes a new instance of the Scalar_Field_InverseDistanceWeighting class.
        /// </summary>
        public Scalar_Field_InverseDistanceWeighting()
          : base("Scalar Field Inverse Distance Weighting", "InvDistNumSF",
              "Scalar Field  Using weights at specific location, calculate weigths at other locations using Inverse Distance Weighting https://en.wikipedia.org/wiki/Inverse_distance_weighting",
              "Nautilus", "Field Scalar")
        {

        }



        public override GH_Exposure Exposure => GH_Exposure.primary;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddPointParameter("Points", "Pr", "List of points", GH_ParamAccess.list);
            pManager.AddNumberParameter("Weights", "Wr", "List of weights (one for each point)", GH_ParamAccess.list);

            pManager.AddNumberParameter("Power", "Pw", "Power [0.01, 100]", GH_ParamAccess.item, 1.0);

        }


        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("ScalarField", "SF","Scalar Field as Delegate Func<Point3d,double> scalarField", GH_ParamAccess.item );
        }




        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        /// <param name="DA">The DA object can be used to retrieve data from input parameters and 
        /// to store data in output parameters.</param>
        protected override void SolveInstance(IGH_DataAccess DA)
        {

            points = new List<Point3d>();
            if (!DA.GetDataList(0, points)) return;

            vectors = new List<double>();
            if (!DA.GetDataList(1, vectors)) return;

            // Each point pairs with the weight at the same index, so the two lists must be the
            // same length.
            if (points.Count != vectors.Count)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "There must be the same number of points and colors");
                return;
            }

            power = 1.0;
            DA.GetData(2, ref power);

            // Clamps power to [0.01, 100]. For example, 0 becomes 0.01 and 250 becomes 100.
            power = Math.Min(100, Math.Max(0.01, power));

           
            // Binding to a shallow clone freezes this solve's lists and power inside the delegate.
            // The next solve assigns new lists to this instance, so a field already sent
            // downstream keeps its own data.
            Func<Point3d, double> funct = ((Scalar_Field_InverseDistanceWeighting)MemberwiseClone()).scalarFieldEvaluator;

            DA.SetData(0, funct);

        }


        private double scalarFieldEvaluator(Point3d pt)
        {
           
            // Runs lazily for each query point, using the values captured at solve time.
            return InverseDistanceWeighting.InverseDistanceWeighting_Weight(points, vectors, power, pt);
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
                return Nautilus.Properties.Resources.InverseDistanceWeightingWeights;
            }
        }

        /// <summary>
        /// Each component must have a unique Guid to identify it. 
        /// It is vital this Guid doesn't change otherwise old ghx files 
        /// that use the old ID will partially fail during loading.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("4A72A446-D400-497F-874E-D8D854C6A578"); }
        }
    }
}
