/*
 * Converts branches of planar closed line-and-arc polycurves into roof Breps and medial-axis
 * curves without sorting or converting them. SolveInstance reads the angle and the roof type,
 * adding a degree slider or a roof-type selector when either input is unconnected, and then reads
 * a tolerance. Each non-empty branch is treated as one region. A plane is taken from the branch's
 * first curve and flipped so that this curve runs counterclockwise, then passed with the unchanged
 * curves to ELDEREX.Roof.SandDuneCurves. Results keep the input branch path.
 */
using System;
using System.Drawing;

using Grasshopper.Kernel;
using Rhino.Geometry;

using Nautilus.Properties;
using Grasshopper.Kernel.Types;
using Grasshopper.Kernel.Parameters;
using ELDEREX;
using Rhino;
using Grasshopper;
using Grasshopper.Kernel.Data;

namespace Nautilus
{
    public class RegionToRoofComponentObsolete : GH_Component
    {
        /// <summary>
        /// Both references are refreshed in each solve so that they can be passed by reference to
        /// the InputTools helpers.
        /// </summary>
        GH_Document GrasshopperDocument;
        IGH_Component Component;

        /// <summary>
        /// Initializes a new instance of the RegionToRoofComponentObsolete class.
        /// </summary>
        public RegionToRoofComponentObsolete()
          : base("Curve Region To Roof ", "RegionToRoof",
              "Transform a planar Polycurve( arc and lines) to a roof and also output medial axis", "Nautilus", "Surface")
        {
        }

        /// <summary>
        /// Hidden exposure keeps the component off the toolbar, while existing definitions that use
        /// it still load.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.hidden;

        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            // The curves are used exactly as given, with no conversion, so they must already be
            // built from lines and arcs.
            pManager.AddCurveParameter("Curves", "LA", "Planar closed polycurves oriented and composed from Lines and Arcs", GH_ParamAccess.tree);
            pManager.AddAngleParameter("Angle of Roof", "A", "Angle [-85°, 85°]", GH_ParamAccess.item, 0.7853975);
            pManager.AddIntegerParameter("Roof type", "R", "Type = 0 => Round : Constant slope (sand)" +
                " Type = 1 => Butt  : Angular (roof)" +
                " Type = 2 => Square : Simple",
                GH_ParamAccess.item, 0);
            // SandDuneCurves receives this value both as its tolerance and, multiplied by 100, as
            // its distance argument, so 0.001 gives 0.1.
            pManager.AddNumberParameter("Tolerance", "T", "Tolerance used for Brep stuff", GH_ParamAccess.item, 0.001);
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

            if (Component.Params.Input[index_input].SourceCount == 0)// We create a slider if nothing is connected
            {
                // The slider is added only when the angle input is unconnected, and the parameter
                // is marked as degrees below.
                InputTools.Slider(ref Component, ref GrasshopperDocument, index_input, 11, -85, 85, 1, 45);
                create_slider = true;
            }
            double angle_tangent_roof = 0.1;
            DA.GetData(1, ref angle_tangent_roof);
            Param_Number Angle = (Params.Input[index_input] as Param_Number);
            if (create_slider) Angle.UseDegrees = true;

            // A degree value is converted, so 45 becomes about 0.785 radians.
            if (Angle.UseDegrees)
                angle_tangent_roof = RhinoMath.ToRadians(angle_tangent_roof);

            index_input = 2;
            if (Component.Params.Input[index_input].SourceCount == 0)// We create a roof type selector if nothing is connected
                InputTools.SelectRoofType(ref Component, ref GrasshopperDocument, index_input, 11);
            int type_of_roof = 0; DA.GetData(2, ref type_of_roof);

            double tolerance = 0.001; DA.GetData(3, ref tolerance);

            bool offset_defect = false;
            // This value is passed in the argument slot after offset_defect, where the other
            // region-to-roof components pass corner_collide.
            bool multirun = true;

            GH_Structure<GH_Brep> allRoofs = new GH_Structure<GH_Brep>();
            GH_Structure<GH_Curve> allMedialAxis = new GH_Structure<GH_Curve>();

            for (int b = 0; b < tree_Curves.BranchCount; b++)
            {
                var Curvesfiltered = tree_Curves.Branch(b);
                // Empty branches are skipped, so they produce no output path.
                if (Curvesfiltered.Count == 0) continue;

                // Get a plane from Curve 0, thus it is all planar
                Rhino.Geometry.Plane PReference = Rhino.Geometry.Plane.WorldZX;
                // WorldZX is only a starting value, because TryGetPlane writes its out parameter.
                Curvesfiltered[0].TryGetPlane(out PReference);
                // Flipping reverses the plane normal, so a curve that is clockwise in the fitted
                // plane becomes counterclockwise in the plane passed on. For example, a rectangle
                // running clockwise about +Z yields a plane facing -Z.
                if (Curvesfiltered[0].ClosedCurveOrientation(PReference) == Rhino.Geometry.CurveOrientation.Clockwise)
                    PReference.Flip();

                // Compute roof
                var Roof = ELDEREX.Roof.SandDuneCurves(Curvesfiltered, PReference, type_of_roof, tolerance, angle_tangent_roof, offset_defect, multirun, tolerance * 100, false, false);

                // Output
                foreach (var B in Roof.Item1)
                {
                    // Roofs and medial axes keep the input branch path with no group index, since
                    // each branch is a single region.
                    allRoofs.Append(new GH_Brep(B), tree_Curves.Path(b));
                }

                foreach (var C in Roof.Item2)
                {
                    allMedialAxis.Append(new GH_Curve(C), tree_Curves.Path(b));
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
        /// Grasshopper matches saved instances by this GUID, so it must stay unchanged for existing
        /// definitions to load.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("0C81CC4E-48F4-4FD2-8B32-275C840F2D14"); }
        }
    }
}
