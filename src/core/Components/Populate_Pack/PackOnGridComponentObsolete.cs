/*
 * Places a tree of geometries on a rectangular 2D grid through
 * PackingTools.PackOnGridIGH_GeometricGoo and outputs the placed geometries and their transforms
 * as trees. The input structure is first converted to a DataTree. Ratio, offset and the centred
 * flag are then passed on, and three of the packer's five out values are discarded.
 */
using System;
using System.Drawing;
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using ELDEREX;
using Rhino.Geometry;
using Nautilus.Properties;

namespace Nautilus
{
    public class PackOnGridComponentObsolete : GH_Component
    {
        public PackOnGridComponentObsolete()
            : base("Pack Geometries on Grid", "GridPack",
                  "Simple tool to pack geometries on a rectangular 2D grid, ",
                  "Nautilus", "Populate")
        {
        }
        /// <summary>
        /// Hidden exposure keeps the component off the toolbar, while documents that already
        /// contain it can still load it by its Guid.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.hidden;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddGeometryParameter("Geometries", "G", "Geometries on a tree", GH_ParamAccess.tree);
            pManager.AddNumberParameter("Ratio", "R", "Ratio of Width/Height of the total grid [0.01, 100]", GH_ParamAccess.item, 1);
            pManager.AddNumberParameter("Offset", "O", "Offset distance", GH_ParamAccess.item, 0);
            pManager.AddBooleanParameter("Centered", "C", "If true Gometry will be centered on the grid", GH_ParamAccess.item, true);


        }


        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGeometryParameter("Geometries", "G", "Geometries on a grid", GH_ParamAccess.tree);
            pManager.AddTransformParameter("Transforms", "T", "Transformation on a tree", GH_ParamAccess.tree);

        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            //The tree of input geometry
            if (!DA.GetDataTree<IGH_GeometricGoo>(0, out GH_Structure<IGH_GeometricGoo> GeometriesTree))
                return;

            //Ratio of grid size
            double ratio = 1;
            DA.GetData(1, ref ratio);
            // Ratio is clamped to [0.01, 100]; 0 becomes 0.01 and 500 becomes 100.
            if (ratio < 0.01)
                ratio = 0.01;
            if (ratio > 100)
                ratio = 100;

            //Offset value
            double offset = 0;
            // Offset is not range-checked before being passed to the packer.
            DA.GetData(2, ref offset);

            //Is false gecometry will be place over grid
            bool centered = true;
            // True by default, and passed unchanged as the centred argument.
            DA.GetData(3, ref centered);

            //Convert GH_Structure to a usable DataTree
            DataTree<IGH_GeometricGoo> GeometriesDataTree = GrasshopperTools.GH_Structure_GeometricGoo_to_DataTree(GeometriesTree);

            //Pack geometries on the grid
            PackingTools.PackOnGridIGH_GeometricGoo(GeometriesDataTree, offset, ratio, centered, out DataTree<IGH_GeometricGoo> InsertedGeometries, out _, out DataTree<Transform> TransformsTree, out _, out _);

            //Set DataTree as output
            DA.SetDataTree(0, InsertedGeometries);
            // Both output trees come from the same packing call above.
            DA.SetDataTree(1, TransformsTree);
        }

        protected override Bitmap Icon => Resources.PackOnGridComponent;
        public override Guid ComponentGuid => new Guid("{C446AD59-235F-4102-8DCC-091B57571B28}");
    }
}
