/*
 * Reads a box and a point count, passes both to Point3dTools.FastPopulateBox and outputs the
 * returned points as one list; unlike the other populate components shown, it takes no seed input.
 */
using System;
using System.Drawing;
using Grasshopper.Kernel;
using Rhino.Geometry;
using Nautilus.Properties;
using ELDEREX;

namespace Nautilus
{
    public class PopulateBoxRandomlyFastComponent : GH_Component
    {
        public PopulateBoxRandomlyFastComponent()
            : base("Populate a box", "PopBox",
                "Populate a box randomly with points using the .NET Random, more random and faster than GH component",
                "Nautilus", "Populate")
        {
        }
        /// <summary>
        /// Secondary exposure puts this component in the second group of the Populate panel.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.secondary;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddBoxParameter("Box", "B", "Box to populate", GH_ParamAccess.item);
            pManager.AddIntegerParameter("Number of Points", "N", "Number of points in the box", GH_ParamAccess.item, 1000);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddPointParameter("Points", "P", "Points in the box", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            //Get the box
            Box target = Box.Empty;
            // Without a box the solve ends here and the Points output stays empty for this
            // iteration.
            if (!DA.GetData(0, ref target))
                return;

            //Number of points
            int n = 1000;
            // The input has a default of 1000, so n keeps this value only if the read fails; no
            // lower bound is applied before the call.
            DA.GetData(1, ref n);

            DA.SetDataList(0, Point3dTools.FastPopulateBox(target, n));
        }

        protected override Bitmap Icon => Resources.PopulateBoxRandomlyFastComponent;
        public override Guid ComponentGuid => new Guid("{1D3FCC60-A308-41F0-8FCA-A91569CD0120}");
    }
}
