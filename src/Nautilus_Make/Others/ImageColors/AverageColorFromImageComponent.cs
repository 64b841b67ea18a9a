/*
 * Reduces an image input to a single average color. The input is converted by the shared
 * object-to-image helper. The resulting image is cast to Bitmap, and the averaging helper computes
 * the color from it.
 */
using System;
using System.Linq;
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;
using Rhino.Geometry.Intersect;
using System.Drawing;

namespace Nautilus.ImageColors
{
    public class AverageColorFromImageComponent : GH_Component
    {

        public AverageColorFromImageComponent()
          : base("AverageColor", "AvrgColor",
              "Calculate the average color of an image, from https://stackoverflow.com/questions/1068373/how-to-calculate-the-average-rgb-color-values-of-a-bitmap",
              "Nautilus", "ImageColors")
        {
        }

        public override GH_Exposure Exposure
        {
            get { return GH_Exposure.senary; }
        }

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("Image", "I", "Location/Path of image file (BMP, GIF, EXIF, JPG, PNG and TIFF), or Image, or Mesh (from image)", GH_ParamAccess.item);
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {

            pManager.AddColourParameter("AvgCol", "C", "Average Color", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            IGH_Goo objectIn = null ;
            // The component stops without output when nothing is connected or the input holds no
            // data.
            if(! DA.GetData(0, ref objectIn)) { return; };



            Image im = null;
            string err = null;
            // A failed conversion reports the helper's error text and ends the solve before any
            // cast is attempted.
            if (! ELDEREX.Tools.ObjectToImage(objectIn, ref im, ref err))
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, err);
                return; 
            }

            // The cast requires the converted Image to be a Bitmap instance. The averaged color is
            // written as output 0.
            DA.SetData(0, ELDEREX.ImageTools.AverageColorFromBitmap((Bitmap)im));
        }
        protected override System.Drawing.Bitmap Icon
        {
            get
            {

                return Properties.Resources.MeanColor;
            }
        }
        public override Guid ComponentGuid
        {
            get { return new Guid("1821BEC9-A929-4FD9-A892-C15826138099"); }
        }
    }
}
