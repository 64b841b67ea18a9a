using System;
using Grasshopper.Kernel;
using Grasshopper;
using Grasshopper.Kernel.Types;
using ELDEREX;
using Grasshopper.Kernel.Data;
using Rhino.Geometry;

namespace Nautilus.Various
{
    /// <summary>
    /// Pack scaled geometries on a grid
    /// </summary>
    public class PackOnSizedGridComponent : GH_Component
    {
        /// <summary>
        /// Initializes a new instance of the PackOnSizedGridComponent class.
        /// </summary>
        public PackOnSizedGridComponent()
          : base("Pack Geometries on a Sized Grid", "SizedGridPack", "Simple tool to pack scaled geometries on a square 2D grid with a defined size, replace Pack On Unit Grid", "Nautilus", "Populate")
        {
        }

        /// <summary>
        /// Exposure
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.quarternary;

        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddGeometryParameter("Geometries", "G", "Geometries on a tree", GH_ParamAccess.tree);
            pManager.AddNumberParameter("Ratio", "R", "Ratio of Width/Height of the total grid [0.01, 100]", GH_ParamAccess.item, 1.0);
            pManager.AddNumberParameter("Offset", "O", "Offset distance", GH_ParamAccess.item, 0.0);
            pManager.AddBooleanParameter("Centered", "C", "If true Geometry will be centered on the grid", GH_ParamAccess.item, true);
            pManager.AddBooleanParameter("Sort", "S", "If true Geometry will be sorted by height", GH_ParamAccess.item, true);
            pManager.AddNumberParameter("GridSize", "S", "Size of the total grid", GH_ParamAccess.item, 1);
        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGeometryParameter("Geometries", "G", "Geometries on a grid", GH_ParamAccess.tree);
            pManager.AddGeometryParameter("Rectangles", "R", "Grids around geometry (hidden)", GH_ParamAccess.tree);
            pManager.HideParameter(1);
            pManager.AddTransformParameter("Transforms", "T", "Transformation on a tree", GH_ParamAccess.tree);
            pManager.AddIntegerParameter("nX", "nX", "Number of columns", GH_ParamAccess.item);
            pManager.AddIntegerParameter("nY", "nY", "Number of rows", GH_ParamAccess.item);
        }

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        /// <param name="DA">The DA object can be used to retrieve data from input parameters and 
        /// to store data in output parameters.</param>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            GH_Structure<IGH_GeometricGoo> geometries;
            if (!DA.GetDataTree(0, out geometries)) { return; }
            double ratio = 1.0;

            DA.GetData(1, ref ratio);
            // Ratio is clamped to [0.01, 100] as the input description states; 0 becomes 0.01 and
            // 500 becomes 100.
            if (ratio < 0.01) { ratio = 0.01; }

            if (ratio > 100) { ratio = 100; }

            double offset = 0;
            DA.GetData(2, ref offset);
            bool centered = true;
            // GetData leaves the ref value unchanged when an input has no data, so the defaults
            // above apply to unwired inputs.
            DA.GetData<bool>(3, ref centered);

            bool sort = true;
            DA.GetData<bool>(4, ref sort);


            double unitGridSize = 1;
            DA.GetData<double>(5, ref unitGridSize);


            DataTree<IGH_GeometricGoo> geos;
            DataTree<IGH_GeometricGoo> rectangles;
            DataTree<Transform> transforms;
            int nX, nY;
            // The input structure is converted to a DataTree before packing. Packing fills the
            // geometry, rectangle and transform trees and the column and row counts.
            PackingTools.PackOnUnitGridIGH_GeometricGoo(unitGridSize, GrasshopperTools.GH_Structure_GeometricGoo_to_DataTree(geometries), offset, ratio, centered, sort, out geos, out rectangles, out transforms, out nX, out nY);

            // Output indices 0 to 4 must match the registration order above, including the hidden
            // Rectangles output at 1.
            DA.SetDataTree(0, geos);
            DA.SetDataTree(1, rectangles);
            DA.SetDataTree(2, transforms);
            DA.SetData(3, nX);
            DA.SetData(4, nY);
        }

        /// <summary>
        /// Provides an Icon for the component.
        /// </summary>
        protected override System.Drawing.Bitmap Icon => Properties.Resources.PackOnUnitGridComponent;

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid => new Guid("85D771A0-B592-443D-84FF-E2A012B06A63");
    }
}
