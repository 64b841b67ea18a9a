using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using ELDEREX;
using Rhino.Geometry;
using System;
using System.Collections.Generic;

namespace Nautilus
{
    /// <summary>
    /// Splits the input curves into segments and assigns each segment to a reference closed planar
    /// curve. Segments that fit no reference curve are returned separately.
    /// </summary>
    public class GroupCurvesUsingClosedPlanarCurvesComponent : GH_Component
    {
        public GroupCurvesUsingClosedPlanarCurvesComponent()
          : base("Group Curves", "GroupCurvesClosedCurves", "This tool will segments curves and polylines and then group each segment to its corresponding planar closed curve", "Nautilus", "Curve")
        {
        }

        public override GH_Exposure Exposure => GH_Exposure.primary;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddCurveParameter("Reference Curves", "rC", "Reference Planar Closed Curves", GH_ParamAccess.list);
            pManager.AddCurveParameter(" Curves", "C", "Curves that will be segmented and sorted", GH_ParamAccess.list);
            pManager.AddNumberParameter("Tolerance", "T", "Position Tolerance", GH_ParamAccess.item, 0.05);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddCurveParameter("Curves", "C", "Curves grouped using the reference curves", GH_ParamAccess.tree);
            pManager.AddCurveParameter("Not Sorted", "nC", "Curves that are not sorted", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            List<Curve> refCurves = new List<Curve>();
            // Both curve inputs are required. If either is missing, the method returns and neither
            // output is set.
            if (!DA.GetDataList(0, refCurves)) return;
            List<Curve> curves = new List<Curve>();
            if (!DA.GetDataList(1, curves)) return;

            double tol = 0.05;
            DA.GetData(2, ref tol);
            (DataTree<Curve> sorted, List<Curve> notSorted) = CurveTools.GetSplittedCurvesInPlane(refCurves, curves,tol);

            DA.SetDataTree(0, sorted);
            DA.SetDataList(1, notSorted);
        }

        /// <summary>
        /// Provides an Icon for every component that will be visible in the User Interface.
        /// Icons need to be 24x24 pixels.
        /// You can add image files to your project resources and access them like this:
        /// return Resources.IconForThisComponent;
        /// </summary>
        protected override System.Drawing.Bitmap Icon => null;

        /// <summary>
        /// Each component must have a unique Guid to identify it. 
        /// It is vital this Guid doesn't change otherwise old ghx files 
        /// that use the old ID will partially fail during loading.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("7EB14AFA-FC5C-4E71-9AE5-299EE0A955CF"); }
        }
    }
}
