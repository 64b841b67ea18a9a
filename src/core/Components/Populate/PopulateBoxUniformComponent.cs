/*
 * Fills a box with points on one of four regular lattices, chosen by an integer type, spaced by a
 * step and capped by a maximal count that is passed through to Point3dTools. Before the type is
 * read, the component stores itself and its document in fields so InputTools can attach a
 * grid-type selector to input 3 when nothing is wired there. Each branch of the switch calls a
 * different Point3dTools fill with the same box, step and cap.
 */
using System;
using System.Drawing;
using Grasshopper.Kernel;
using Rhino.Geometry;
using Nautilus.Properties;
using ELDEREX;

namespace Nautilus
{
    public class PopulateBoxUniformComponent : GH_Component
    {
        /// <summary>
        /// Set on every solve just before use; held as fields because InputTools takes them by ref.
        /// </summary>
        private GH_Document GrasshopperDocument;
        private IGH_Component Component;
        public PopulateBoxUniformComponent()
            : base("Populate Box Uniformly", "PopBoxU",
                "Populate a box with a uniform distribution of points",
                "Nautilus", "Populate")
        {
        }
        public override GH_Exposure Exposure => GH_Exposure.secondary;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddBoxParameter("Box", "B", "Box to populate", GH_ParamAccess.item);
            pManager.AddNumberParameter("Step Size", "S", "Step size between points", GH_ParamAccess.item, 1);
            pManager.AddNumberParameter("Maximal number of points", "L", "Maximal number of points", GH_ParamAccess.item, 1000000);
            pManager.AddIntegerParameter("Type of grid", "T", "0 : cubic grid, 1 : cubic grid centered, 2 : Orange Grid, 3 : Hexagon grid", GH_ParamAccess.item, 0);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddPointParameter("Points", "P", "Points in the box", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            //Get the box
            Box target = Box.Empty;
            if (!DA.GetData(0, ref target))
                return;

            double step = 1;
            DA.GetData(1, ref step);

            double max = 1e6;
            DA.GetData(2, ref max);


            // These two assignments must come before the InputTools call below, which receives
            // both by reference.
            Component = this;
            GrasshopperDocument = OnPingDocument();
            //Select grid type
            int nParam = 3;
            // Index 3 is the grid-type input in registration order; the selector is only requested
            // while that input has no wired source, so a source the user connected is left alone.
            if (Component.Params.Input[nParam].SourceCount == 0)
                InputTools.SelectUniformDistribution(ref Component, ref GrasshopperDocument, nParam, 11);

            //Type of population
            int type = 0;
            DA.GetData(3, ref type);

            switch (type)
            {
                case 0:
                    DA.SetDataList(0, Point3dTools.PopulateBoxWithCubicGrid(target, step, max));
                    break;

                case 1:
                    DA.SetDataList(0, Point3dTools.PopulateBoxWithCubicGridAndPointOnMiddle(target, step, max));
                    break;

                case 2:
                    DA.SetDataList(0, Point3dTools.PopulateBoxWithSphereSquarePacking(target, step, max));
                    break;

                case 3:
                    DA.SetDataList(0, Point3dTools.PopulateBoxHexagon(target, step, max));
                    break;

                // A type outside 0 to 3 sets no data, so P is empty for this solve.
                default:
                    return;

            }
            
        }

        protected override Bitmap Icon => Resources.PopulateBoxUniformComponent;
        public override Guid ComponentGuid => new Guid("{299E1824-5BD3-4525-9318-C9D31BC22B8C}");
    }
}
