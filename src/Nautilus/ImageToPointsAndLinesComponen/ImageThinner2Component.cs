/*
 * Grasshopper component that reduces an image to a one-pixel-wide skeleton with
 * ImageThinner2.ThinningImage and outputs it as a bitmap, line segments and points. The input is
 * resolved to an image, and a threshold slider is added when that input is unwired. The threshold
 * and maximum width are clamped, and wide images are shrunk before thinning. The ratio output
 * records that shrink.
 */
using Grasshopper.Kernel;
using Rhino.Geometry;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using ELDEREX;
using Grasshopper.Kernel.Types;

namespace Nautilus
{
    public class ImageThinner2Component : GH_Component
    {

        /// <summary>
        /// Set on each solve to this component and its document so both can be passed by ref to
        /// InputTools.Slider.
        /// </summary>
        private GH_Document GrasshopperDocument;
        private IGH_Component Component;
        public ImageThinner2Component()
                    : base("Image Thinner 2", "ImgThinner2",
          "Draw a 1 pixel wide skeleton of an image while retaining the shape and structure of the full image. It uses the Zhang-Suen Thinning Algorithm from third method in  https://stackoverflow.com/questions/20245003/zhang-suen-thinning-algorithm-c-sharp",
          "Nautilus", "ImageColors")
        { }
        public override GH_Exposure Exposure { get { return GH_Exposure.senary; } }
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("Image", "I", "Location/Path of image file (BMP, GIF, EXIF, JPG, PNG and TIFF), or Image, or Mesh (from image)", GH_ParamAccess.item);

            pManager.AddNumberParameter("Threshold", "T", "Threshold for the brightness [0, 1]", GH_ParamAccess.item, 0.5);
            pManager.AddIntegerParameter("Max Pixels Width", "W", "Maximum number of pixels in width  [20, 10000]", GH_ParamAccess.item, 500);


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
            // The slider is added only while the threshold input is unwired. Once it is connected,
            // later solves leave it alone.
            if (Component.Params.Input[slidernumber].SourceCount == 0)
                InputTools.Slider(ref Component, ref GrasshopperDocument, slidernumber, yposition: 11, min: 0, max: 1, digits: 3, value: 0.5);
            double threshold = 0.5;
            DA.GetData(1, ref threshold);
            // Clamp to [0.001, 0.999], so an input of 0 becomes 0.001 and an input of 1 becomes
            // 0.999.
            threshold = Math.Max(0.001, Math.Min(0.999, threshold));
            int maxpixelswidth = 500;
            DA.GetData(2, ref maxpixelswidth);
            // Clamp to [50, 10000]. A wired value of 20 is raised to 50.
            maxpixelswidth = Math.Max(50, Math.Min(10000, maxpixelswidth));




            float ratio = 1;
            // Resize only when the image is wider than the limit. A 1000-pixel-wide image with
            // limit 500 gives ratio 0.5 and is scaled by that factor. Narrower images keep ratio
            // 1.
            if (image.Width > maxpixelswidth)
            {
                ratio = maxpixelswidth / (float)image.Width;
                image = (Bitmap)ELDEREX.ImageTools.ResizeImage(image, ratio);
            }
            //Process
            bool[,] pixels = ImageThinner2.ThinningImage(image, threshold);

            // The bitmap output shows the thinned grid at the size of the possibly resized image.
            DA.SetData(0, ELDEREX.Tools.BoolsToBitmap(pixels));
            // Line and point conversion is shared with ImageThinner1, so the two components differ
            // only in the thinning call.
            List<GH_Line> lines = ImageThinner1.Bool2ListOfLines(pixels);
            DA.SetDataList(1, lines);

            List<GH_Point> points = ImageThinner1.Bool2ListOfPoints(pixels);
            DA.SetDataList(2, points);


            // Ratio is 1 when no resize happened, and otherwise the factor applied above.
            DA.SetData(3, ratio);


        }





        protected override System.Drawing.Bitmap Icon
        {
            get { return Properties.Resources.ImageThinner2Component; }
        }

        public override Guid ComponentGuid
        {
            get { return new Guid("DD889CFC-8C19-41B4-8751-DC5BC9FFD1B1"); }
        }
    }
}
