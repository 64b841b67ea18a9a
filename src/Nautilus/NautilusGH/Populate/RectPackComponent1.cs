/*
 * Packs the XY bounding rectangles of a list of geometries with the RectpackSharp packer and
 * outputs, for each input object, the packed rectangle and the translation that moves it there.
 * SolveInstance reads the packing strategy, density, pixel scale and optional bin size. It
 * converts each bounding box to an integer pixel rectangle tagged with its list index, and
 * RectanglePacker.Pack then sets the pixel positions. Those positions are scaled back to model
 * units and turned into translations from each box's minimum corner, so output order follows input
 * order. A positive Width bounds the packing along one side; otherwise a positive Height bounds
 * it; otherwise no bound is passed.
 */
using System;
using System.Collections.Generic;
using ELDEREX;

using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;
using RectpackSharp;
using System.ComponentModel;
using System.Windows.Forms;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Data;

namespace Nautilus.Populate
{
    public class RectPackComponent1 : GH_Component
    {
        /// <summary>
        /// Both are refreshed at the start of every SolveInstance and handed by reference to
        /// InputTools.PackingHints; they carry no result from one solve to the next.
        /// </summary>
        GH_Document GrasshopperDocument;
        IGH_Component Component;

        /// <summary>
        /// Initializes a new instance of the RectPackComponent1 class.
        /// </summary>
        public RectPackComponent1()
          : base("Rectangle Packing", "RectpackSharp",
              "Pack rectangles on a square shape if Width or Height not specified. All objects are packed using their bounding rectangle in XY plane. This tools uses RectpackSharp from MIT License\r\n\r\nCopyright (c) 2020 ThomasMiz https://github.com/ThomasMiz/RectpackSharp",
              "Nautilus", "Populate")
        {
        }

