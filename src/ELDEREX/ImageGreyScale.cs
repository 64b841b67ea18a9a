using System;
using System.Drawing;

namespace ELDEREX
{
    /// <summary>An image as grey values (brightness in [0, 1], [x, y] from the top left).</summary>
    public class ImageGreyScale
    {
        private readonly double[,] grey;

        public ImageGreyScale(Image image)
        {
            var bitmap = image as Bitmap ?? new Bitmap(image);
            grey = new double[bitmap.Width, bitmap.Height];
            for (var x = 0; x < bitmap.Width; x++)
            {
                for (var y = 0; y < bitmap.Height; y++)
                {
                    grey[x, y] = bitmap.GetPixel(x, y).GetBrightness();
                }
            }
        }

        // Black becomes white and white black.
        public void Invert()
        {
            for (var x = 0; x < grey.GetLength(0); x++)
            {
                for (var y = 0; y < grey.GetLength(1); y++)
                {
                    grey[x, y] = 1 - grey[x, y];
                }
            }
        }

        public Image ToImage()
        {
            var bitmap = new Bitmap(grey.GetLength(0), grey.GetLength(1));
            for (var x = 0; x < bitmap.Width; x++)
            {
                for (var y = 0; y < bitmap.Height; y++)
                {
                    var v = (int)Math.Round(255 * grey[x, y]);
                    bitmap.SetPixel(x, y, Color.FromArgb(v, v, v));
                }
            }
            return bitmap;
        }
    }
}
