/*
 * Converts an image input into an image output, a colored mesh, a bounding rectangle and the pixel
 * dimensions. The shared helper turns the input into an Image. The flag then picks between the
 * vertex-colored and the face-colored mesh builder. The rectangle and the sizes are read directly
 * from the image.
 */
using System;
using System.Linq;
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;
using Rhino.Geometry.Intersect;
using System.Drawing;
using Grasshopper.GUI.Canvas;
using ELDEREX;

namespace Nautilus.ImageColors

{ 
    public class ImageFromObjectComponent : GH_Component
    {
      
        public ImageFromObjectComponent()
          : base("Image From Object", "ObjToImg",
              "Open an image from a file, or an image or a colored rectangular mesh, transform it to a mesh with colors on faces or vertex",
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
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Img", "I", "Image", GH_ParamAccess.item);
            pManager.AddMeshParameter("Mesh", "M", "Image as a colored mesh", GH_ParamAccess.item);
            pManager.AddRectangleParameter("Cell", "C", "Rectangle representing the border of the image", GH_ParamAccess.item);
            pManager.AddIntegerParameter("Width", "W", "Image Width", GH_ParamAccess.item);
            pManager.AddIntegerParameter("Height", "H", "Image Height", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            IGH_Goo objectIn = null ;
            // Without an image input nothing is output; the vertex-color flag defaults to true.
            if(! DA.GetData(0, ref objectIn)) { return; };

            bool colVertex=true;
            DA.GetData(1, ref colVertex);


 
        

            Image im = null;
            string err = null;
            // Conversion errors become an error message and stop the solve, so none of the five
            // outputs are set.
            if (! ELDEREX.Tools.ObjectToImage(objectIn, ref im, ref err))
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, err);
                return; 
            }

            // The converted image is output as it is, without resizing.
            DA.SetData(0, im );

            // Both branches set output 1, and only the coloring target differs: vertex colors when
            // true, face colors when false.
            if (colVertex)
                DA.SetData(1, ELDEREX.MeshTools.ImageToMesh(im));
            else
                DA.SetData(1, ELDEREX.MeshTools.ImageToMeshColorOnFace(im));

            // The rectangle spans Width-1 by Height-1 from the world origin. A 100×50 image gives
            // a 99 by 49 rectangle, one unit per step between the first and last pixel.
            DA.SetData(2, new Rhino.Geometry.Rectangle3d (Plane.WorldXY , im.Width-1, im.Height-1 ));
            DA.SetData(3, im.Width);
            DA.SetData(4, im.Height);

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
            get { return new Guid("10EBC0A3-A00A-4BE8-A3FA-08A680A4F2DD"); }
        }
    }
}
