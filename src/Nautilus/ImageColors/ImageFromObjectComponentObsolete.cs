/*
 * Hidden Grasshopper component that resolves a file path, an image or a colored mesh to an image
 * through Tools.ObjectToImage. It outputs that result five ways: the image, a vertex-colored mesh
 * from MeshTools.ImageToMesh, a border rectangle, and the pixel width and height.
 */
using System;
using Grasshopper.Kernel;
using System.Drawing;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;

namespace Nautilus
{
    public class ImageFromObjectComponentObsolete : GH_Component
    {
        public ImageFromObjectComponentObsolete()
                    : base("Image From Object", "ObjToImg",
          "Open an image from a file, or an image or a colored rectangular mesh",
          "Nautilus", "ImageColors")
        { }
        /// <summary>
        /// Hidden exposure keeps the component off the toolbar, while definitions that already use
        /// it still load.
        /// </summary>
        public override GH_Exposure Exposure { get { return GH_Exposure.hidden; } }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("I", "Image", "Location/Path of image file (BMP, GIF, EXIF, JPG, PNG and TIFF), or Image, or Mesh (from image)", GH_ParamAccess.item);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Img", "I", "Image", GH_ParamAccess.item);
            pManager.AddMeshParameter("Mesh", "M", "Image as a colored mesh", GH_ParamAccess.item);
            pManager.AddRectangleParameter("Cell", "C", "Rectangle representing the border of the image", GH_ParamAccess.item);
            pManager.AddIntegerParameter("Width", "W", "Image Width", GH_ParamAccess.item);
            pManager.AddIntegerParameter("Height", "H", "Image Height", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            IGH_Goo goo = null;
            if (!DA.GetData(0, ref goo)) return;
            Image image = null;
            string error = "";
            // On failure the helper's error text becomes the component error, and none of the five
            // outputs is set.
            if (!ELDEREX.Tools.ObjectToImage(goo, ref image, ref error))
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, error);
                return;
            }

            //Output
            DA.SetData(0, image);
            // The mesh is rebuilt from the image even when the input was already a mesh.
            DA.SetData(1, ELDEREX.MeshTools.ImageToMesh(image));

            // The rectangle spans Width - 1 by Height - 1 on the world XY plane. A 100 by 50 image
            // gives a 99 by 49 rectangle, measured from the first pixel index to the last along
            // each axis.
            DA.SetData(2, new Rectangle3d(Plane.WorldXY, image.Width - 1, image.Height - 1));
            DA.SetData(3, image.Width);
            DA.SetData(4, image.Height);

        }

        protected override System.Drawing.Bitmap Icon
        {
            get { return Properties.Resources.ObjectToImage; }
        }

        public override Guid ComponentGuid
        {
            get { return new Guid("B3709338-464D-45F2-A324-B7026D13BDC1"); }
        }
    }
}
