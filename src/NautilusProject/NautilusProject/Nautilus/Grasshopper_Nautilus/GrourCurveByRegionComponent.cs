using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using ELDEREX;
using Rhino;
using Rhino.Geometry;
using System;
using System.Collections.Generic;

namespace Nautilus
{
    /// <summary>
    /// Groups planar curves by plane and region, with the border first and holes after it. Curves
    /// and polylines come out grouped per region, with one plane per region.
    /// </summary>
    public class GrourCurveByRegionComponent : GH_Component
    {
        /// <summary>
        /// The name and nickname are the same as GroupCurvesByRegionComponentObsolete's, so only
        /// the Guid tells the two apart in a file.
        /// </summary>
        public GrourCurveByRegionComponent()
          : base("Group Curves by Region", "GroupRegion", "Group curves by border and holes, first curve in list will be the border and if others curves they will be holes", "Nautilus", "Curve")
        {
        }

        public override GH_Exposure Exposure => GH_Exposure.primary;


        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddCurveParameter("Curves", "C", "Planar curves", GH_ParamAccess.list);
            pManager.AddNumberParameter("Tolerance", "T", "Position Tolerance", GH_ParamAccess.item, 0.05);
            pManager.AddAngleParameter("AngleTolerance", "A", "Angle Tolerance", GH_ParamAccess.item, 0.01);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddCurveParameter("Curves", "C", "Curves grouped by plane and region, curve will be oriented like in Clipper1, Counter Clockwize for the border, Clockwize for holes ", GH_ParamAccess.tree);
            pManager.AddCurveParameter("Polylines", "P", "Polyline grouped by plane and region, curve will be oriented like in Clipper1, Counter Clockwize for the border, Clockwize for holes (hidden) ", GH_ParamAccess.tree);
            // Each HideParameter call comes after the AddParameter for that index. Moving a hide
            // call before its add would target a different output or an index that does not exist
            // yet.
            pManager.HideParameter(1);
            pManager.AddPlaneParameter("Planes", "Plane", "Planes for each region (hidden)", GH_ParamAccess.tree);
            pManager.HideParameter(2);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            List<Curve> curves = new List<Curve>();
            if (!DA.GetDataList(0, curves)) return;
            double tol = 0.05;
            DA.GetData(1, ref tol);
            double angleTol = 0.01;
            DA.GetData(2, ref angleTol);
            // Converts degrees to radians, so SortCurves3D_2 always receives radians.
            var AngleTol = this.Params.Input[2] as Grasshopper.Kernel.Parameters.Param_Number;
            if (AngleTol.UseDegrees) angleTol = RhinoMath.ToRadians(angleTol);
            // Item1 and Item2 are per-region lists in the same order. Item3 is a flat list holding
            // one plane per region, hence ListToDataTree for the third output.
            Tuple<List<List<Curve>>, List<List<Polyline>>, List<Plane>> result = PrintTools.SortCurves3D_2(curves, tol, angleTol);

            DA.SetDataTree(0, Tools.ListOfListsToDataTree(result.Item1));
            DA.SetDataTree(1, Tools.ListOfListsToDataTree(result.Item2));
            DA.SetDataTree(2, Tools.ListToDataTree(result.Item3));
        }

        /// <summary>
        /// Provides an Icon for every component that will be visible in the User Interface.
        /// Icons need to be 24x24 pixels.
        /// You can add image files to your project resources and access them like this:
        /// return Resources.IconForThisComponent;
        /// </summary>
        protected override System.Drawing.Bitmap Icon => Properties.Resources.GroupCurvesByRegionComponent;

        /// <summary>
        /// Each component must have a unique Guid to identify it. 
        /// It is vital this Guid doesn't change otherwise old ghx files 
        /// that use the old ID will partially fail during loading.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("F81F0585-2BDD-42DC-A17D-7C1039C8224C"); }
        }
    }
}
