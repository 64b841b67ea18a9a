using System.Collections.Generic;
using System.Drawing;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;

namespace ELDEREX
{
    /// <summary>Skeleton of the dark parts of an image by Zhang-Suen thinning, and its pixels as points and lines.</summary>
    public static class ImageThinner1
    {
        // Pixels [x, y] darker than the threshold (brightness in [0, 1]).
        internal static bool[,] Dark(Image image, double threshold)
        {
            var bitmap = image as Bitmap ?? new Bitmap(image);
            var pixels = new bool[bitmap.Width, bitmap.Height];
            for (var x = 0; x < bitmap.Width; x++)
            {
                for (var y = 0; y < bitmap.Height; y++)
                {
                    pixels[x, y] = bitmap.GetPixel(x, y).GetBrightness() < threshold;
                }
            }
            return pixels;
        }

        // Zhang-Suen: two sub-iterations peel the border pixels that have 2 to 6 neighbours, one 0-to-1 transition
        // around them and no N-E-S (then N-E-W...) corner, until nothing changes; pixels outside the image are off.
        internal static bool[,] ZhangSuen(bool[,] pixels)
        {
            int width = pixels.GetLength(0), height = pixels.GetLength(1);
            var p = (bool[,])pixels.Clone();
            bool On(int x, int y) => x >= 0 && y >= 0 && x < width && y < height && p[x, y];
            var changed = true;
            var removed = new List<(int, int)>();
            while (changed)
            {
                changed = false;
                for (var step = 0; step < 2; step++)
                {
                    removed.Clear();
                    for (var x = 0; x < width; x++)
                    {
                        for (var y = 0; y < height; y++)
                        {
                            if (!p[x, y])
                            {
                                continue;
                            }
                            // P2..P9 clockwise from north
                            var n = new[] { On(x, y - 1), On(x + 1, y - 1), On(x + 1, y), On(x + 1, y + 1), On(x, y + 1), On(x - 1, y + 1), On(x - 1, y), On(x - 1, y - 1) };
                            int count = 0, transitions = 0;
                            for (var i = 0; i < 8; i++)
                            {
                                count += n[i] ? 1 : 0;
                                transitions += !n[i] && n[(i + 1) % 8] ? 1 : 0;
                            }
                            if (count < 2 || count > 6 || transitions != 1)
                            {
                                continue;
                            }
                            var first = step == 0 ? n[0] && n[2] && n[4] : n[0] && n[2] && n[6];
                            var second = step == 0 ? n[2] && n[4] && n[6] : n[0] && n[4] && n[6];
                            if (!first && !second)
                            {
                                removed.Add((x, y));
                            }
                        }
                    }
                    foreach (var (x, y) in removed)
                    {
                        p[x, y] = false;
                    }
                    changed |= removed.Count > 0;
                }
            }
            return p;
        }

        // The one pixel wide skeleton of the pixels darker than the threshold.
        public static bool[,] Image2BoolBrightness(Image image, double threshold) => ZhangSuen(Dark(image, threshold));

        // Pixel (x, y) at (x, height - 1 - y), as the image meshes.
        private static Point3d At(bool[,] pixels, int x, int y) => new Point3d(x, pixels.GetLength(1) - 1 - y, 0);

        // Lines between neighbouring pixels that are on; a diagonal only where no pixel on its side joins them already.
        public static List<GH_Line> Bool2ListOfLines(bool[,] pixels)
        {
            int width = pixels.GetLength(0), height = pixels.GetLength(1);
            bool On(int x, int y) => x >= 0 && y >= 0 && x < width && y < height && pixels[x, y];
            var lines = new List<GH_Line>();
            for (var y = 0; y < height; y++)
            {
                for (var x = 0; x < width; x++)
                {
                    if (!pixels[x, y])
                    {
                        continue;
                    }
                    var from = At(pixels, x, y);
                    if (On(x + 1, y)) lines.Add(new GH_Line(new Line(from, At(pixels, x + 1, y))));
                    if (On(x, y + 1)) lines.Add(new GH_Line(new Line(from, At(pixels, x, y + 1))));
                    if (On(x + 1, y + 1) && !On(x + 1, y) && !On(x, y + 1)) lines.Add(new GH_Line(new Line(from, At(pixels, x + 1, y + 1))));
                    if (On(x - 1, y + 1) && !On(x - 1, y) && !On(x, y + 1)) lines.Add(new GH_Line(new Line(from, At(pixels, x - 1, y + 1))));
                }
            }
            return lines;
        }

        public static List<GH_Point> Bool2ListOfPoints(bool[,] pixels)
        {
            var points = new List<GH_Point>();
            for (var y = 0; y < pixels.GetLength(1); y++)
            {
                for (var x = 0; x < pixels.GetLength(0); x++)
                {
                    if (pixels[x, y])
                    {
                        points.Add(new GH_Point(At(pixels, x, y)));
                    }
                }
            }
            return points;
        }
    }
}
