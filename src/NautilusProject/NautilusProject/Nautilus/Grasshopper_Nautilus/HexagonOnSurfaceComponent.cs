using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Special;
using Grasshopper.Kernel.Types;
using ELDEREX;
using Rhino.Geometry;
using System;

namespace Nautilus
{
    /// <summary>
    /// Maps hexagon polylines onto a surface with a seam, with a count per ring and an orientation
    /// relative to the seam.
    /// </summary>
    public class HexagonOnSurfaceComponent : GH_Component
    {
        /// <summary>
        /// These fields hold this component and its document because InputTools takes both by ref.
        /// They are reassigned on every solve.
        /// </summary>
        private GH_Document GrasshopperDocument;
        private IGH_Component Component;

        public HexagonOnSurfaceComponent()
          : base("Hexagon On Surface", "HexaSurf", "Map hexagons on a surface that has a seam, limit of 1000 rings and 500 per ring, https://discourse.mcneel.com/t/hexagons-on-surface-is-there-a-tool-that-outputs-nice-hexagons/155940", "Nautilus", "Curve")
        {
        }
        public override GH_Exposure Exposure => GH_Exposure.quinary;
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddGeometryParameter("Surface", "S", "Surface with a seam", GH_ParamAccess.item);
            pManager.AddIntegerParameter("Number", "N", "Number of hexagons per ring [4,  500]", GH_ParamAccess.item, 10);
            pManager.AddBooleanParameter("Orientation", "O", "If true 2 sides of hexagon are aligned with the seam ", GH_ParamAccess.item, true);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddCurveParameter("Hexagons", "P", "Hexagons as polyline", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            Component = this;
            GrasshopperDocument = OnPingDocument();

            // Get Surface
            IGH_GeometricGoo t = null;
            DA.GetData(0, ref t);
            Surface surface = null;
            // Any geometry that converts to a surface, directly or indirectly, is accepted.
            // Otherwise the method returns and no hexagons are output.
            if (!GH_Convert.ToSurface(t, ref surface, GH_Conversion.Both)) return;

            int nPerRing = 10;
            DA.GetData(1, ref nPerRing);
            // The per-ring count is clamped to [4, 500], so 2 becomes 4 and 800 becomes 500. Only
            // this count is clamped here.
            if (nPerRing < 4) nPerRing = 4;
            if (nPerRing > 500) nPerRing = 500;

            bool xAxis = true;
            // A toggle is added only when Orientation has no source. It starts from xAxis, which
            // is true, matching the registered default.
            if (Params.Input[2].SourceCount == 0)
            {
                InputTools.ToggleButton(ref Component, ref GrasshopperDocument, 2, 11, xAxis);
            }
            DA.GetData(2, ref xAxis);          

            DA.SetDataList(0, HexagonMapping.HexagonsOnSurfaceWithSeam(surface, nPerRing, xAxis));
        }
        /// <summary>
        /// Provides an Icon for every component that will be visible in the User Interface.
        /// Icons need to be 24x24 pixels.
        /// You can add image files to your project resources and access them like this:
        /// return Resources.IconForThisComponent;
        /// </summary>
        protected override System.Drawing.Bitmap Icon => Properties.Resources.HexagonOnSurfaceComponent;

        /// <summary>
        /// Each component must have a unique Guid to identify it. 
        /// It is vital this Guid doesn't change otherwise old ghx files 
        /// that use the old ID will partially fail during loading.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("F61FE565-D56F-41DF-A804-18B3A95CF312"); }
        }
    }
}