        public override GH_Exposure Exposure
        {
            get { return GH_Exposure.quarternary; }
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddGeometryParameter("Objects", "Objects", "Objects that will be used to generate bounding rectangle on XY plane", GH_ParamAccess.list);
            // The index is mapped to a RectpackSharp PackingHints value in SolveInstance; 0 and
            // any index outside 0 to 7 both give FindBest.
            pManager.AddIntegerParameter("Packing Method", "P", "Packing Method index", GH_ParamAccess.item, 0);
            pManager.AddNumberParameter("Density", "D", "0 for fast calculation, 1 for best density [0, 1]", GH_ParamAccess.item, 1);
            // Scale from model units to the integer grid the packer works on: a larger value gives
            // finer positions but larger integer sizes, and values at or below zero are replaced
            // by 1.
            pManager.AddNumberParameter("Pixels", "P", "Pixels per unit", GH_ParamAccess.item, 1000);
            // Width and Height use the same pixel scale; a positive Width takes precedence over
            // Height, and when neither is positive the packer gets no bound.
            pManager.AddNumberParameter("Width", "W", "If not zero or negative Width of bin", GH_ParamAccess.item, 0);
            pManager.AddNumberParameter("Height", "H", "If not zero or negative Height of bin", GH_ParamAccess.item, 0);

        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddRectangleParameter("Rectangles", "R", "Bounding Rectangles packed", GH_ParamAccess.list);
            pManager.AddTransformParameter("Transforms", "T", "Transforms for each object", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // Setting Component for the active grasshopper sheet
            this.Component = this;
            // Setting document for the interaction with the active grasshopper sheet, use in inputs sometimes
            this.GrasshopperDocument = this.OnPingDocument();
            var geometry_in = new List<IGH_GeometricGoo>();
            if (!DA.GetDataList(0, geometry_in)) return;

            int PackingMethod = 0;
            // InputTools.PackingHints is only called while nothing is wired into the packing
            // method input, so a connected source is left as it is.
            if (Component.Params.Input[1].SourceCount == 0)
            {
                InputTools.PackingHints(ref Component, ref GrasshopperDocument, 1, 11);
            }
            DA.GetData(1, ref PackingMethod);
            RectpackSharp.PackingHints PackingStrat;
            switch (PackingMethod)
            {
                case 0:
                    PackingStrat = RectpackSharp.PackingHints.FindBest;
                    break;
                case 1:
                    PackingStrat = RectpackSharp.PackingHints.TryByHeight;
                    break;
                case 2:
                    PackingStrat = RectpackSharp.PackingHints.TryByWidth;
                    break;
                case 3:
                    // Cases 3 and 7 combine several hints into one value with bitwise OR.
                    PackingStrat = RectpackSharp.PackingHints.TryByArea | RectpackSharp.PackingHints.TryByBiggerSide | RectpackSharp.PackingHints.TryByWidth | RectpackSharp.PackingHints.TryByHeight;
                    break;
                case 4:
                    PackingStrat = RectpackSharp.PackingHints.TryByArea;
                    break;
                case 5:
                    PackingStrat = RectpackSharp.PackingHints.TryByPathologicalMultiplier;
                    break;
                case 6:
                    PackingStrat = RectpackSharp.PackingHints.TryByPerimeter;
                    break;
                case 7:
                    PackingStrat = RectpackSharp.PackingHints.TryByPerimeter | RectpackSharp.PackingHints.TryByBiggerSide | RectpackSharp.PackingHints.TryByPathologicalMultiplier;
                    break;
                default:
                    PackingStrat = RectpackSharp.PackingHints.FindBest;
                    break;
            }


            double density = 1;
            DA.GetData(2, ref density);
            // Density is clamped to [0, 1] before being passed as the acceptable density; for
            // example 1.5 becomes 1 and -0.2 becomes 0.
            if(density < 0)
            {
                density = 0;
            }
            if (density > 1)
            {
                density = 1;
            }
            

            double PixelPerUnit = 1000;
            DA.GetData(3, ref PixelPerUnit);
            if (PixelPerUnit <= 0)
            {
                PixelPerUnit = 1;
            }

            double Width = 0;
            DA.GetData(4, ref Width);

            double Height = 0;
            DA.GetData(5, ref Height);

            // Generate Rectangles packing
            PackingRectangle[] r_to_pack = new PackingRectangle[geometry_in.Count];
            Point3d[] r_to_pack_min = new Point3d[geometry_in.Count];
            Rectangle3d[] r_to_pack_rec = new Rectangle3d[geometry_in.Count];
            // For each object, keep its box minimum on Z = 0 for the later translation, keep the
            // flat rectangle for the output, and build a pixel rectangle at (0, 0) whose Id is its
            // list index.
            for (int ind = 0; ind < geometry_in.Count; ind++) {
                // Get Bounding Box ob each geometry on XY Plane
                BoundingBox bbox = geometry_in[ind].Boundingbox;
                r_to_pack_min[ind] = new Point3d(bbox.Min.X, bbox.Min.Y, 0);
                r_to_pack_rec[ind] = new Rectangle3d(Plane.WorldXY, new Point3d(bbox.Min.X, bbox.Min.Y, 0), new Point3d(bbox.Max.X, bbox.Max.Y, 0));
                
                // Bounding Box in Pixel
                uint width_pix = Convert.ToUInt32(Math.Ceiling((bbox.Max.X - bbox.Min.X) * PixelPerUnit));
                uint height_pix = Convert.ToUInt32(Math.Ceiling((bbox.Max.Y - bbox.Min.Y) * PixelPerUnit));
                var r_pack = new PackingRectangle(0, 0, width_pix, height_pix, ind);
                r_to_pack[ind] = r_pack;
            }
            // Maximum width and height
            uint WidthBinMax = Height > 0 ? Convert.ToUInt32(Height * PixelPerUnit) : 0; // Try to fit the maximum width allow with fixed height
            uint HeightBinMax = Width > 0 ? Convert.ToUInt32(Width * PixelPerUnit) : 0; // Try to fit the maximum height allow with fixed width

            // Try to pack rectangles using RectpackSharp
            PackingRectangle rect;
            PackingRectangle rect_width;
            PackingRectangle rect_height;
            // At most one bound is applied: the Width-derived value wins when it is at least 1
            // pixel and goes in the sixth argument, while the Height-derived value goes in the
            // seventh; the step size is 1 pixel. The positions are then read back from r_to_pack.
            if (HeightBinMax >= 1)
            {
                RectanglePacker.Pack(
                r_to_pack,
                out rect_width,
                PackingStrat,
                density,
                1,
                HeightBinMax,
                null);
            }
            else if (WidthBinMax >= 1)
            {
                RectanglePacker.Pack(
                r_to_pack,
                out rect_height,
                PackingStrat,
                density,
                1,
                null,
                WidthBinMax);
            }
            else
            {
                RectanglePacker.Pack(
                r_to_pack,
                out rect,
                PackingStrat,
                density,
                1,
                null,
                null);
            }
            
            // Generate Translation Forces
            Transform[] tfs = new Transform[geometry_in.Count];
            Rectangle3d[] rect3ds = new Rectangle3d[geometry_in.Count];
            // Results are stored by rec.Id rather than loop position, which keeps each transform
            // and rectangle at its input index even if the packer reorders the array.
            foreach (var rec in r_to_pack)
            {
                // New position of the rectangle
                Point3d new_pos = new Point3d(rec.X/ PixelPerUnit, rec.Y / PixelPerUnit, 0);
         
                // Generate Translation
                tfs[rec.Id] = Transform.Translation(new_pos - r_to_pack_min[rec.Id]);
                // Rectangle3d is a struct, so this assignment copies it, and the transform below
                // changes only the output copy, not r_to_pack_rec.
                rect3ds[rec.Id] = r_to_pack_rec[rec.Id];
                rect3ds[rec.Id].Transform(tfs[rec.Id]);


            }
            // Set Data for Rectangle
            DA.SetDataList(0, rect3ds);
            DA.SetDataList(1, tfs);

        }

        /// <summary>
        /// Provides an Icon for the component.
        /// </summary>
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Nautilus.Properties.Resources.RectpackSharpComponent;
            }
        }

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("848A4BCD-668F-4C19-A1AC-C18EFAF4BF86"); }
        }
        public void test()
        {

        }
    }
}
