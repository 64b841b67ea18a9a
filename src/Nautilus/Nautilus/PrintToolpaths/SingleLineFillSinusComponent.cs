/*
 * Fills closed planar curves with one continuous sinus-pattern toolpath, leaving all geometry work
 * to PrintTools.ContinuousFill. SolveInstance reads ten inputs. It multiplies the relative factors
 * for bridge width, pattern length, pattern height and search distance by the print width to get
 * absolute lengths, decides whether smoothing is on, and clamps the tolerance into a band set by
 * the print width. ContinuousFill is then called with the two pattern sizes and the integer 2. Its
 * six out trees go to the six outputs in registration order.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Drawing;

using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;

using Rhino;
using Rhino.DocObjects;
using Rhino.Geometry;

using Grasshopper;
using Grasshopper.Kernel.Geometry;
using Grasshopper.Kernel.Data;

using ELDEREX;



namespace Nautilus
{
    public class SingleLineFillSinusComponent : GH_Component
    {
        public SingleLineFillSinusComponent()
          : base("Single Line Fill with Sinus", "SingleLineSinus", "Fill closed curves with single line sinus", "Nautilus", "Print")
        {
        }
        public override GH_Exposure Exposure => GH_Exposure.primary;

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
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

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddCurveParameter("Polylines", "P", "Polylines sorted used as borders, first polyline is the outside, others are the holes", GH_ParamAccess.tree);
            pManager.AddPlaneParameter("Planes", "Pl", "Planes", GH_ParamAccess.tree);
            pManager.AddCurveParameter("Patterns Closed", "Pa", "Closed curves patterns", GH_ParamAccess.tree);
            pManager.AddCurveParameter("Patterns Opened", "Po", "Opened curves patterns", GH_ParamAccess.tree);
            pManager.AddCurveParameter("Bridges", "B", "Bridges", GH_ParamAccess.tree);
            pManager.AddCurveParameter("Single Line Fill", "S", "Single line fill, if OK just one polyline", GH_ParamAccess.tree);

        }
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            if (ELDEREX.SingletonLicence.Instance.GetLicenceLevel() < 1)
            {
                // A low licence level only adds an error message; execution continues and all
                // outputs are set.
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Licence < 1 => Component will output partial results");
            }

            List<Curve> lst_inputCurves = new List<Rhino.Geometry.Curve>();
            // If the curve list can't be read, the method returns before any other input is read.
            if (!DA.GetDataList<Curve>(0, lst_inputCurves)) return;

            double printWidth = 1.0;
            DA.GetData(1, ref printWidth);

            double bridgeWidthFactor = 1.0;
            DA.GetData(2, ref bridgeWidthFactor);
            // The bridge width becomes absolute: a factor of 0.5 with a print width of 1.5 gives
            // 0.75.
            double bridgeWidth = bridgeWidthFactor * printWidth;

            double lengthFactor = 2.0;
            DA.GetData(3, ref lengthFactor);
            // The pattern length becomes an absolute length: the default factor 2.0 with a print
            // width of 1.5 gives dX = 3.0.
            double dX = lengthFactor * printWidth;

            double heightFactor = 0.5;
            DA.GetData(4, ref heightFactor);
            // The pattern height is scaled the same way: a factor of 1.0 with a print width of 1.5
            // gives dY = 1.5.
            double dY = heightFactor * printWidth;

            bool useStart = true;
            // This value comes from the Use Border Curves input and is passed to ContinuousFill as
            // its useStart argument.
            DA.GetData(5, ref useStart);

            bool smooth = false;
            double smoothFactor = 0.0;
            DA.GetData(6, ref smoothFactor);
            // Smoothing turns on only above 0.05, but the halved factor is passed either way. A
            // factor of 0.6 gives smooth true with 0.3; a factor of 0.05 gives smooth false with
            // 0.025.
            if (smoothFactor > 0.05) smooth = true;
            smoothFactor /= 2.0;


            double relSearchDist = 1.1;
            DA.GetData(7, ref relSearchDist);
            // With the default 1.1 and a print width of 1.5, the search distance is 1.65.
            double searchDist = relSearchDist * printWidth;

            double tolerance = 0.1;
            DA.GetData(8, ref tolerance);

            // These checks clamp the tolerance into [printWidth/100, printWidth/10]. With a print
            // width of 1.5, an input of 0.5 becomes 0.15 and 0.001 becomes 0.015. The upper check
            // comes first and can't push the value below the lower bound.
            if (tolerance > printWidth / 10)
            {

                tolerance = printWidth / 10;
                AddRuntimeMessage(GH_RuntimeMessageLevel.Blank, "Tolerance too big => set to :" + tolerance);

            }
            if (tolerance < printWidth / 100)
            {

                tolerance = printWidth / 100;
                AddRuntimeMessage(GH_RuntimeMessageLevel.Blank, "Tolerance too small => set to :" + tolerance);

            }

            bool parallel = true;
            DA.GetData(9, ref parallel);



            DataTree<Polyline> dt_Polyline;
            DataTree<Plane> dt_planes;
            DataTree<Polyline> dt_Closed;
            DataTree<Polyline> dt_Opened;
            DataTree<Polyline> dt_Bridges;
            DataTree<Polyline> dt_SingleLine;

            // Pi over 180 is one degree in radians, passed as ContinuousFill's minimum-angle
            // argument.
            double minAngle = Math.PI / 180.0;

            // This call differs from the line component only in passing non-zero dX and dY and the
            // integer 2 in place of 0. The null second argument and the two trailing zeros are the
            // same.
            PrintTools.ContinuousFill(lst_inputCurves, null, tolerance, minAngle, printWidth, bridgeWidth, searchDist, smoothFactor, smooth, dX, dY, 2, useStart, parallel, 0, 0, out dt_Polyline, out dt_planes, out dt_Closed, out dt_Opened, out dt_Bridges, out dt_SingleLine);

            // Each out tree goes to the output registered at the same index, so output order and
            // these calls must change together.
            DA.SetDataTree(0, dt_Polyline);
            DA.SetDataTree(1, dt_planes);
            DA.SetDataTree(2, dt_Closed);
            DA.SetDataTree(3, dt_Opened);
            DA.SetDataTree(4, dt_Bridges);
            DA.SetDataTree(5, dt_SingleLine);
        }


        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Nautilus.Properties.Resources.SingleLineFillSinusComponent;
            }

        }


        public override Guid ComponentGuid
        {
            get { return new Guid("89E3E8B5-DB8F-4732-99DA-6690276FA27E"); }
        }

    }

}
