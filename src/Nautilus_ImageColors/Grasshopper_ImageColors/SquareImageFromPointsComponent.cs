/*
 * Turns a list of points whose X, Y and Z lie in [-1, 1] into a square RGB PNG saved in the temp
 * folder, and outputs its path. The point count must be a perfect square n * n. Point k becomes
 * the pixel at column k % n and row k / n, and its coordinates become the red, green and blue
 * values. A count that is not a perfect square leaves the output empty.
 */
using System;
using System.Collections.Generic;

using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

using Grasshopper.Kernel;
using Rhino.Geometry;

using ELDEREX;

namespace Nautilus
{
    public class SquareImageFromPointsComponent : GH_Component
    {

        #region Constructor
        public SquareImageFromPointsComponent()
          : base("Colors from Points to Square Image", "PtImg",
              "Transform a list of points in [-1 1][-1 1][-1 1] to a square PNG image written in temp file",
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
            pManager.AddPointParameter("Colors Points", "P", "List of Points representing colors values between [-1 1], number of values is square f an integer Count = n * n", GH_ParamAccess.list);
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddTextParameter("FilePath", "F", "FilePath of the image in temp folder", GH_ParamAccess.item);

        }
        #endregion

        #region Methods To Solve
        protected override void SolveInstance(IGH_DataAccess DA)
        {

            List<Point3d> colors = new List<Point3d>();
            DA.GetDataList(0, colors);


            // The small 0.001 keeps a perfect square from truncating one below its root, e.g. 16
            // gives sqrt(16.001) ≈ 4.0001, which becomes 4. For 15 the root is 3, and since 3 * 3
            // ≠ 15 no image is made.
            int squareSize = (int) System.Math.Sqrt(colors.Count+0.001);


            if (squareSize * squareSize == colors.Count)
            {
                Bitmap img = new Bitmap(squareSize, squareSize, PixelFormat.Format32bppArgb);

                int index = 0;
                // i is the row (pixel Y) and j the column (pixel X), so points fill the image in
                // reading order.
                for (int i=0; i < squareSize; i++)
                    for (int j = 0; j < squareSize; j++)
                    {
                        // Maps [-1, 1] to colour bytes: -1 gives 0, 0 gives 128, and 1 gives 256,
                        // which is capped to 255. Only the upper end is capped, and Color.FromArgb
                        // throws for a negative component, so coordinates must stay at or above
                        // -1.
                        int r = (int) System.Math.Min(255, (colors[index].X + 1.0) * 128.0);
                        int g = (int)System.Math.Min(255, (colors[index].Y + 1.0) * 128.0);
                        int b = (int)System.Math.Min(255, (colors[index].Z + 1.0) * 128.0);
                        img.SetPixel(j, i, Color.FromArgb(r, g, b));

                        index = (index + 1) % colors.Count;
                    }

                // ChangeExtension guarantees the saved file name ends in .png whatever the
                // generated base name contains.
                string path = Path.ChangeExtension(Path.Combine(Path.GetTempPath(), Tools.NautilusComponentFilename(this, 10) + ".png"), ".png");


                img.Save(path);


                DA.SetData(0, path);

                // The bitmap is released only after saving, because Save needs its pixels.
                img.Dispose();
            }
        }
        #endregion

        #region (Nautilus Icon & Guid)
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Nautilus.Properties.Resources.PointsToSquareImageComponent;
            }
        }

        public override Guid ComponentGuid
        {
            get { return new Guid("8E073FBA-28C5-4C2E-B809-ED33E7BB8509"); }
        }
        #endregion
    }
}
