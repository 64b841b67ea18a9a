/*
 * Hidden Grasshopper component that computes an image skeleton with
 * IntegerMedialAxisTransform.ComputeSkeleton and outputs it as a bitmap, line segments and points.
 * SolveInstance resolves the input to an image and attaches a threshold slider when that input is
 * unwired. It clamps the threshold and maximum width and shrinks wide images. A value list is
 * added to the pruning input when it is unwired, and the chosen integer code is mapped to a
 * PruningType before the skeleton is computed. The ratio output reports the scale applied to the
 * image.
 */
using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using Rhino.Geometry;
using System.Drawing;
using ELDEREX;
using Grasshopper.Kernel.Types;

namespace Nautilus
{
    public class ImageThinnerOldnComponent : GH_Component
    {
        /// <summary>
        /// Set on each solve to this component and its document so both can be passed by ref to the
        /// InputTools helpers.
        /// </summary>
        private GH_Document GrasshopperDocument;
        private IGH_Component Component;
        public ImageThinnerOldnComponent()
                    : base("ImageSkeleton", "ImageSkeleton",
          "Draw a 1 pixel wide skeleton using https://www.ehu.eus/ccwintco/index.php/Euclidean_skeletons_of_digital_image_and_volume_data_in_linear_time_by_integer_medial_axis_transform",
          "Nautilus", "ImageColors")
        { }
        /// <summary>
        /// Hidden exposure keeps the component off the toolbar, while definitions that already use
        /// it still load.
        /// </summary>
        public override GH_Exposure Exposure { get { return GH_Exposure.hidden; } }
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("Image", "I", "Location/Path of image file (BMP, GIF, EXIF, JPG, PNG and TIFF), or Image, or Mesh (from image)", GH_ParamAccess.item);

            pManager.AddNumberParameter("Threshold", "T", "Threshold for the brightness [0, 1]", GH_ParamAccess.item, 0.5);
            pManager.AddIntegerParameter("Max Pixels Width", "W", "Maximum number of pixels in width  [20, 10000]", GH_ParamAccess.item, 500);
            pManager.AddIntegerParameter("Prunning", "Pr", "PruningType None=0, Constant=1, Linear=2, SquareRoot=3 ", GH_ParamAccess.item, 0);


        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Img", "I", "Image", GH_ParamAccess.item);
            pManager.AddLineParameter("Lines", "L", "Lines", GH_ParamAccess.list);
            pManager.AddPointParameter("Points", "P", "Points (hidden)", GH_ParamAccess.list);
            pManager.HideParameter(2);


            pManager.AddNumberParameter("Ratio", "R", "Ratio of scaling of the image", GH_ParamAccess.item);
        }
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            //Input
            IGH_Goo goo = null;
            if (!DA.GetData(0, ref goo)) return;
            Image image = null;
            string error = "";
            if (!Tools.ObjectToImage(goo, ref image, ref error))
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, error);
                return;
            }


            Component = this;
            GrasshopperDocument = OnPingDocument();
            int slidernumber = 1;
            // The threshold slider is added only while input 1 has no source.
            if (Component.Params.Input[slidernumber].SourceCount == 0)
                InputTools.Slider(ref Component, ref GrasshopperDocument, slidernumber, yposition: 11, min: 0, max: 1, digits: 3, value: 0.5);
            double threshold = 0.5;
            DA.GetData(1, ref threshold);
            // Clamp to [0.001, 0.999], so exact 0 or 1 inputs are pulled just inside the range.
            threshold = Math.Max(0.001, Math.Min(0.999, threshold));

            int maxpixelswidth = 500;
            DA.GetData(2, ref maxpixelswidth);
            // Clamp to [50, 10000]. Values below 50 are raised to 50.
            maxpixelswidth = Math.Max(50, Math.Min(10000, maxpixelswidth));
            float ratio = 1;
            // Only downscaling happens. A 1500-pixel-wide image with the default 500 gives ratio
            // 1/3, and narrower images keep ratio 1.
            if (image.Width > maxpixelswidth)
            {
                ratio = maxpixelswidth / (float)image.Width;
                image = (Bitmap)ELDEREX.ImageTools.ResizeImage(image, ratio);
            }
            int pruningType = 0;
            // slidernumber is reused to index the pruning input, so the value list below attaches
            // to input 3.
            slidernumber = 3;
            // The value list holds the four pruning names only while input 3 is unwired. Their
            // order matches codes 0 to 3 in the switch below.
            if (Component.Params.Input[slidernumber].SourceCount == 0)
                InputTools.List(ref Component, ref GrasshopperDocument, slidernumber,
                    yposition: 11, list: new List<string> { "None", "Constant", "Linear", "SquareRoot" });
            // pruningType stays 0, meaning no pruning, when no value is read.
            DA.GetData(slidernumber, ref pruningType);
            IntegerMedialAxisTransform.PruningType pruning = IntegerMedialAxisTransform.PruningType.PRUNINGTYPE_NONE;
            // Codes 0 to 3 select None, Constant, Linear and SquareRoot. Any other integer, such
            // as 7 or -1, falls to the default and behaves like 0.
            switch (pruningType)
            {
                case 0: pruning = IntegerMedialAxisTransform.PruningType.PRUNINGTYPE_NONE; break;
                case 1: pruning = IntegerMedialAxisTransform.PruningType.PRUNINGTYPE_CONSTANT; break;
                case 2: pruning = IntegerMedialAxisTransform.PruningType.PRUNINGTYPE_LINEAR; break;
                case 3: pruning = IntegerMedialAxisTransform.PruningType.PRUNINGTYPE_SQUAREROOT; break;
                default: pruning = IntegerMedialAxisTransform.PruningType.PRUNINGTYPE_NONE; break;

            }


            //Process

            bool[,] pixels = IntegerMedialAxisTransform.ComputeSkeleton(image, threshold, pruning);
            // The bitmap output is built from the grid that ComputeSkeleton returns after
            // thresholding and the chosen pruning.
            DA.SetData(0, Tools.BoolsToBitmap(pixels));
            // Line and point conversion reuses ImageThinner1's helpers, so only the skeleton step
            // differs from the other thinner components.
            List<GH_Line> lines = ImageThinner1.Bool2ListOfLines(pixels);
            DA.SetDataList(1, lines);



            List<GH_Point> points = ImageThinner1.Bool2ListOfPoints(pixels);
            DA.SetDataList(2, points);


            // Ratio is 1 when the image was not resized, and otherwise the factor applied above.
            DA.SetData(3, ratio);


        }





        protected override System.Drawing.Bitmap Icon
        {
            get { return Properties.Resources.ImageThinner3Component; }
        }

        public override Guid ComponentGuid
        {
            get { return new Guid("5D273127-FDC2-481C-AFBD-7BD45F0F776D"); }
        }
    }
}
