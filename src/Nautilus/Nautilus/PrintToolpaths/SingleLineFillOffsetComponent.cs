/*
 * Fills closed planar curves with a single path made of nested offsets joined by bridges.
 * SolveInstance reads and clamps the inputs, then PrintTools.SortClosedPlanarCurves3DToPolylines
 * groups the curves into lists of polylines, one list per group, and also returns planes. Each
 * group is then handled on its own: an OffsetsOnTree is built from it, MakeBridges is called on
 * that object, and JoinPolylines on the same object gives the group's continuous polylines. A flag
 * chooses between running groups in parallel or in a plain loop. Each result is stored at its
 * group's index, so the outputs line up with the sorted polylines.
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
    public class SingleLineFillOffsetComponent : GH_Component
    {
        public SingleLineFillOffsetComponent()
          : base("Single Line Fill with Offsets", "SingleLineOffset", "Fill closed curves with offseted curves (sort of Fermat Spiral)", "Nautilus", "Print")
        {
        }
        public override GH_Exposure Exposure => GH_Exposure.primary;

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddCurveParameter("Curves", "C", "List of planar, non intersecting curves", GH_ParamAccess.list);
            pManager.AddNumberParameter("Print Width", "W", "Print Width or Offset Distance or Distance between Patterns", GH_ParamAccess.item, 1.0);
            pManager.AddNumberParameter("Relative Bridge Width", "B", "Bridge Width Factor relative to Print Width", GH_ParamAccess.item, 0.5);
            pManager.AddNumberParameter("Smooth Factor", "Sf", "Factor to smooth the Pattern [0, 1[", GH_ParamAccess.item, 0.0);
            pManager.AddNumberParameter("Relative Search Distance", "S", "Search factor relative to Print Width", GH_ParamAccess.item, 1.1);
            pManager.AddNumberParameter("Tolerance", "T", "Tolerance used to convert the curves to polyline, tolerance is [Print Width/10, Print Width/100]", GH_ParamAccess.item, 0.1);
            pManager.AddBooleanParameter("Parallel Calculation", "P", "If true use parallel computation", GH_ParamAccess.item, true);
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddCurveParameter("Polylines", "P", "Polylines sorted used as borders, first polyline is the outside, others are the holes", GH_ParamAccess.tree);
            pManager.AddPlaneParameter("Planes", "Pl", "Planes", GH_ParamAccess.tree);
            pManager.AddCurveParameter("Single Line Fill", "S", "Single line fill, if OK just one polyline", GH_ParamAccess.tree);

        }
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            if (ELDEREX.SingletonLicence.Instance.GetLicenceLevel() < 1)
            {
                // A low licence level only adds an error message; the fill is still computed.
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Licence < 1 => Component will output partial results");
            }

            List<Curve> lst_inputCurves = new List<Rhino.Geometry.Curve>();
            // If the curve list can't be read, the method returns and sets no outputs.
            if (!DA.GetDataList<Curve>(0, lst_inputCurves)) return;

            double printWidth = 1.0;
            DA.GetData(1, ref printWidth);

            double bridgeWidthFactor = 1.0;
            DA.GetData(2, ref bridgeWidthFactor);
            // The bridge width becomes absolute here: a factor of 0.5 times a print width of 1.2
            // gives 0.6.
            double bridgeWidth = bridgeWidthFactor * printWidth;

            double smoothFactor = 0.0;
            DA.GetData(3, ref smoothFactor);
            // The factor is halved with no smoothing threshold or flag, unlike the line, sinus and
            // spiral components. The halved value goes straight into every OffsetsOnTree.
            smoothFactor /= 2.0;

            double relSearchDist = 1.1;
            // The search distance stays relative here and is multiplied by the print width inside
            // each loop iteration.
            DA.GetData(4, ref relSearchDist);

            double tolerance = 0.1;
            DA.GetData(5, ref tolerance);

            // These checks clamp the tolerance into [printWidth/100, printWidth/10]. With a print
            // width of 1.0, an input of 0.5 becomes 0.1 and 0.001 becomes 0.01. The same tolerance
            // is later used for both the offsets and the join.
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
            DA.GetData(6, ref parallel);

            // get input polylines, sorted for offsets
            // https://stackoverflow.com/questions/10428311/c-sharp-equivalent-to-python-list-of-lists

            double minAngle = Math.PI / 180.0;
            // The sort call below fills this list with one inner list per group. Its count sizes
            // both the result array and the loop.
            List<List<Polyline>> lst_lst_sortedPolygons;
            ELDEREX.PrintTools.SortClosedPlanarCurves3DToPolylines(lst_inputCurves, tolerance, minAngle, out List<List<Curve>> isolatedCurvesPerPlane, out lst_lst_sortedPolygons, out List<Plane> planes);


            // There is one slot per group, and each iteration writes only its own index. Parallel
            // iterations therefore never write the same slot, and no locking is needed around the
            // assignment.
            List<Polyline>[] tab_lst_continuousPolyline = new List<Polyline>[lst_lst_sortedPolygons.Count];
            int length = lst_lst_sortedPolygons.Count;

            // Both branches run the same three steps per group; the flag only chooses between
            // Parallel.For and a sequential loop.
            if (parallel)
            {
                // https://docs.microsoft.com/en-us/dotnet/standard/parallel-programming/how-to-write-a-simple-parallel-for-loop

                Parallel.For(0, length, i =>
                {
                    // Each iteration builds its own OffsetsOnTree from its group's polylines, with
                    // the print width, tolerance, a false flag and the halved smooth factor.
                    OffsetsOnTree tool = new OffsetsOnTree(lst_lst_sortedPolygons[i], printWidth, tolerance, false, smoothFactor);

                    // With the default 1.1 and a print width of 1.0, bridges are searched within
                    // 1.1.
                    double searchDist = relSearchDist * printWidth;

                    // MakeBridges runs on the tool before JoinPolylines is called on it.
                    tool.MakeBridges(printWidth, bridgeWidth, searchDist);

                    // get continuous polyline
                    tab_lst_continuousPolyline[i] = tool.JoinPolylines(tolerance);
                });
            }
            else
            {
                for (int i = 0; i < length; i++)
                {
                    // This is the sequential branch; it mirrors the parallel body step for step,
                    // so a change to one branch needs the same change in the other.
                    OffsetsOnTree tool = new OffsetsOnTree(lst_lst_sortedPolygons[i], printWidth, tolerance, false, smoothFactor);

                    double searchDist = relSearchDist * printWidth;

                    tool.MakeBridges(printWidth, bridgeWidth, searchDist);

                    // get continuous polyline
                    tab_lst_continuousPolyline[i] = tool.JoinPolylines(tolerance);
                }
            }

            // The sorted polylines, the plane list and the result array are each converted to a
            // data tree for the three outputs. The polylines and the joined fills share the same
            // group indices.
            DA.SetDataTree(0, Tools.ListOfListsToDataTree(lst_lst_sortedPolygons));
            DA.SetDataTree(1, Tools.ListToDataTree(planes));
            DA.SetDataTree(2, Tools.TabOfListToDataTree(tab_lst_continuousPolyline));


        }


        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Nautilus.Properties.Resources.SingleLineFillOffsetComponent;
            }

        }


        public override Guid ComponentGuid
        {
            get { return new Guid("70E63F9C-44DB-42EB-B257-41C724A97083"); }
        }

    }

}
