/*
 * Converts an image input into an image, a colored mesh, a bounding rectangle and pixel
 * dimensions, after passing the image through a size limiter. The maximum width and height are
 * clamped to [2, 3000]. The converted image is then resized by the shared helper, which gets those
 * limits and the upscale flag. Every output comes from the resized image rather than the original,
 * including the mesh, the rectangle and the reported sizes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;

namespace Nautilus.ImageColors
{ 
    public class ImageFromObjectLimitSizeComponent : GH_Component
    {
      
        public ImageFromObjectLimitSizeComponent()
          : base("Image From Object Limit", "ObjToImgLimit",
              "Open an image from a file, or an image or a colored rectangular mesh, resize it if it is bigger than a threshold transform it to a mesh with colors on faces or vertex",
              "Nautilus", "ImageColors")
        {
        }

        public override GH_Exposure Exposure
        {
            get { return GH_Exposure.secondary; }
        }

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("Image", "Img", "Location/Path of image file (BMP, GIF, EXIF, JPG, PNG and TIFF), or Image, or Mesh (from image)", GH_ParamAccess.item);
            pManager.AddBooleanParameter("Color on Vertex", "Cv", "If true colors on vertex, if false color on faces", GH_ParamAccess.item, true);
            pManager.AddIntegerParameter("MaxWidth", "MW", "Maximum number of pixels in Width  [2, 3000]", GH_ParamAccess.item, 500);
            pManager.AddIntegerParameter("MaxHeight", "MH", "Maximum number of pixels in  Height  [2, 3000]", GH_ParamAccess.item, 500);
            pManager.AddBooleanParameter("UpScale", "US", "If true image that is less than the size will be scaled to the threshold", GH_ParamAccess.item, true);
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Img", "I", "Image Resized if necessary", GH_ParamAccess.item);
            pManager.AddMeshParameter("Mesh", "M", "Image as a colored mesh", GH_ParamAccess.item);
            pManager.AddRectangleParameter("Cell", "C", "Rectangle representing the border of the image", GH_ParamAccess.item);
            pManager.AddIntegerParameter("Width", "W", "Image Width", GH_ParamAccess.item);
            pManager.AddIntegerParameter("Height", "H", "Image Height", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            IGH_Goo objectIn = null ;
            if(! DA.GetData(0, ref objectIn)) { return; };

            bool colVertex=true;
            DA.GetData(1, ref colVertex);

            int maxWidth = 500;
            DA.GetData(2, ref maxWidth);
            // Limits are clamped rather than rejected: 0 becomes 2 and 5000 becomes 3000, so the
            // resize helper always receives values in [2, 3000].
            if (maxWidth < 2) { maxWidth = 2; };
            if (maxWidth > 3000) { maxWidth = 3000; };
            int maxHeight = 500;
            DA.GetData(3, ref maxHeight);
            if (maxHeight < 2) { maxHeight = 2; };
            if (maxHeight > 3000) { maxHeight = 3000; };

            // The upscale flag is forwarded unchanged, and the resize helper decides whether a
            // smaller image grows.
            bool upsale = true;
            DA.GetData(4, ref upsale);
        

            Image im = null;
            string err = null;
            // A failed conversion reports the helper's error and stops the solve before any
            // resize.
            if (! ELDEREX.Tools.ObjectToImage(objectIn, ref im, ref err))
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, err);
                return; 
            }

            // All later outputs use resizedIm; the original im is never output.
            Image resizedIm = ELDEREX.ImageTools.ResizeImage(im, maxWidth, maxHeight, upsale);


            DA.SetData(0, resizedIm);

            // The mesh is built from the resized image, so its resolution follows the limits
            // rather than the source image.
            if (colVertex)
                DA.SetData(1, ELDEREX.MeshTools.ImageToMesh(resizedIm));
            else
                DA.SetData(1, ELDEREX.MeshTools.ImageToMeshColorOnFace(resizedIm));

            // The rectangle and the sizes also come from the resized image. A result 500 pixels
            // wide and 300 high gives a 499 by 299 rectangle and outputs 500 and 300.
            DA.SetData(2, new Rectangle3d (Plane.WorldXY , resizedIm.Width-1, resizedIm.Height-1 ));
            DA.SetData(3, resizedIm.Width);
            DA.SetData(4, resizedIm.Height);

        }
        protected override System.Drawing.Bitmap Icon
        {
            get
            {

                return Properties.Resources.ObjectToImage;
            }
        }
        public override Guid ComponentGuid
        {
            get { return new Guid("4E7CF646-E952-4905-B293-5589E8495096"); }
        }
    }
}
