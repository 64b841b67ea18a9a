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
using Grasshopper.Kernel.Geometry.Delaunay;

namespace Nautilus.FieldScalar
{
    /// <summary>
    /// Merges several scalar fields into one whose value at a point is the sum of their values.
    /// </summary>
    public class Scalar_Field_Mergecs : GH_Component
    {
        List<Func<Point3d, double>> scalarFields;
        public Scalar_Field_Mergecs()
          : base("Merge Scalar Fields", "MergeScalar",
              "Merge a list of scalar fields in one scalar field",
              "Nautilus", "Field Scalar")
        {


        }


        public override GH_Exposure Exposure => GH_Exposure.primary;



        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("Scalar Fields", "SFs", "Scalar Fields as Delegate Func<Point3d, double> scalarField", GH_ParamAccess.list);
            
        }


        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("ScalarField", "SF", "Merged (addition) Scalar Field as Delegate Func<Point3d,double> scalarField", GH_ParamAccess.item);
        }




        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        /// <param name="DA">The DA object can be used to retrieve data from input parameters and 
        /// to store data in output parameters.</param>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            List<IGH_Goo> fields = new List<IGH_Goo>();
            // A missing or unreadable list ends the solve without setting the output.
            if(!DA.GetDataList(0, fields)) return;
            scalarFields = new List<Func<Point3d, double>>();
            foreach (var field in fields)
            {
                // Items that cannot cast to Func<Point3d, double> are skipped without a message,
                // so they add nothing to the sum.
                if(field.CastTo(out Func<Point3d, double> vf))
                {
                    scalarFields.Add(vf);
                }
            }
            // The clone keeps this solve's list. A later solve assigns a new list instead of
            // clearing the old one, so earlier outputs stay intact.
            Func<Point3d, double > funct = ((Scalar_Field_Mergecs)MemberwiseClone()).scalarFieldEvaluator;

            DA.SetData(0, funct);
        }

        /// <summary>
        /// Adds every field's value at pt. For example, fields giving 0.2 and 1.5 return 1.7. With
        /// no valid fields the result is 0.
        /// </summary>
        private double scalarFieldEvaluator(Point3d pt)
        {
            var result = 0.0;
            foreach (var field  in scalarFields)
            {
                result += field.Invoke(pt);
            }
            return result;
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
                return Resources.MergeScalarField;
            }
        }

        /// <summary>
        /// Each component must have a unique Guid to identify it. 
        /// It is vital this Guid doesn't change otherwise old ghx files 
        /// that use the old ID will partially fail during loading.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("FB4DD610-3CD2-4BA9-8506-D57F966FF9DF"); }
        }

    }
}
