using System;
using System.Collections.Generic;
using System.Drawing;
using Rhino.Geometry;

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

        public int GetWidth() => grey.GetLength(0);

        // Stretches the grey values so that the darkest becomes 0 and the lightest 1 (nothing when all are alike).
        public void MaximizeContrast()
        {
            double min = double.MaxValue, max = double.MinValue;
            foreach (var g in grey)
            {
                min = Math.Min(min, g);
                max = Math.Max(max, g);
            }
            if (max - min < 1e-12)
            {
                return;
            }
            for (var x = 0; x < grey.GetLength(0); x++)
            {
                for (var y = 0; y < grey.GetLength(1); y++)
                {
                    grey[x, y] = (grey[x, y] - min) / (max - min);
                }
            }
        }

        // The grey image as a mesh, one vertex per pixel, pixel (x, y) at (x, height - 1 - y) (as MeshTools.ImageToMesh).
        public Mesh GetMesh() => MeshTools.ImageToMesh(ToImage());

        // Circles whose radius goes from radiusBlack on black to radiusWhite on white, in the units of GetMesh (one
        // per pixel). Each pixel gets max random tries in its square; a try is kept when no kept centre is nearer than
        // its radius divided by division (so with division 1 no circle holds another's centre, with more they overlap).
        public List<Circle> OverPopulateGradiant(double radiusBlack, double radiusWhite, double division, int max, int seed)
        {
            var random = new Random(seed);
            int width = grey.GetLength(0), height = grey.GetLength(1);
            division = Math.Max(division, 1e-9);
            var cell = Math.Max(Math.Max(radiusBlack, radiusWhite) / division, 0.5);
            var grid = new Dictionary<(int, int), List<Point3d>>();
            var circles = new List<Circle>();
            for (var y = 0; y < height; y++)
            {
                for (var x = 0; x < width; x++)
                {
                    for (var k = 0; k < max; k++)
                    {
                        var p = new Point3d(x + random.NextDouble() - 0.5, height - 1 - y + random.NextDouble() - 0.5, 0);
                        var radius = radiusBlack + (radiusWhite - radiusBlack) * grey[x, y];
                        var spacing = radius / division;
                        int cx = (int)Math.Floor(p.X / cell), cy = (int)Math.Floor(p.Y / cell), reach = (int)Math.Ceiling(spacing / cell);
                        var free = true;
                        for (var i = cx - reach; i <= cx + reach && free; i++)
                        {
                            for (var j = cy - reach; j <= cy + reach && free; j++)
                            {
                                if (grid.TryGetValue((i, j), out var near))
                                {
                                    foreach (var q in near)
                                    {
                                        if (p.DistanceToSquared(q) < spacing * spacing)
                                        {
                                            free = false;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        if (!free)
                        {
                            continue;
                        }
                        if (!grid.TryGetValue((cx, cy), out var list))
                        {
                            grid[(cx, cy)] = list = new List<Point3d>();
                        }
                        list.Add(p);
                        circles.Add(new Circle(p, radius));
                    }
                }
            }
            return circles;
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
