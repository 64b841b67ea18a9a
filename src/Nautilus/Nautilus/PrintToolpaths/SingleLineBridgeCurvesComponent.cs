/*
 * Joins a set of closed curves into as few curves as possible by bridging them, and can repeat the
 * bridging on its own output. SolveInstance reads six inputs: the curves, plane, bridge width,
 * search factor, tolerance and recursion flag. It raises the tolerance to a floor taken from the
 * curves' combined bounding box, then passes everything to Clipper2Rhino.BridgeNestedPaths_Curve.
 * That call returns the bridged curves and hands back the bridge lines through its ref argument.
 * With recursion on, the result is fed back in, and the bridge lines of every pass are gathered
 * into one list for the second output.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;

using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;

using Rhino;
using Rhino.DocObjects;
using Rhino.Geometry;

using Grasshopper;
using Grasshopper.Kernel.Geometry;
using Grasshopper.Kernel.Data;
using Rhino.Geometry.Intersect;

using ELDEREX;



namespace Nautilus
{
    public class SingleLineBridgeCurvesComponent : GH_Component
    {


        public SingleLineBridgeCurvesComponent()
          : base("Bridge Curves", "Bridge", "Bridge closed planad curves", "Nautilus", "Print")
        {
        }
        public override GH_Exposure Exposure => GH_Exposure.primary;

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddCurveParameter("Curves", "C", "List of non intersecting closed curves. If not planar or not on plane, they will be projected", GH_ParamAccess.list);
            pManager.AddPlaneParameter("Plane", "Pln", "Plane, by default XY plane", GH_ParamAccess.item, Plane.WorldXY);
            pManager.AddNumberParameter("Bridge Width", "W", "Bridge Width, by default 1", GH_ParamAccess.item, 1.0);
            pManager.AddNumberParameter("Factor", "F", "Factor used to search for close curves, must be > 1.0", GH_ParamAccess.item, 1.1);
            pManager.AddNumberParameter("Tolerance", "T", "Tolerance used to convert the curves to polyline. Tolerance must be superior to bounding box diagonal divided by one million. By default 0.1", GH_ParamAccess.item, 0.01);
            pManager.AddBooleanParameter("Recursive", "R", "If true maximum of 5 recursions could be used if there is more that one closed polyline as output", GH_ParamAccess.item, false);
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddCurveParameter("Single Line Fill", "S", "Single line fill, if OK just one polyline", GH_ParamAccess.list);
            pManager.AddCurveParameter("Bridges", "B", "Bridges lines that represent the mean position of bridges, could be used to speed up print head", GH_ParamAccess.list);
            // The bridge-line output is hidden from the viewport preview, but its data is still
            // set at the end of SolveInstance.
            pManager.HideParameter(1);

        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // A low licence level only adds an error message; execution continues and both outputs
            // are still set.
            if (ELDEREX.SingletonLicence.Instance.GetLicenceLevel() < 1)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Licence < 1 => Component will output partial results");
            }

            List<Curve> lst_inputCurves = new List<Rhino.Geometry.Curve>();
            // If the curve list can't be read, the method returns at once and sets neither output.
            if (!DA.GetDataList<Curve>(0, lst_inputCurves)) return;

            Plane pln = Plane.WorldXY;
            DA.GetData(1, ref pln);

            double bridgeWidth = 1.0;
            DA.GetData(2, ref bridgeWidth);

            double factor = 1.1;
            DA.GetData(3, ref factor);


            double tolerance = 0.01;
            DA.GetData(4, ref tolerance);

            bool recursive = false;
            DA.GetData(5, ref recursive);


            // The box starts empty so the first Union takes the first curve's box; the loop then
            // grows it until it encloses every input curve.
            BoundingBox bb = BoundingBox.Empty;

            foreach (Curve c in lst_inputCurves)
            {
                bb.Union(c.GetBoundingBox(false));

            }

            double diag = bb.Diagonal.Length;

            // The tolerance is floored at one millionth of the combined diagonal. For example,
            // curves filling a 300 by 400 box give a diagonal of 500 and a floor of 0.0005, so an
            // input of 0.0001 is raised to 0.0005 and a message reports the new value.
            if (tolerance < diag / 1000000.0)
            {

                tolerance = diag / 1000000.0;
                AddRuntimeMessage(GH_RuntimeMessageLevel.Blank, "Tolerance too small => set to :" + tolerance);

            }
            List<Curve> lst_allBridges = new List<Curve>();
            // The first pass always runs; its bridges go straight into the list that is finally
            // output.
            List<Curve> lst_outC = Clipper2Rhino.BridgeNestedPaths_Curve(lst_inputCurves, pln, tolerance, factor, bridgeWidth, ref lst_allBridges);

            // Recursion runs only when the first pass left more than one curve. Each pass bridges
            // the previous pass's output, so there are at most six bridging calls in total.
            if (recursive && lst_outC.Count>1)
            {
                for(int i = 0; i< 5; i++)
                {
                    // A fresh list per pass receives that pass's bridges before they are appended,
                    // so the first pass's bridges are kept alongside the later ones.
                    List<Curve> lst_bridge = new List<Curve>();
                    lst_outC = Clipper2Rhino.BridgeNestedPaths_Curve(lst_outC, pln, tolerance, factor, bridgeWidth, ref lst_bridge);
                    lst_allBridges.AddRange(lst_bridge);

                    // The loop stops early once everything is one curve; otherwise the fifth extra
                    // pass's result is output even if several curves remain.
                    if(lst_outC.Count== 1)
                    {
                        break;
                    }



                }

            }
              
                 

            DA.SetDataList(0, lst_outC);
            DA.SetDataList(1, lst_allBridges);


        }




        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Nautilus.Properties.Resources.bridgeCurves;
            }

        }


        public override Guid ComponentGuid
        {
            get { return new Guid("F93EF469-738B-4AF6-A279-12494FB21450"); }
        }

    }

}
