/*
 * Writes a list of colors into a one-pixel-thick PNG strip in the system temp folder and outputs
 * the file's path. The Width flag decides the orientation: a row of pixels when true, a column
 * when false. There is one pixel per color, in list order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;
using System.Drawing;
using System.Drawing.Imaging;

namespace Nautilus.ImageColors
{
    public class ColorsToOnePixelImageComponent1 : GH_Component
    {

        public ColorsToOnePixelImageComponent1()
          : base("Colors to Band Image", "ColText",
              "Transform a list of colors to a one pixel Width/Height PNG image written in temp file",
              "Nautilus", "ImageColors")
        {
        }

        public override GH_Exposure Exposure
        {
            get { return GH_Exposure.secondary; }
        }

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddColourParameter("Colors", "C", "List of colors", GH_ParamAccess.list);
            pManager.AddBooleanParameter("Width", "Width", "If true on width, if false on height", GH_ParamAccess.item, true);
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {

            pManager.AddTextParameter("FilePath", "F", "FilePath of the image in temp folder", GH_ParamAccess.item );
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            List<Color> vColor = new List<Color>();
            DA.GetDataList(0, vColor);
            bool width= true;
            DA.GetData(1, ref width);

            int w = 1;
            int h = 1;
            // The strip length equals the color count. Five colors with width true give a 5×1
            // bitmap, and with width false a 1×5 bitmap.
            if(width) { w = vColor.Count; } else { h= vColor.Count; };
            // The 32-bit ARGB format keeps each color's alpha channel in the saved PNG.
            Bitmap im = new Bitmap(w, h, PixelFormat.Format32bppArgb);

            if(width)
            {
                for (int i = 0; i < w; i++)
                {
                    im.SetPixel(i, 0, vColor[i]); 

                }

            }
            else
            {
                for (int i = 0; i < h; i++)
                {
                    im.SetPixel(0, i, vColor[i]);

                }
            }



            // The file name comes from the shared naming helper, called with this component and
            // 16. ChangeExtension ensures the path ends in .png.
            string filePath= Path.ChangeExtension(Path.Combine(Path.GetTempPath(), ELDEREX.Tools.NautilusComponentFilename(this, 16)+".png"), ".png");
            im.Save(filePath);

            DA.SetData(0, filePath);

            // Disposing after Save releases the bitmap's memory. The written file remains, and it
            // is what the path output refers to.
            im.Dispose ();

        }
        protected override System.Drawing.Bitmap Icon
        {
            get
            {

                return Properties.Resources.ColorsToOnePixelImageComponent;
            }
        }
        public override Guid ComponentGuid
        {
            get { return new Guid("4CFD9E9E-55A1-46C1-9E6E-A987D07D7891"); }
        }
    }
}
