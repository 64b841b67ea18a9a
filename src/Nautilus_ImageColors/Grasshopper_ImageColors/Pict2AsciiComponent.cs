/*
 * Converts an image into ASCII art by shrinking it to a requested character width and mapping each
 * pixel's brightness to a character. The input is first turned into a System.Drawing image, then
 * rescaled so one pixel becomes one character. The resized bitmap is walked row by row to build
 * three outputs in step: the full text sheet, one point per character and the characters
 * themselves. The point list and the character list share indices, so item k of each describes the
 * same character.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;

using GH_IO.Serialization;

using ELDEREX;

namespace Nautilus
{
    public class Pict2AsciiComponent : GH_Component
    {

        #region Constructor
        public Pict2AsciiComponent()
          : base("Pict 2 Ascii", "Pict2Ascii",
              "Convert an image to ASCII characters, convert brigghtness to Ascii character as depicted by Alex Marlow https://ascii-charts.example/dataformats/asciiart/, " +
              "see this https://discourse.mcneel.com/t/what-if-viewports-were-terminals/126461/7,",
              "Nautilus", "ImageColors")
        {
        }
        #endregion

        #region Properties

        public override GH_Exposure Exposure => GH_Exposure.secondary;
        #endregion Properties

        #region Inputs and Outputs
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("I", "Image", "Location/Path of image file (BMP, GIF, EXIF, JPG, PNG and TIFF), or Image, or Mesh (from image)", GH_ParamAccess.item);
            pManager.AddBooleanParameter("Steps", "S", "If true 70 chars or 10 chars if false", GH_ParamAccess.item, true);
            pManager.AddIntegerParameter("Pixels", "P", "Pixels in Width", GH_ParamAccess.item, 200);
            pManager.AddNumberParameter("Ratio", "R", "Ratio to squeeze a bit the bitmap in order to adapt the output", GH_ParamAccess.item, 1.0);
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddTextParameter("Sheet", "S", "Complete sheet of text", GH_ParamAccess.item);
            pManager.AddPointParameter("Locations", "L", "List opositions of chars", GH_ParamAccess.list);
            pManager.AddTextParameter("Text", "T", "List of chars", GH_ParamAccess.list);
        }
        #endregion

        #region Methods To Solve
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            IGH_Goo oimg = null;
            // Without an image input the component produces nothing; a conversion failure is
            // reported as an error using the message filled in by the helper.
            if (!DA.GetData(0, ref oimg))
                return;

            System.Drawing.Image img = null;
            string message = "";
            if (!Tools.ObjectToImage(oimg, ref img, ref message))
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, message);
                return; //something wrong
            }


            bool steps = true;
            DA.GetData(1, ref steps);

            int iwidth = 200;
            DA.GetData(2, ref iwidth);

            double ratio = 1.0;
            DA.GetData(3, ref ratio);

            // Horizontal scale that makes the resized width equal the requested character count,
            // e.g. 200 characters from an 800-pixel image gives 0.25.
            float factor = (float)iwidth / (float)img.Width;
            // The vertical scale is the horizontal one times the ratio, so a ratio below 1
            // squeezes rows to offset characters being taller than wide. The result is wrapped in
            // a Bitmap so GetPixel can be used below.
            Bitmap imgreal = new Bitmap(ImageTools.ResizeImage(img, factor, factor * (float)ratio));


            List<string> sl = new List<string>();
            List<Point3d> pts = new List<Point3d>();


            var txt = new System.Text.StringBuilder();
            // Rows are the outer loop, so the sheet, the points and the characters all follow
            // reading order: left to right, then top to bottom.
            for (int ih = 0; ih < imgreal.Height; ih++)
            {
                for (int iw = 0; iw < imgreal.Width; iw++)
                {
                    // GetBrightness gives a value from 0 to 1, which the TextTools mappings turn
                    // into a character.
                    double v = imgreal.GetPixel(iw, ih).GetBrightness();
                    char c = TextTools.GreyScaleToChar10(v);
                    // Steps true selects the 70-character scale and overrides the 10-character
                    // result.
                    if (steps) c = TextTools.GreyScaleToChar70(v);
                    txt.Append(c);
                    sl.Add(c.ToString());
                    // Y is flipped so the image's top row gets the largest Y and the points appear
                    // upright in Rhino, e.g. with 50 rows, row 0 sits at Y = 49 and row 49 at Y =
                    // 0.
                    pts.Add(new Point3d(iw, imgreal.Height - 1 - ih, 0));
                }
                // Ending each row with a line break keeps the sheet in the image's shape when
                // shown as text.
                txt.AppendLine();
            }
            DA.SetData(0, txt.ToString());
            DA.SetDataList(1, pts);
            DA.SetDataList(2, sl);
        }
        #endregion

        #region (Nautilus Icon & Guid)
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Nautilus.Properties.Resources.PictToAscii;
            }
        }

        public override Guid ComponentGuid
        {
            get { return new Guid("1B4076F0-E550-4C51-B637-A8B435E510A3"); }
        }
        #endregion
    }
}
