/*
 * Grasshopper component that fills a list of planar curves with a zigzag pattern and joins the
 * result into a single print path. SolveInstance reads ten inputs and turns the relative factors
 * into absolute lengths by multiplying them with Print Width. It also clamps the tolerance and
 * smoothing values, then hands everything to PrintTools.ContinuousFill in one call. That call
 * returns six data trees through out parameters, and they are written unchanged to the six outputs
 * in the same order. No state is kept between solutions, so each run depends only on the current
 * inputs.
 */
using System;
using System.Collections.Generic;
using Rhino.Geometry;

using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;
using GH = Grasshopper;
using ELDEREX;

namespace Nautilus
{
    public class SingleLineFillZigZagComponent : GH_Component
    {
        /// <summary>
        /// Initializes a new instance of the SingleLineFillZigZagComponent class.
        /// </summary>
        public SingleLineFillZigZagComponent() : base("Single Line Fill with Zigzags", "SingleLineZigzag",
          "Fill closed curves with zigzags curves ", "Nautilus", "Print")
        {
        }
        public override GH_Exposure Exposure => GH_Exposure.primary;
        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            // Registration order fixes the input indices 0 to 9 that SolveInstance reads with
            // GetData, so inserting or reordering an input here means shifting every later index
            // there too.
            pManager.AddCurveParameter("Curves", "C", "List of planar, non intersecting curves, if curve is open it will be used for the direction of the pattern", GH_ParamAccess.list);
            pManager.AddNumberParameter("Print Width", "W", "Print Width or Offset Distance or Distance between Patterns", GH_ParamAccess.item, 1.0);
            pManager.AddNumberParameter("Relative Bridge Width", "B", "Bridge Width Factor relative to Print Width", GH_ParamAccess.item, 0.5);
            pManager.AddNumberParameter("Pattern Length Factor", "dX", "Pattern length factor relative to Print Width", GH_ParamAccess.item, 2.0);
            pManager.AddNumberParameter("Pattern Height Factor", "dY", "Pattern height factor relative to Print Width", GH_ParamAccess.item, 1.0);
            pManager.AddBooleanParameter("Use Border Curves", "Bo", "If true use the border curves", GH_ParamAccess.item, true);
            pManager.AddNumberParameter("Smooth Factor", "Sf", "Factor to smooth the Pattern [0, 1[", GH_ParamAccess.item, 0.0);
            pManager.AddNumberParameter("Relative Search Distance", "S", "Search factor relative to Print Width", GH_ParamAccess.item, 1.1);
            pManager.AddNumberParameter("Tolerance", "T", "Tolerance used to convert the curves to polyline", GH_ParamAccess.item, 0.1);
            pManager.AddBooleanParameter("Parallel Calculation", "P", "If true use parallel computation", GH_ParamAccess.item, true);

        }
        /// <summary>
        /// Output indices 0 to 5 registered here are the ones filled by the SetDataTree calls at
        /// the end of SolveInstance. All six use tree access because ContinuousFill returns
        /// DataTree results.
        /// </summary>
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddCurveParameter("Polylines", "P", "Polylines sorted used as borders, first polyline is the outside, others are the holes",
                GH_ParamAccess.tree);
            pManager.AddPlaneParameter("Planes", "Pl", "Planes", GH_ParamAccess.tree);
            pManager.AddCurveParameter("Patterns Closed", "Pa", "Closed curves patterns", GH_ParamAccess.tree);
            pManager.AddCurveParameter("Patterns Opened", "Po", "Opened curves patterns",
                GH_ParamAccess.tree);
            pManager.AddCurveParameter("Bridges", "B", "Bridges", GH_ParamAccess.tree);
            pManager.AddCurveParameter("Single Line Fill", "S", "Single line fill, if OK just one polyline",
                GH_ParamAccess.tree);
        }

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        /// <param name="DA">The DA object is used to retrieve from inputs and store in outputs.</param>

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            //Check the licence
            if (ELDEREX.SingletonLicence.Instance.GetLicenceLevel() < 1) 
            {
                // Only a warning is raised here; execution continues and the fill below is still
                // computed.
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Licence < 1 => Component will output partial results");
            }


            //List of closed curves used for the pattern
            List<Curve> List_Curves = new List<Curve>();
            // Without a curve list there is nothing to fill, so the solution stops and every
            // output stays empty.
            if (!DA.GetDataList(0, List_Curves)) { return; }

            //Print Width, offset of the closed curves
            double d_Pw = 1.0;
            DA.GetData(1, ref d_Pw);
            double d_Rbw = 1.0;
            DA.GetData(2, ref d_Rbw);
            // Bridge width becomes absolute: with the registered defaults 0.5 and 1.0 it is 0.5.
            double d_Bw = d_Rbw * d_Pw;
            //Pattern X scale
            double d_dX = 2.0;
            DA.GetData(3, ref d_dX);
            // Pattern length and height are scaled by Print Width in the same way, so the defaults
            // 2.0 × 1.0 give 2.0 and 1.0 × 1.0 give 1.0.
            double d_X = d_dX * d_Pw;
            //Pattern Y scale
            double d_dY = 0.5;
            DA.GetData(4, ref d_dY);
            double d_Y = d_dY * d_Pw;
            //Use bordelines ?
            bool b_UseBorders = true;
            DA.GetData(5, ref b_UseBorders);
            //Smoothing factor
            bool b_Smooth = false;
            double d_Sf  = 0.0;
            DA.GetData(6, ref d_Sf);
            // Values at or below 0.05 switch smoothing off, yet the factor is still halved and
            // passed on. For example, 0.6 enables smoothing and sends 0.3, while 0.04 leaves it
            // off and sends 0.02.
            if (d_Sf > 0.05) { b_Smooth = true; }
            d_Sf /= 2.0;
            //Search Relative distance
            double d_Sd = 1.1;
            DA.GetData(7, ref d_Sd);
            // Search distance in model units: the default 1.1 with Print Width 1.0 gives 1.1.
            double d_Sd_abs = d_Sd * d_Pw;
            //Tolerance
            double d_Tolerance = 0.1;
            DA.GetData(8, ref d_Tolerance);
            // Tolerance is kept between one hundredth and one tenth of Print Width, so with Print
            // Width 1.0 an input of 0.5 becomes 0.1 and 0.001 becomes 0.01. The upper bound is
            // applied first, so the lower one wins whenever the two conflict.
            if(d_Tolerance > d_Pw / 10.0) { d_Tolerance = d_Pw / 10.0; }
            if (d_Tolerance < d_Pw / 100.0) { d_Tolerance = d_Pw / 100.0; }

            //Parallel computation
            bool b_Parallel = true;
            DA.GetData(9, ref b_Parallel);

            // Left unassigned here because ContinuousFill assigns all six trees through out
            // parameters.
            DataTree<Polyline> DT_Polylines;
            DataTree<Plane> DT_Planes;

            DataTree<Polyline> DT_Paths_Closed, DT_Paths_Opened, DT_Paths_Bridges, DT_Polylines_FlatFill;

            // One degree expressed in radians, about 0.01745, passed as the angle argument.
            double d_Angle_abs = (Math.PI / 180.0);
            // The single call that does the geometry work. Its arguments are positional, so each
            // value must stay in its slot.
            PrintTools.ContinuousFill(List_Curves, null, d_Tolerance, d_Angle_abs, d_Pw, d_Bw, d_Sd_abs, d_Sf,
                                      b_Smooth, d_X, d_Y, 1, b_UseBorders, b_Parallel, 0, 0,
                                      out DT_Polylines, out DT_Planes, out DT_Paths_Closed, out DT_Paths_Opened, out DT_Paths_Bridges, out DT_Polylines_FlatFill);

            // Each tree goes to the output index registered for it, from Polylines at 0 to Single
            // Line Fill at 5.
            DA.SetDataTree(0, DT_Polylines);
            DA.SetDataTree(1, DT_Planes);
            DA.SetDataTree(2, DT_Paths_Closed);
            DA.SetDataTree(3, DT_Paths_Opened);
            DA.SetDataTree(4, DT_Paths_Bridges);
            DA.SetDataTree(5, DT_Polylines_FlatFill);

        }

        /// <summary>
        /// Provides an Icon for the component.
        /// </summary>
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Nautilus.Properties.Resources.SingleLineFillZigZagComponent;
            }
        }

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("CC4E5E49-A51D-4369-BD0A-CF20325ECEA0"); }
        }
    }
}
