/*
 * Arranges a tree of geometries on a rectangular 2D grid whose overall width-to-height ratio is
 * set by the user. SolveInstance reads the tree and clamps the ratio, then converts the
 * GH_Structure into a DataTree with GrasshopperTools. PackingTools.PackOnGridIGH_GeometricGoo then
 * returns the moved geometries, their rectangles, the transforms applied, and the column and row
 * counts. Those five out values are written straight to the five outputs, in that order.
 */
using System;
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using ELDEREX;
using Rhino.Geometry;

namespace Nautilus.Populate
{
    public class PackOnGrid2Component : GH_Component
    {
        /// <summary>
        /// Initializes a new instance of the PackOnGridComponent class.
        /// </summary>
        public PackOnGrid2Component()
          : base("Pack Geometries on Grid", "GridPack",
              "Simple tool to pack geometries on a rectangular 2D grid",
              "Nautilus", "Populate")
        {
        }

        /// <summary>
        /// Places the component in the fourth group of its ribbon panel.
        /// </summary>
        public override GH_Exposure Exposure
        {
            get
            {
                return GH_Exposure.quarternary;
            }
        }
        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddGeometryParameter("Geometries", "G", "Geometries on a tree", GH_ParamAccess.tree);
            // The stated range is enforced in SolveInstance, not by the parameter itself.
            pManager.AddNumberParameter("Ratio", "R", "Ratio of Width/Height of the total grid [0.01, 100]", GH_ParamAccess.item, 1);
            pManager.AddNumberParameter("Offset", "O", "Offset distance", GH_ParamAccess.item, 0);
            pManager.AddBooleanParameter("Centered", "C", "If true Gometry will be centered on the grid", GH_ParamAccess.item, true);
        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGeometryParameter("Geometries", "G", "Geometries on a grid", GH_ParamAccess.tree);
            pManager.AddGeometryParameter("Rectangles", "R", "Rectangle around geometry (hidden)", GH_ParamAccess.tree);
            // Hides the rectangles output from the viewport preview; its data is still output.
            pManager.HideParameter(1);
            pManager.AddTransformParameter("Transforms", "T", "Transformation on a tree", GH_ParamAccess.tree);
            pManager.AddIntegerParameter("Number of columns", "nX", "Number of columns", GH_ParamAccess.item);
            pManager.AddIntegerParameter("Number of rows", "nY", "Number of rows", GH_ParamAccess.item);
        }

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // Tree access delivers the whole input structure in a single solve, so its branches
            // reach the packing call intact.
            if (!DA.GetDataTree(0, out GH_Structure<IGH_GeometricGoo> geometry)) return;

            double R = 1.0;
            DA.GetData(1, ref R);
            // Clamps the ratio so that 250 becomes 100 and 0 becomes 0.01; the packer never
            // receives a zero or negative ratio.
            if (R < 0.01) R = 0.01;
            if (R > 100.0) R = 100.0;

            var offset = 0.0;
            DA.GetData(2, ref offset);

            var centered = true;
            DA.GetData(3, ref centered);

            // Offset and the centering flag are passed on as read, with no range check here.
            PackingTools.PackOnGridIGH_GeometricGoo(GrasshopperTools.GH_Structure_GeometricGoo_to_DataTree(geometry), offset , R, centered,
                out DataTree<IGH_GeometricGoo> trucks, out DataTree<IGH_GeometricGoo> boundaries, out DataTree<Transform> transforms, out int nX, out int nY);

            DA.SetDataTree(0, trucks);
            DA.SetDataTree(1, boundaries);
            DA.SetDataTree(2, transforms);
            // The column and row counts are single integers, set with SetData rather than as
            // trees.
            DA.SetData(3, nX);
            DA.SetData(4, nY);
        }

        /// <summary>
        /// Provides an Icon for the component.
        /// </summary>
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Nautilus.Properties.Resources.PackOnGridComponent;
            }
        }

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("4DEF5BCB-E918-4208-BD31-E4DC3EC4BC49"); }
        }
    }
}
