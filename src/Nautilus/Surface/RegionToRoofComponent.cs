/*
 * Converts a tree of planar curves into roof Breps and medial-axis curves, using tolerances the
 * user enters directly instead of ones derived from region size. SolveInstance reads the angle and
 * the roof type, adding a degree slider or a roof-type selector when either input is unconnected.
 * It then groups each branch with PrintTools.SortCurves3D_2, using the line-and-arc tolerance and
 * the angle tolerance. Each group's curves are rebuilt as healed lines and arcs and passed, with
 * the group's plane and the Brep tolerance, to ELDEREX.Roof.SandDuneCurves. Roofs and medial axes
 * are output under the branch path extended by the group index.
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
using System.Linq;

namespace Nautilus
{
    public class RegionToRoofComponent : GH_Component
    {
        /// <summary>
        /// Both references are refreshed in each solve so that they can be passed by reference to
        /// the InputTools helpers.
        /// </summary>
        GH_Document GrasshopperDocument;
        IGH_Component Component;

        /// <summary>
        /// Initializes a new instance of the RegionToRoofComponent class.
        /// </summary>
        public RegionToRoofComponent()
          : base("Curve Region To Roof", "RegionToRoof",
              "Transform a planar curve region to roof, using lines and arcs. Also output Medial Axis. If you want to use a polyline provide a polyline as input",
              "Nautilus", "Surface")
        {
        }

        /// <summary>
        /// Secondary exposure places the component in the lower section of its toolbar panel.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.secondary;

        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddCurveParameter("Curves", "C", "Planar curves", GH_ParamAccess.tree);
            // The default is in radians: 0.7853975 is about 45 degrees.
            pManager.AddAngleParameter("Angle of Roof", "A", "Angle [-85°, 85°]", GH_ParamAccess.item, 0.7853975);
            pManager.AddIntegerParameter("Roof type", "R", "Type = 0 => Round : Constant slope (sand) " +
                " Type = 1 => Butt  : Angular (roof)" +
                " Type = 2 => Square : Simple",
                GH_ParamAccess.item, 0);
            // Input 3 is used for grouping and for the line-and-arc conversion. Multiplied by ten,
            // it is also passed as a distance to SandDuneCurves, so the default of 0.1 gives 1.
            pManager.AddNumberParameter("Tolerance", "T", "Tolerance used to transform curve to arcs and lines or just lines, ~1/100 of the size", GH_ParamAccess.item, 0.1);
            // Input 4 also drives healing, which receives one hundredth of it, for example 0.001
            // with the default.
            pManager.AddNumberParameter("AngleTolerance", "AT", "Angle tolerance used to transform curve to arcs and lines [0.01 0.2]", GH_ParamAccess.item, 0.1);
            // Input 5 goes to SandDuneCurves in the slot that the automatic components fill with
            // their derived angle tolerance.
            pManager.AddNumberParameter("Tolerance", "T", "Tolerance used for Brep stuff, ~1/10000 of the size", GH_ParamAccess.item, 0.001);
        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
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
            // Without curves the solve ends here and both outputs stay empty.
            if (!DA.GetDataTree(0, out Curves)) return;

            DataTree<Curve> tree_Curves = Curves.GH_Structure_Curve_to_DataTree();

            // Get Input
            Component = this;
            GrasshopperDocument = OnPingDocument();

            int index_input = 1;
            bool create_slider = false;
            // The value 45 is both the initial slider value and the fallback before GetData.
            double angle_tangent_roof = 45;
                
            if (Component.Params.Input[index_input].SourceCount == 0)// We create a slider if nothing is connected
            {
                // Only a newly created slider sets the parameter to degrees below. A connected
                // source keeps whatever unit setting the parameter already has.
                InputTools.Slider(ref Component, ref GrasshopperDocument, index_input, 11, -85, 85, 1, angle_tangent_roof);
                create_slider = true;
            }
            DA.GetData(1, ref angle_tangent_roof);
            Param_Number Angle = (Params.Input[index_input] as Param_Number);
            if (create_slider)  Angle.UseDegrees = true;
            
            // For example, 30 degrees becomes about 0.524 radians before it reaches
            // SandDuneCurves.
            if (Angle.UseDegrees)
                angle_tangent_roof = RhinoMath.ToRadians(angle_tangent_roof);

            index_input = 2;
            if (Component.Params.Input[index_input].SourceCount == 0)// We create a roof type selector if nothing is connected
                InputTools.SelectRoofType(ref Component, ref GrasshopperDocument, index_input, 11);
            int type_of_roof = 0; DA.GetData(2, ref type_of_roof);

            // Tolerance of tranformation of linearised polylines to linearised arcs and lines, see ELDEREX.CurveTools.CurveToLinesAndArcs
            double tolerance = 0.1; DA.GetData(3, ref tolerance);

            double tan_Angle_tolerance = 0.1; DA.GetData(4, ref tan_Angle_tolerance);

            double medial_axis_tolerance = 0.001; DA.GetData(5, ref medial_axis_tolerance);

            bool offset_defect = false;
            bool corner_collide = true;

            // This value is passed as the last argument of SandDuneCurves, where the visible
            // automatic component passes true.
            bool multirun = false;

            GH_Structure<GH_Brep> allRoofs = new GH_Structure<GH_Brep>();
            GH_Structure<GH_Curve> allMedialAxis = new GH_Structure<GH_Curve>();

            for (int b = 0; b < tree_Curves.BranchCount; b++)
            {
                // Unlike SortCurves3D, this call returns the plane of group k in Item3[k].
                var Groups = PrintTools.SortCurves3D_2(tree_Curves.Branch(b), tolerance, tan_Angle_tolerance);
                for (int k = 0; k < Groups.Item1.Count; k++)
                {
                    var Curvesfiltered = Groups.Item1[k];
                    var Plane_Region = Groups.Item3[k];
                    var CurvesLA = new List<Curve>();

                    // Create equivalent of LAs
                    foreach (Curve c in Curvesfiltered)
                    {
                        // Only the first converted curve is kept, and curves whose conversion
                        // yields nothing are dropped.
                        var curves_output = c.CurveToLinesAndArcs(tolerance, tan_Angle_tolerance, tolerance * 10, c.GetLength() * 2);
                        if (curves_output.Count > 0)
                        {
                            var curve_output = curves_output[0];
                            var curve_output_fixed = CurveTools.HealTangencyArcAndLinesCurve(curve_output, tan_Angle_tolerance / 100, tan_Angle_tolerance); // Sometimes necessary, depending of the convertion
                            CurvesLA.Add(curve_output_fixed);
                        }
                    }

                    // Start actual stuff
                    var Roof = ELDEREX.Roof.SandDuneCurves(CurvesLA, Plane_Region, type_of_roof, medial_axis_tolerance, angle_tangent_roof, offset_defect, corner_collide, tolerance * 10, false, multirun);

                    // Example: group 0 of branch {2} is stored at {2;0}, so each group keeps a
                    // separate branch.
                    GH_Path path = tree_Curves.Path(b);
                    path = path.AppendElement(k);

                    foreach (Brep B in Roof.Item1)
                        allRoofs.Append(new GH_Brep(B), path);
                    
                    foreach (PolyCurve C in Roof.Item2)
                        allMedialAxis.Append(new GH_Curve(C), path);
                    
                }
            }

            // Set output
            DA.SetDataTree(0, allRoofs);
            // Output indices follow the order of registration in RegisterOutputParams.
            DA.SetDataTree(1, allMedialAxis);
        }

        protected override Bitmap Icon
        {
            get
            {
                return Resources.CurveRegionToRoofComponent;
            }
        }


        /// <summary>
        /// Grasshopper matches saved instances by this GUID, so it must stay unchanged.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("13E6D16C-74C7-466D-BB9C-A32C81F1AF3A"); }
        }
    }
}
