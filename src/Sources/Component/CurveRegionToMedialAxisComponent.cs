/*
 * Turns trees of planar curves into roof breps and medial-axis geometry. PrintTools.SortCurves3D
 * splits each input branch into groups, each with its own plane. Every group's curves are rebuilt
 * from lines and arcs, using tolerances scaled to the group's size, and then passed with the plane
 * to ELDEREX.Roof.SandDuneCurves. Its three results, plus the rebuilt curves and the plane, go to
 * five output trees keyed by the input branch path followed by the group index.
 */
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using ELDEREX;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace Nautilus
{
    public class RegionToMedialAxisComponent : GH_Component
    {
        /// <summary>
        /// Kept as fields because the InputTools helpers take the document and the component by
        /// ref; both are reassigned at the start of every solve.
        /// </summary>
        Grasshopper.Kernel.GH_Document GrasshopperDocument;
        IGH_Component Component;
        public RegionToMedialAxisComponent()
          : base("Curve Region To Medial Axis | Automatic", "RegionToMAT",
              "Transform a planar curve region to roof, using lines and arcs, use automatic tolerancing. Also output Medial Axis. If you want to use a polyline provide a polyline as input",
              "Nautilus", "Surface")
        {
        }
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddCurveParameter("Curves", "C", "Planar curves", GH_ParamAccess.tree);
            pManager.AddNumberParameter("Distance", "D", "Distance between Lines",GH_ParamAccess.item, 1);
            pManager.AddIntegerParameter("Roof type", "R", "Type = 0 => Round : Constant slope (sand)  Type = 1 => Butt  : Angular (roof) Type = 2 => Square : Simple", GH_ParamAccess.item, 0);
            pManager.AddNumberParameter("Precision factor", "F", "This is used to multiply the automatic distance tolerances [0.1 to 1]", GH_ParamAccess.item, 1);
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddCurveParameter("Curves", "C", "Curves as PolyCurve with Lines and Arcs  (hidden)", GH_ParamAccess.tree);
            pManager.HideParameter(0);
            pManager.AddPlaneParameter("Plane", "P", "Plane(hidden)", GH_ParamAccess.tree);
            pManager.HideParameter(1);
            pManager.AddBrepParameter("Roof", "R", "Roof as Brep", GH_ParamAccess.tree);
            pManager.AddCurveParameter("MedialAxis", "M", "Medial axis as group of curves", GH_ParamAccess.tree);
            pManager.AddLineParameter("Lines", "L", "Lines that could be used for the Medial Axis Transform", GH_ParamAccess.tree);
        }

        /// <summary>
        /// Reads inputs, then runs two nested loops (branches, then groups within a branch) and
        /// writes all five trees once at the end.
        /// </summary>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            Component = this;
            GrasshopperDocument = OnPingDocument();

            int index = 1;
            GH_Structure<GH_Curve> curves;
            if (!DA.GetDataTree(0, out curves))
                return;
            DataTree<Rhino.Geometry.Curve> dt_curves = GrasshopperTools.GH_Structure_Curve_to_DataTree(curves);

            double distanceBetweenLines = 1;
            DA.GetData(1, ref distanceBetweenLines);

            index = 2;
            // InputTools.SelectRoofType is called only when nothing is wired into the roof-type
            // input.
            if (Component.Params.Input[index].SourceCount == 0)
            {
                InputTools.SelectRoofType(ref Component, ref GrasshopperDocument, index, 11);
            }
            int roofType = 0;
            DA.GetData(2, ref roofType);

            
            double lineTolerance = 1;
            DA.GetData(3, ref lineTolerance);
            // Clamps the precision factor into [0.05, 2]; for example 5 becomes 2 and 0.01 becomes
            // 0.05.
            lineTolerance =  Math.Max(0.05, Math.Min(2.0, lineTolerance));

            
            // Fixed settings for the sorting and roof calls; angleTolerance, Distance and
            // nodeGroup are reassigned per group further down.
            double angleTolerance = 0.1;
            double Distance = 0.1;
            double nodeGroup = 0.001;
            Boolean useCurveControlPoints = false;
            Boolean useLeastAbsoluteValues = true;
            double angleOfRoofO = Math.PI / 4;

            Boolean useSaferVersion = false;

            GH_Structure<GH_Curve> gh_curves = new GH_Structure<GH_Curve>();
            GH_Structure<GH_Plane> gh_planes = new GH_Structure<GH_Plane>();
            GH_Structure<GH_Brep> gh_breps = new GH_Structure<GH_Brep>();
            GH_Structure<GH_Curve> gh_curvesMAT = new GH_Structure<GH_Curve>();
            GH_Structure<GH_Line> gh_linesMAT = new GH_Structure<GH_Line>();
            for (int i = 0; i < dt_curves.BranchCount; i++)
            {
                // Item1 holds the curve groups and Item2 the matching planes; only the first plane
                // of each group is read.
                var LinesCrv = PrintTools.SortCurves3D(dt_curves.Branch(i), angleTolerance, Distance);

                for (int j = 0; j < LinesCrv.Item1.Count; j++)
                {
                    var curves1 = LinesCrv.Item1[j];
                    var plane1 = LinesCrv.Item2[j][0];


                    List<Rhino.Geometry.Curve> arcs = new List<Rhino.Geometry.Curve>();
                    // Only the first curve of the group, measured in the group's plane, sets the
                    // scale of the tolerances.
                    Rhino.Geometry.BoundingBox bbox = curves1[0].GetBoundingBox(plane1);
                    var curveDiagonal = bbox.Diagonal;

                    // Tolerance grows with the group's size: a diagonal of 50 with factor 1 gives
                    // 0.5, and nodeGroup becomes 0.5 / 400 = 0.00125.
                    angleTolerance = (curveDiagonal.Length / 100) * lineTolerance;
                    Distance = 0.1;
                    nodeGroup = angleTolerance / 400;
                    foreach (Rhino.Geometry.Curve curve in curves1)
                    {
                        // Each curve is rebuilt with the scaled tolerance, a fixed 0.1 distance,
                        // ten times the tolerance and twice the curve length. Only the first
                        // returned curve is kept, after healing with 0.001 and 0.1, and curves
                        // that yield nothing are dropped from the group.
                        var arcs1 = CurveTools.CurveToLinesAndArcs(curve, angleTolerance, Distance, angleTolerance * 10, curve.GetLength() * 2);
                        if (arcs1.Count > 0)
                        {
                            var crvFinal = arcs1[0];
                            arcs.Add(CurveTools.HealTangencyArcAndLinesCurve(crvFinal, Distance / 100, Distance));
                        }
                    }

                    // Each group gets its own branch, {input path; j}, so several groups from one
                    // input branch stay apart.
                    GH_Path path = dt_curves.Path(i);
                    path = path.AppendElement(j);

                    // Item1 of the result is read as breps, Item2 as polycurves and Item3 as a
                    // list of line lists.
                    var rf = ELDEREX.Roof.SandDuneCurves(
                        arcs, plane1,
                        roofType,
                        nodeGroup,
                        angleOfRoofO,
                        useCurveControlPoints,
                        useLeastAbsoluteValues,
                        distanceBetweenLines,
                        useSaferVersion,
                        false);
                    foreach (Rhino.Geometry.Curve crvs in arcs)
                    {
                        gh_curves.Append(new GH_Curve(crvs), path);
                    }
                    gh_planes.Append(new GH_Plane(plane1), path);

                    foreach (Rhino.Geometry.Brep brep in rf.Item1)
                    {
                        gh_breps.Append(new GH_Brep(brep), path);
                    }

                    foreach (Rhino.Geometry.PolyCurve crv in rf.Item2)
                    {
                        gh_curvesMAT.Append(new GH_Curve(crv), path);
                    }

                    // Each list in Item3 gets its own sub-branch, so line paths are one level
                    // deeper than the other outputs: {input path; j; k}.
                    for (int k = 0; k < rf.Item3.Count; k++)
                    {
                        GH_Path path2 = new GH_Path(path);
                        path2 = path2.AppendElement(k);
                        foreach (Rhino.Geometry.Line line in rf.Item3[k])
                        {
                            gh_linesMAT.Append(new GH_Line(line), path2);
                        }
                    }
                }
            }

            // Tree order matches RegisterOutputParams: rebuilt curves and planes (both hidden),
            // roofs, medial axis, lines.
            DA.SetDataTree(0, gh_curves);
            DA.SetDataTree(1, gh_planes);
            DA.SetDataTree(2, gh_breps);
            DA.SetDataTree(3, gh_curvesMAT);
            DA.SetDataTree(4, gh_linesMAT);
        }

        protected override System.Drawing.Bitmap Icon => Properties.Resources.RegionToMedialAxisComponent;

        public override Guid ComponentGuid
        {
            get { return new Guid("2D5A73FE-B02A-42E9-84E3-52C22FEFD415"); }
        }
    }
}
