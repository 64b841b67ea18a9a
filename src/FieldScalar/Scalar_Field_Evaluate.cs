using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;
using Rhino;
using Rhino.Geometry;
using Grasshopper.GUI;
using Grasshopper.GUI.Canvas;
using ELDEREX;
using System;
using Nautilus;
using Rhino.Display;
using Grasshopper.Kernel.Attributes;
using Grasshopper.Kernel.Special;
using Rhino.UI;
using System.Threading.Tasks;
using Grasshopper;
using Grasshopper.Kernel.Geometry;
using Grasshopper.Kernel.Data;
using System.IO;
using Grasshopper.Kernel.Geometry.Delaunay;
using Grasshopper.Kernel.Types;
using Rhino.Geometry.Intersect;
using System.Security.Policy;
using System.Windows.Forms.VisualStyles;
namespace Nautilus.FieldScalar
{
    public class Scalar_Field_Evaluate : GH_Component
    {



        /// <summary>
        /// Initializes a new instance of the Scalar_Field_Evaluate class.
        /// </summary>
        public Scalar_Field_Evaluate()
          : base("Scalar Field Evaluate", "SFEvaluate",
              "Evaluate the results of a scalar field at specific points",
              "Nautilus", "Field Scalar")
        {

        }


        public override GH_Exposure Exposure => GH_Exposure.secondary;

        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddPointParameter("Points", "P", "Points", GH_ParamAccess.tree);

            pManager.AddGenericParameter("ScalarField", "SF", "Scalar Field as \n1: Delegate Func<Point3d, double> scalarField\n2: Function as text with x, y and z variable\n3) A number\n4: A mesh with UV coordinates, just U will be used as a weight", GH_ParamAccess.item);
        }


        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddNumberParameter("Weights", "Wp", "Weight for each point", GH_ParamAccess.tree);
        }




        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        /// <param name="DA">The DA object can be used to retrieve data from input parameters and 
        /// to store data in output parameters.</param>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            GH_Structure<GH_Point> pts;

            // Without a points tree the component returns before setting any output.
            if (!DA.GetDataTree(0, out pts)) return;

            IGH_Goo fieldGoo = null;
            DA.GetData(1, ref fieldGoo);

            // With no field connected, every point gets weight 1.0, so the output tree still
            // mirrors the point tree.
            Func<Point3d, double> scalarField = (Point3d t) => { return 1.0; };
            if(fieldGoo != null)
            {
                scalarField = GrasshopperTools.GetAgnosticScalarField(fieldGoo, 1.0);
            }

            // Conversion to plain Point3d values lets the delegate be called directly inside the
            // parallel loop.
            DataTree<Point3d> dt_points = GrasshopperTools.GH_Structure_Point_to_DataTree(pts);
            DataTree<double> results = new DataTree<double>();
            for (int i = 0; i < dt_points.Branches.Count; i++)
            {

                GH_Path p = dt_points.Path(i);

                var branch = dt_points.Branch(i);
                // Each parallel iteration writes only its own index j, so no locking is needed and
                // results stay in input point order. The field delegate must tolerate being called
                // from several threads at once.
                double[] partialResults = new double[dt_points.Branch(i).Count];
                Parallel.For(0, dt_points.Branch(i).Count, (j) => {

                    partialResults[j] = scalarField(branch[j]);
                });
                // Results reuse the input branch path, so weight i of a branch belongs to point i
                // of the same branch.
                results.AddRange(partialResults, p);

            }


            DA.SetDataTree(0, results);
        }


        /// <summary>
        /// Provides an Icon for every component that will be visible in the User Interface.
        /// Icons need to be 24x24 pixels.
        /// </summary>
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Nautilus.Properties.Resources.EvaluateScalarField;
            }
        }

        /// <summary>
        /// Each component must have a unique Guid to identify it. 
        /// It is vital this Guid doesn't change otherwise old ghx files 
        /// that use the old ID will partially fail during loading.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("413C7B0B-3F88-45C0-A242-D40598536A22"); }
        }
    }
}
