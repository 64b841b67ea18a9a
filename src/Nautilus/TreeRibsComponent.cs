/*
 * Builds rib curves between the branches of a curve network from its topology and per-point radii.
 * The inputs match the Curves, Points, curvePoints, pointCurves and Radius outputs of the Tree
 * From Network Of Curves component. SolveInstance stops on any missing or empty required list,
 * then clamps power, position factor, bulge and rib count. It calls TreeRadius.RibsBetweenBranches
 * with a fixed departure distance of 0.01. The four tuple items become the rib curves, their start
 * and end radii and alpha coefficients, the same layout Radius Interpolate takes as input.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;
using ELDEREX;

namespace Nautilus
{
    public class TreeRibsComponent : GH_Component
    {
        public TreeRibsComponent()
            : base("Tree Ribs", "TreeRibs",
                  "Make ribs betweens the branches",
                  "Nautilus", "Tree")
        {
        }

        public override GH_Exposure Exposure => GH_Exposure.secondary;

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddCurveParameter("Curves", "C", "Curves", GH_ParamAccess.list);
            pManager.AddPointParameter("Points", "P", "Points that are the extremities of curves", GH_ParamAccess.list);
            pManager.AddIntegerParameter("curvePoints", "CPs", "Curve Points Topology", GH_ParamAccess.tree);
            pManager.AddIntegerParameter("pointCuvres", "PCs", "Point Curves Topology", GH_ParamAccess.tree);
            pManager.AddNumberParameter("Radius", "R", "Radius at point", GH_ParamAccess.list);
            pManager.AddNumberParameter("Power", "N", "Power of the S function for the evolution of radius", GH_ParamAccess.item, 1.0);
            pManager.AddBooleanParameter("Sfunction", "Sf", "If true, radius transition is a S function, if false it is a power function", GH_ParamAccess.item, true);
            pManager.AddNumberParameter("PostionFactor", "Pf", "Relative position of the ribs on the branch, if 1 the departure is on the middle of the branch [0 1]", GH_ParamAccess.item, 1.0);
            pManager.AddNumberParameter("RadiusFactor", "Rf", "The positions is less or equal to Rf*Radius of the branch", GH_ParamAccess.item, 100.0);
            pManager.AddNumberParameter("Bulge", "B", "Bulge of the ribs [0, 1]", GH_ParamAccess.item, 0.5);
            pManager.AddIntegerParameter("NumberOfRibs", "Nr", "Number of ribs [1, inf]", GH_ParamAccess.item, 10);
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddCurveParameter("Curves", "C", "Curves making the ribs", GH_ParamAccess.list);
            pManager.AddNumberParameter("RadiusStart", "Rs", "Radius at start of the curve", GH_ParamAccess.list);
            pManager.AddNumberParameter("RadiusEnd", "Re", "Radius at end of the curve", GH_ParamAccess.list);
            pManager.AddNumberParameter("Alpha", "A", "A coefficient[0, 1]", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            //Inputs
            List<Curve> curves = new List<Curve>();
            // Each required list must be present and non-empty; otherwise the solve stops with no
            // output.
            if (!DA.GetDataList(0, curves)) { return; }
            if (curves.Count == 0) { return; }

            List<Point3d> points = new List<Point3d>();
            if (!DA.GetDataList(1, points)) { return; }
            if (points.Count == 0) { return; }

            GH_Structure<GH_Integer> curvePointsGH;
            if (!DA.GetDataTree(2, out curvePointsGH)) { return; }
            // Both integer trees are converted from wrapped GH_Integer structures to plain
            // DataTree<int> before use.
            DataTree<int> curvePoints = ELDEREX.GrasshopperTools.GH_Structure_Int_to_DataTree(curvePointsGH, false);

            GH_Structure<GH_Integer> pointCurvesGH;
            if (!DA.GetDataTree(3, out pointCurvesGH)) { return; }
            DataTree<int> pointCurves = ELDEREX.GrasshopperTools.GH_Structure_Int_to_DataTree(pointCurvesGH, false);

            List<double> radii = new List<double>();
            if (!DA.GetDataList(4, radii)) { return; }
            if (radii.Count == 0) { return; }
            
            double power = 1.0;
            DA.GetData(5, ref power);
            // Power is clamped to [0.01, 100]; for example, 0 becomes 0.01 and 250 becomes 100.
            power = Math.Min(100, Math.Max(0.01, power));

            bool sfunction = true;
            DA.GetData(6, ref sfunction);
            
            double positionFactor = 1.0;
            DA.GetData(7, ref positionFactor);
            // The position factor is clamped to [0, 1]; for example, 1.5 becomes 1.
            positionFactor = Math.Min(1.0, Math.Max(0.0, positionFactor));

            double radiusFactor = 100.0;
            // The radius factor is the only numeric input not clamped here.
            DA.GetData(8, ref radiusFactor);

            double bulge = 0.5;
            DA.GetData(9, ref bulge);
            // Bulge is clamped to [0, 1], matching the range in its description.
            bulge = Math.Min(1.0, Math.Max(0.0, bulge));

            int numberOfRibs = 10;
            DA.GetData(10, ref numberOfRibs);
            // The rib count is clamped to [1, 100]; for example, 0 becomes 1 and 500 becomes 100.
            numberOfRibs = Math.Min(100, Math.Max(1, numberOfRibs));
            //Calcul
            double distanceFromDepart = 0.01;
            // The 0.01 departure distance is set in code and is not exposed as an input.
            var output = TreeRadius.RibsBetweenBranches(curves, points, curvePoints, pointCurves, radii, positionFactor, radiusFactor, power, sfunction, bulge, numberOfRibs, distanceFromDepart);

            //Output
            DA.SetDataList(0, output.Item1);
            DA.SetDataList(1, output.Item2);
            DA.SetDataList(2, output.Item3);
            DA.SetDataList(3, output.Item4);
        }

        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Properties.Resources.TreeRibsComponent;
            }
        }

        public override Guid ComponentGuid => new Guid("7C23071D-4492-491D-A2DA-D8CD7826BFAD");
    }
}
