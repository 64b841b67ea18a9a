using System;
using System.Collections.Generic;
using Rhino.Geometry;
using Grasshopper.Kernel;
using ELDEREX;

namespace Nautilus
{
    /// <summary>
    /// Places touching spheres along a curve and returns their centers, radii and circles as three
    /// lists aligned by index.
    /// </summary>
    public class StringOfPearlsOnCurveComponent : GH_Component
    {
        public StringOfPearlsOnCurveComponent()
          : base("String Of Pearls On Curve", "StringOfPearls",
              "Place spheres on a curve", "Nautilus", "Curve")
        {
        }

        public override GH_Exposure Exposure => GH_Exposure.secondary;
        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddCurveParameter("Curve", "C", "3D curve", GH_ParamAccess.item);
            // Defaults to the single radius 1, which is then used for every sphere.
            pManager.AddNumberParameter("Radiuses", "R", "List of radiuses, if list has just one value, all spheres will have the same radius", GH_ParamAccess.list, 1);
            pManager.AddBooleanParameter("Wrap", "W", "If true list of radiuses will be repeated", GH_ParamAccess.item,false);
            pManager.AddNumberParameter("Tolerance", "T", "tolerance", GH_ParamAccess.item, 0.01);
        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddPointParameter("Centers", "P", "Centers of the spheres", GH_ParamAccess.list);
            pManager.AddNumberParameter("Radiuses", "R", "Radiuses of the spheres", GH_ParamAccess.list);
            pManager.AddCircleParameter("Circles", "C", "Circles on XY plane", GH_ParamAccess.list);
        }

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        /// <param name="DA">The DA object can be used to retrieve data from input parameters and
        /// to store data in output parameters.</param>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            Curve curve = null;
            if (!DA.GetData(0, ref curve)) return;
            List<double> radiuses = new List<double>();
            if (!DA.GetDataList(1, radiuses)) return;

            bool wrap = false;
            DA.GetData(2, ref wrap);

            double tol = 0.01;
            DA.GetData(3, ref tol);
            // The iteration limit is fixed at 100 and is not an input.
            int maxIter = 100;

            // Centers and radii are read from these circles, so all three outputs stay in the same
            // order and have the same length. An empty result gives three empty lists.
            List<Circle> circles = SphereTools.StringOfPearlsOnCurve(curve, radiuses, tol,maxIter,wrap);

            List<Point3d> points = new List<Point3d>();
            List<double> rads = new List<double>();

            foreach (var c in circles)
            {
                points.Add(c.Center);
                rads.Add(c.Radius);
            }

            DA.SetDataList(0, points);
            DA.SetDataList(1, rads);
            DA.SetDataList(2, circles);
        }

        /// <summary>
        /// Provides an Icon for the component.
        /// </summary>
        protected override System.Drawing.Bitmap Icon => Properties.Resources.StringOfPearlsOnCurveComponent;

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid => new Guid("18C726D7-30D9-4012-B4B8-AC774CD03480");
    }
}
