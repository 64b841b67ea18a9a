using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using ELDEREX;
using Rhino;
using Rhino.Geometry;
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Documentation;
using Grasshopper.Kernel.Types;
using Grasshopper.GUI.Base;
using System.Drawing;
using System.Windows.Forms;
using GH_IO.Serialization;
using System.Runtime.InteropServices;

namespace Nautilus
{
    /// <summary>
    /// Component that places sphere centers along a curve at the given radiuses through
    /// SphereTools.CurveDivideDistances. It outputs the centers, the radiuses and the resulting
    /// circles.
    /// </summary>
    public class CurveDivideDistancesComponent : GH_Component
    {
        public CurveDivideDistancesComponent()
          : base("Curve Divide Distances", "CDD",
              "Divide Distance using multiple distances, it is a recursive calculation so the tolerance matters for the precision of result",
              "Nautilus", "Curve")
        {
        }

        /// <summary>
        /// Controls where in the panel the component icon appears.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.secondary;
        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddCurveParameter("Curve", "C", "3D curve", GH_ParamAccess.item);
            int pRadius = pManager.AddNumberParameter("Radiuses", "R", 
                "List of radiuses, if list has just one value, all spheres will have the same radius", 
                GH_ParamAccess.list, 1.0);
            // Optional, so the solve still runs when no radiuses arrive; the empty case is handled
            // below.
            pManager[pRadius].Optional = true;
            pManager.AddBooleanParameter("Wrap", "W", "If true repeat the list of radiuses", GH_ParamAccess.item, true);
            pManager.AddNumberParameter("Tolerance", "T", "Tolerance", GH_ParamAccess.item, 0.01);
        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddPointParameter("Centers", "P", "Centers of the spheres", GH_ParamAccess.list);
            pManager.AddNumberParameter("Radiuses", "R", "Radiuses of the spheres", GH_ParamAccess.list);
            pManager.AddCircleParameter("Circles", "C", "Circles on XY plane", GH_ParamAccess.list);
        }

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        /// <param name="DA">The DA object is used to retrieve from inputs and store in outputs.</param>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // First you need to retrieve all data from the input parameters.
            // This prevents you from getting no or wrong data and then continuing an unnecessary calculation.
            Curve crv = null;
            if (!DA.GetData(0, ref crv)) return;
            if (crv == null)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Null Curve.");
                return;
            }

            List<double> radiuses = new List<double>();
            DA.GetDataList(1, radiuses);
            // An empty list falls back to a single radius of curve length / 10, so a 50-unit curve
            // gets 5. An error message is raised, but the solve continues with that value.
            if (radiuses.Count == 0)
            {
                radiuses.Add(crv.GetLength() / 10);
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "At least one distance is required. This distance is choosen length curve / 10: " + radiuses[0]);
            }            

            bool wrap = true;
            DA.GetData(2, ref wrap);

            double tol = 0.01;
            DA.GetData(3, ref tol);
            // Tolerance floor: zero, negative or tiny values become 1e-6.
            tol = Math.Max(1e-6, tol);

            //check if curve is too small
            if (crv.GetLength() < radiuses[0])
                AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "Curve total length is smaller than the first distance.");

            // Still runs after the short-curve remark above; only a missing or null curve stops
            // the solve.
            var res = SphereTools.CurveDivideDistances(crv, radiuses, tol, wrap);
            List<Point3d> centers = new List<Point3d>();
            List<double> radius = new List<double>();
            // Splits each result into two parallel lists that keep the order and count of res. res
            // itself is output unchanged as the circles.
            foreach (var result in res)
            {
                centers.Add(result.Center); 
                radius.Add (result.Radius);
            }
            DA.SetDataList(0, centers);
            DA.SetDataList(1, radius);
            DA.SetDataList(2, res);
        }


        /// <summary>
        /// Provides an Icon for every component that will be visible in the User Interface.
        /// Icons need to be 24x24 pixels.
        /// You can add image files to your project resources and access them like this:
        /// return Resources.IconForThisComponent;
        /// </summary>
        protected override System.Drawing.Bitmap Icon => Properties.Resources.CurveDivideDistancesComponent;

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("EF932017-FC91-4338-8038-9989905343AA"); }
        }
    }
}
