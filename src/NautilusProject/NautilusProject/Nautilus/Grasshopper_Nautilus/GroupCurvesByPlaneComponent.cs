using Grasshopper.Kernel;
using ELDEREX;
using Rhino;
using Rhino.Geometry;
using System;
using System.Collections.Generic;

namespace Nautilus
{
    /// <summary>
    /// Groups curves whose planes match within a position tolerance and an angle tolerance,
    /// returning one branch of curves and one branch of planes per group.
    /// </summary>
    public class GroupCurvesByPlaneComponent : GH_Component
    {
        public GroupCurvesByPlaneComponent()
          : base("Group Curves By Plane", "GroupByPlane", "Group curves that are on similar plane, if center of plane projection of this center on another plane is less than distance tolerance and angles between Z vector is less than Angle Tolerance, plane are similar", "Nautilus", "Curve")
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
            pManager.AddCurveParameter("Curves", "C", "Curves by plane", GH_ParamAccess.tree);
            pManager.AddPlaneParameter("Planes", "P", "Planes for each curve", GH_ParamAccess.tree);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            List<Curve> curves = new List<Curve>();
            if (!DA.GetDataList(0, curves)) return;
            double tol = 0.05;
            DA.GetData(1, ref tol);
            double angleTol = 0.01;
            DA.GetData(2, ref angleTol);
            // AddAngleParameter registers a Param_Number. When the user switches that input to
            // degrees, the value is converted here, so CurveTools always receives radians. The
            // 0.01 default is therefore in radians.
            var AngleTol = this.Params.Input[2] as Grasshopper.Kernel.Parameters.Param_Number;
            if (AngleTol.UseDegrees) angleTol = RhinoMath.ToRadians(angleTol);
            Tuple<List<List<Curve>>, List<List<Plane>>> result = CurveTools.GroupCurvesByPlane(curves, tol, angleTol);

            // Both results go through the same conversion, so branch i of Curves pairs with branch
            // i of Planes.
            DA.SetDataTree(0, Tools.ListOfListsToDataTree(result.Item1));
            DA.SetDataTree(1, Tools.ListOfListsToDataTree(result.Item2));

        }

        /// <summary>
        /// Provides an Icon for every component that will be visible in the User Interface.
        /// Icons need to be 24x24 pixels.
        /// You can add image files to your project resources and access them like this:
        /// return Resources.IconForThisComponent;
        /// </summary>
        protected override System.Drawing.Bitmap Icon => Properties.Resources.GroupCurvesByPlaneComponent;

        /// <summary>
        /// Each component must have a unique Guid to identify it. 
        /// It is vital this Guid doesn't change otherwise old ghx files 
        /// that use the old ID will partially fail during loading.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new System.Guid("E15A835D-1C65-48E9-A4AF-7151731EFDEE"); }
        }
    }
}
