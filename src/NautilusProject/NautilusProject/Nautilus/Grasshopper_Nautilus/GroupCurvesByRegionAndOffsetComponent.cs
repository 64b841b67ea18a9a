/*
 * Reads planar closed curves and passes them to PrintTools.SortCurvesToPolyline3D, which returns
 * lists of polylines along with a list of planes. Every polyline is then offset by one distance
 * with Polyline3D.Offset, which gives results on two sides. Inside each branch, the first polyline
 * sends its out and in results to the out and in trees, while every later polyline has them
 * swapped. The distance is made non-negative and the angle tolerance is converted to radians
 * before any of this runs.
 */
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using ELDEREX;
using Rhino;
using Rhino.Geometry;
using System;
using System.Collections.Generic;

namespace Nautilus
{
    public class GroupCurvesByRegionAndOffsetComponent : GH_Component
    {
        public GroupCurvesByRegionAndOffsetComponent()
          : base("Curves Region Offset", "PolyOffset", "Group curves by plane, then by region (contour and holes) then offset in 2 directions. Curves are transformed to polylines", "Nautilus", "Curve")
        {
        }

        public override GH_Exposure Exposure => GH_Exposure.primary;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddCurveParameter("Curves", "C", "Planar closed curves", GH_ParamAccess.list);
            pManager.AddNumberParameter("Offset", "O", "Offset distance", GH_ParamAccess.item, 1);
            pManager.AddNumberParameter("Tolerance", "T", "Position Tolerance for finding the planes and converting curves to polylines", GH_ParamAccess.item, 0.01);
            pManager.AddAngleParameter("AngleTolerance", "A", "Angle Tolerance for plane", GH_ParamAccess.item, 0.01);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddCurveParameter("Curves", "C", "Curves as polylines grouped by region", GH_ParamAccess.tree);
            pManager.AddCurveParameter("Curves Out", "Co", "Curves offseted OUT grouped by region, contour are offseted positively and holes negatively", GH_ParamAccess.tree);
            pManager.AddCurveParameter("Curves In", "Ci", "Curves offseted IN grouped by region, contour are offseted negatively and holes positively", GH_ParamAccess.tree);
            pManager.AddPlaneParameter("Planes", "P", "Planes for each region", GH_ParamAccess.tree);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            List<Curve> curves = new List<Curve>();
            if (!DA.GetDataList(0, curves)) return;
            double offset = 1.0;
            DA.GetData(1, ref offset);
            // A negative distance becomes positive, so -2 becomes 2. The side a result ends up on
            // is then decided only by the swap in the loop below, not by the sign of the input.
            offset = Math.Abs(offset);
            double tol = 0.01;
            DA.GetData(2, ref tol);
            double angleTol = 0.01;
            DA.GetData(3, ref angleTol);
            var AngleTol = this.Params.Input[3] as Grasshopper.Kernel.Parameters.Param_Number;
            // When the angle input is set to degrees, the value is converted to radians before
            // grouping, so 1 becomes about 0.01745.
            if (AngleTol.UseDegrees) angleTol = RhinoMath.ToRadians(angleTol);
            // The same position tolerance is used for the grouping, for the polyline conversion
            // and again for each offset below.
            Tuple<List<List<Polyline>>, List<Plane>> result = PrintTools.SortCurvesToPolyline3D(curves, tol, angleTol);
            DataTree<Polyline> crvTree = Tools.ListOfListsToDataTree(result.Item1);
            DataTree<Polyline> outTree = new DataTree<Polyline>();
            DataTree<Polyline> inTree = new DataTree<Polyline>();
            for (int i = 0; i < crvTree.BranchCount; i++)
            {
                for (int j = 0; j < crvTree.Branch(i).Count; j++)
                {
                    // Whole result lists are appended, so a branch can end up with more or fewer
                    // offset polylines than the source polylines it came from.
                    Polyline3D.Offset(crvTree.Branch(i)[j], offset, tol, out List<Polyline> outCurves, out List<Polyline> inCurves);
                    // Index 0 of a branch keeps its out and in lists, and every later index has
                    // them swapped. This matches the output descriptions, which treat the first
                    // curve as the contour and the others as holes.
                    if (j == 0)
                    {
                        // Paths are built from the branch position i, so both offset trees follow
                        // the branch order of crvTree.
                        outTree.AddRange(outCurves, new GH_Path(i));
                        inTree.AddRange(inCurves, new GH_Path(i));
                    }
                    else
                    {
                        outTree.AddRange(inCurves, new GH_Path(i));
                        inTree.AddRange(outCurves, new GH_Path(i));
                    }
                }
            }
            DA.SetDataTree(0, crvTree);
            DA.SetDataTree(1, outTree);
            DA.SetDataTree(2, inTree);
            DA.SetDataTree(3, Tools.ListToDataTree(result.Item2));
        }

        /// <summary>
        /// Provides an Icon for every component that will be visible in the User Interface.
        /// Icons need to be 24x24 pixels.
        /// You can add image files to your project resources and access them like this:
        /// return Resources.IconForThisComponent;
        /// </summary>
        protected override System.Drawing.Bitmap Icon => Properties.Resources.GroupCurvesByRegionAndOffsetComponent;

        /// <summary>
        /// Each component must have a unique Guid to identify it. 
        /// It is vital this Guid doesn't change otherwise old ghx files 
        /// that use the old ID will partially fail during loading.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("01DA282A-FEE0-45F1-B2B2-BD141E26BAEC"); }
        }
    }
}
