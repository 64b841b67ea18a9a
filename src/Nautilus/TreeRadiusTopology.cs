/*
 * Computes radii over a network of curves from a root point and outputs the network's topology.
 * SolveInstance keeps only non-null, valid curves and calls TreeRadius.CalculateRadiusOfBranch
 * with a fixed tolerance of 0.01. It reads the per-point radii (Item5) through the curve-to-point
 * tree (Item2) to give each curve a start and end radius. The remaining tuple items go straight to
 * the topology outputs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Rhino.Geometry;
using ELDEREX;

namespace Nautilus
{
    public class TreeRadiusTopology : GH_Component
    {
        public TreeRadiusTopology()
            : base("Tree From Network Of Curves", "TreeRadiusTop",
                  "Calculate the radiuses from a network of curves, output the topology",
                  "Nautilus", "Tree")
        {
        }

        public override GH_Exposure Exposure => GH_Exposure.primary;

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddCurveParameter("Curves", "C", "Curves making a single network with or without loop", GH_ParamAccess.list);
            pManager.AddPointParameter("Point", "P", "Position of root, where the radius will be ONE", GH_ParamAccess.item, Point3d.Origin);
            pManager.AddNumberParameter("Power", "N", "Power for the branch calculation r(i)^N = Sum r(i+1)^N", GH_ParamAccess.item, 2.35);
            pManager.AddBooleanParameter("Up", "Up", "If true, radius calculation begin at the root", GH_ParamAccess.item, true);
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddCurveParameter("Curves", "C", "Curves", GH_ParamAccess.list);
            pManager.AddNumberParameter("RadiusStart", "Rs", "Radius at start of curve", GH_ParamAccess.list);
            pManager.AddNumberParameter("RadiusEnd", "Re", "Radius at end of curve", GH_ParamAccess.list);
            pManager.AddPointParameter("Points", "P", "Points that are the extremities of curves", GH_ParamAccess.list);
            pManager.AddIntegerParameter("curvePoints", "CPs", "Curve Points Topology", GH_ParamAccess.tree);
            pManager.AddIntegerParameter("pointPoints", "PPs", "Point Points Topology", GH_ParamAccess.tree);
            pManager.AddIntegerParameter("pointCurves", "PCs", "Point Curves Topology", GH_ParamAccess.tree);
            pManager.AddNumberParameter("Radius", "R", "Radius at point", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // The licence check only raises an error message; the solve still continues and sets
            // all outputs.
            if (ELDEREX.SingletonLicence.Instance.GetLicenceLevel() < 1)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Licence < 1 => Component will output partial results");
            }
            //Inputs
            List<Curve> inputCurves = new List<Curve>();
            if (!DA.GetDataList(0, inputCurves)) { return; }
            // An empty list that was read successfully also stops the solve.
            if (inputCurves.Count == 0) {return; }

            // After filtering, the Curves output and the per-curve radius lists follow the
            // filtered order, which can be shorter than the input list.
            List<Curve> curves = new List<Curve>();
            foreach (Curve c in inputCurves)
            {
                if (c != null && c.IsValid)
                {
                    curves.Add(c);
                }
            }
            if(curves.Count == 0) { return; }

            Point3d rootPt = Point3d.Origin;
            DA.GetData(1, ref rootPt);

            // The local fallback of 1.0 differs from the registered default of 2.35, which is what
            // arrives when the input is left unset.
            double power = 1.0;
            DA.GetData(2, ref power);

            bool up = true;
            DA.GetData(3, ref up);

            //Calcul
            var results = TreeRadius.CalculateRadiusOfBranch(curves, rootPt, power, 0.01, up);
            List<double> radiusOfCurvesStart = new List<double>();
            List<double> radiusOfCurvesEnd = new List<double>();
            // The 0.01 tolerance in the call above is fixed in code and is not exposed as an
            // input.
            DataTree<int> branches = results.Item2;
            // Branch i of Item2 is read as curve i, and its first and second entries are used as
            // start and end point indices into the per-point radii. For example, if branch 2 holds
            // {5, 7}, curve 2 gets Item5[5] as its start radius and Item5[7] as its end radius.
            for (int i = 0; i < curves.Count; i++)
            {
                radiusOfCurvesStart.Add(results.Item5[branches.Branch(i)[0]]);
                radiusOfCurvesEnd.Add(results.Item5[branches.Branch(i)[1]]);
            }

            //Outputs
            DA.SetDataList(0, curves);
            DA.SetDataList(1, radiusOfCurvesStart);
            DA.SetDataList(2, radiusOfCurvesEnd);
            DA.SetDataList(3, results.Item1);
            DA.SetDataTree(4, results.Item2);
            DA.SetDataTree(5, results.Item3);
            DA.SetDataTree(6, results.Item4);
            DA.SetDataList(7, results.Item5);
        }

        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Properties.Resources.TreeRadiusTopologyComponent;
            }
        }

        public override Guid ComponentGuid => new Guid("F0EF3389-CC47-42FD-98EF-4560FA8A98D4");
    }
}
