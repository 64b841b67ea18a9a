/*
 * Converts a tree of planar curves into roof Breps and medial-axis curves, choosing distance
 * tolerances from the size of each region. SolveInstance reads the inputs and adds a degree slider
 * and a roof-type selector to the canvas when those inputs are unconnected. It then splits every
 * branch into planar curve groups with PrintTools.SortCurves3D. Each group's curves are rebuilt as
 * lines and arcs, healed, and passed with the group's plane to ELDEREX.Roof.SandDuneCurves. The
 * sorted curves, the line-and-arc curves, the roofs and the medial axes are all written under the
 * branch path extended by the group index.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using Grasshopper.Kernel;
using Rhino.Geometry;

using Nautilus.Properties;
using Grasshopper.Kernel.Types;
using Grasshopper;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Parameters;
using ELDEREX;
using Rhino;
using Rhino.Collections;

namespace Nautilus
{
    /// <summary>
    /// Grasshopper component whose four outputs expose the intermediate sorted and line-and-arc
    /// curves as well as the final roofs and medial axes.
    /// </summary>
    public class RegionToRoofAutomaticComponent : GH_Component
    {
        /// <summary>
        /// Both references are refreshed at the start of each solve and passed by reference to the
        /// InputTools helpers that add controls to the canvas.
        /// </summary>
        GH_Document GrasshopperDocument;
        IGH_Component Component;

        /// <summary>
        /// Initializes a new instance of the RegionToRoofAutomaticComponent class.
        /// </summary>
        public RegionToRoofAutomaticComponent()
          : base("Curve Region To Roof | Automatic", "RegionToRoof",
              "Transform a planar curve region to roof, using lines and arcs, use automatic tolerancing. Also output Medial Axis. If you want to use a polyline provide a polyline as input",
              "Nautilus", "Surface")
        {
        }


        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddCurveParameter("Curves", "C", "Planar curves", GH_ParamAccess.tree);
            // The default is in radians: 0.7853975 is about 45 degrees.
            pManager.AddAngleParameter("Angle of Roof", "A", "Angle [-85°, 85°]", GH_ParamAccess.item, 0.7853975);
            // The integer is read unchanged and handed to SandDuneCurves as its roof type.
            pManager.AddIntegerParameter("Roof type", "R", "Type = 0 => Round : Constant slope (sand) " +
                " Type = 1 => Butt  : Angular (roof)" +
                " Type = 2 => Square : Simple",
                GH_ParamAccess.item, 0);
            // Used only as the first tolerance given to SortCurves3D when grouping the curves of a
            // branch.
            pManager.AddNumberParameter("Tolerance", "T", "Tolerance used for sorting curves", GH_ParamAccess.item, 0.01);
            // SolveInstance clamps this value to the range 0.05 to 2 before it scales the
            // per-group distance.
            pManager.AddNumberParameter("Precision factor", "F", "This is used to multiply the automatic distance tolerances [0.1 to 1]", GH_ParamAccess.item, 1);
        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            // All four outputs share one branch layout: the input branch path plus one element for
            // the group index.
            pManager.AddCurveParameter("Sorted Curves", "Curves", "Sorted curves by region", GH_ParamAccess.tree);
            pManager.AddCurveParameter("Lines and Arcs Curves", "LinesArcs", "Sorted curves as lines and Arcs by region", GH_ParamAccess.tree);
            pManager.AddBrepParameter("Roof", "R", "Roof as Brep", GH_ParamAccess.tree);
            pManager.AddCurveParameter("MedialAxis", "M", "Medial axis as group of curves", GH_ParamAccess.tree);
        }   

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // Variables
            GH_Structure<GH_Curve> Curves = new GH_Structure<GH_Curve>();
            // Without curves the solve ends here and every output stays empty.
            if (!DA.GetDataTree(0, out Curves)) return;

            DataTree<Curve> tree_Curves = Curves.GH_Structure_Curve_to_DataTree();

            // Get Input
            Component = this;
            GrasshopperDocument = OnPingDocument();

            int index_input = 1;
            if (Component.Params.Input[index_input].SourceCount == 0)// We create a slider if nothing is connected
            {
                // The slider is added only when nothing feeds the angle input, and the parameter
                // is switched to degrees so that the slider value is read as degrees.
                InputTools.Slider(ref Component, ref GrasshopperDocument, index_input, 11, -180, 180, 0, 45);
                Param_Number angle_param = Params.Input[index_input] as Param_Number;
                if (angle_param != null) angle_param.UseDegrees = true;
            }
            double angle_tangent_roof = 45;
            DA.GetData(index_input, ref angle_tangent_roof);
            // When the parameter works in degrees the value is converted to radians, for example
            // 45 becomes about 0.785, because SandDuneCurves receives this angle directly.
            if ((Params.Input[index_input] as Param_Number).UseDegrees) angle_tangent_roof = RhinoMath.ToRadians(angle_tangent_roof);

            index_input = 2;
            if (Component.Params.Input[index_input].SourceCount == 0)// We create a roof type selector if nothing is connected
                InputTools.SelectRoofType(ref Component, ref GrasshopperDocument, index_input, 11);
            int type_of_roof = 0; DA.GetData(2, ref type_of_roof);

            double tolerance_initial = 0.01;
            DA.GetData(3, ref tolerance_initial);
            double factor_precision = 1;
            DA.GetData(4, ref factor_precision);
            // Example: an input of 3 becomes 2, and 0.01 becomes 0.05.
            factor_precision = Math.Max(0.05, Math.Min(2, factor_precision));

            // This value is set back to 0.1 for each group, so SortCurves3D always receives 0.1
            // here.
            double tolerance = 0.1;

            bool offset_defect = false;
            bool corner_collide = true;
            bool curve_pass_through = false;


            GH_Structure<GH_Curve> allCurves = new GH_Structure<GH_Curve>();
            GH_Structure<GH_Curve> allCurvesLA = new GH_Structure<GH_Curve>();
            GH_Structure<GH_Brep> allRoofs = new GH_Structure<GH_Brep>();
            GH_Structure<GH_Curve> allMedialAxis = new GH_Structure<GH_Curve>();

            for (int b = 0; b < tree_Curves.BranchCount; b++)
            {
                // Item1 holds the curve groups and Item2 their planes, and group k is read from
                // both lists at the same index.
                var Groups = PrintTools.SortCurves3D(tree_Curves.Branch(b), tolerance_initial, tolerance);
                for (int k = 0; k < Groups.Item1.Count; k++)
                {
                    var Curvesfiltered = Groups.Item1[k];
                    var Plane_Region = Groups.Item2[k][0];
                    var CurvesLA = new List<Curve>();

                    // Create equivalent of LAs
                    var bbox = (Curvesfiltered[0]).GetBoundingBox(Plane_Region);
                    // Tolerances scale with the first curve's bounding box measured in the region
                    // plane. A 50-unit diagonal with factor 1 gives 0.5, so the conversion and the
                    // roof receive 5 (ten times that value), and the angle tolerance is 0.5 / 400
                    // = 0.00125.
                    double distance_approximation = bbox.Diagonal.Length / 100 * factor_precision;
                    tolerance = 0.1;
                    double tolerance_angle = distance_approximation / 400;

                    foreach (Curve c in Curvesfiltered)
                    {
                        // Only the first converted curve is kept. A curve whose conversion yields
                        // nothing is dropped, so CurvesLA can hold fewer curves than the group.
                        var curves_output = c.CurveToLinesAndArcs(distance_approximation, tolerance, distance_approximation * 10, c.GetLength() * 2);
                        if (curves_output.Count > 0)
                        {
                            var curve_output = curves_output[0];
                            // Healing receives 0.001 and 0.1, because tolerance is fixed at 0.1 at
                            // this point.
                            var curve_output_fixed = CurveTools.HealTangencyArcAndLinesCurve(curve_output, tolerance / 100, tolerance); // Sometimes necessary, depending of the convertion
                            CurvesLA.Add(curve_output_fixed);
                        }
                    }

                    // Append to tree path
                    GH_Path path = tree_Curves.Path(b);
                    // Example: group 2 of branch {0} lands at {0;2}, which keeps the groups from
                    // one branch apart.
                    path = path.AppendElement(k);

                    // Render sorted curves
                    foreach (Curve c in Groups.Item1[k])
                        allCurves.Append(new GH_Curve(c), path);

                    // Render sorted las
                    foreach (Curve c in CurvesLA)
                        allCurvesLA.Append(new GH_Curve(c), path);

                    // Start actual stuff
                    var Roof = ELDEREX.Roof.SandDuneCurves(CurvesLA, Plane_Region, type_of_roof, tolerance_angle, angle_tangent_roof, offset_defect, corner_collide, distance_approximation * 10, curve_pass_through,  true);

                    // SandDuneCurves returns roof Breps in Item1 and medial-axis curves in Item2.
                    // Its last argument is true here, while the hidden automatic component passes
                    // false.
                    foreach (Brep B in Roof.Item1)
                    {
                        allRoofs.Append(new GH_Brep(B), path);
                    }

                    foreach (PolyCurve C in Roof.Item2)
                    {
                        allMedialAxis.Append(new GH_Curve(C), path);
                    }
                }
            }

            // Set output
            DA.SetDataTree(0, allCurves);
            // Output indices follow the order of registration in RegisterOutputParams.
            DA.SetDataTree(1, allCurvesLA);
            DA.SetDataTree(2, allRoofs);
            DA.SetDataTree(3, allMedialAxis);



        }

        protected override Bitmap Icon
        {
            get
            {
                return Resources.CurveRegionToRoofComponent;
            }
        }


        /// <summary>
        /// Grasshopper matches saved component instances by this GUID, so changing it stops
        /// existing definitions from finding this component.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("70A1A4C3-6009-4F8F-937C-6005A5062480"); }
        }
    }
}
