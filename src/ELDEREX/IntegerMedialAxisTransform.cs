using System;
using System.Drawing;

namespace ELDEREX
{
    /// <summary>
    /// Skeleton of the dark parts of an image by the integer medial axis (Hesselink and Roerdink): an exact feature
    /// transform (the nearest background pixel of each pixel, in linear time) and, for each pair of neighbouring
    /// foreground pixels whose nearest background pixels lie far enough apart, the one nearer to their bisector.
    /// </summary>
    public static class IntegerMedialAxisTransform
    {
        // How far apart the two feature points must be (squared distance d2, r the distance to the boundary):
        // none d2 > 1, constant d2 > 4, linear d > r, square root d2 > 4 r.
        public enum PruningType
        {
            PRUNINGTYPE_NONE,
            PRUNINGTYPE_CONSTANT,
            PRUNINGTYPE_LINEAR,
            PRUNINGTYPE_SQUAREROOT
        }

        public static bool[,] ComputeSkeleton(Image image, double threshold, PruningType pruning)
        {
            var dark = ImageThinner1.Dark(image, threshold);
            int width = dark.GetLength(0), height = dark.GetLength(1);
            var (fx, fy) = FeatureTransform(dark);
            var skeleton = new bool[width, height];
            for (var x = 0; x < width; x++)
            {
                for (var y = 0; y < height; y++)
                {
                    if (!dark[x, y])
                    {
                        continue;
                    }
                    if (x + 1 < width && dark[x + 1, y]) Compare(x, y, x + 1, y);
                    if (y + 1 < height && dark[x, y + 1]) Compare(x, y, x, y + 1);
                }
            }
            return skeleton;

            void Compare(int px, int py, int qx, int qy)
            {
                if (fx[px, py] == int.MinValue || fx[qx, qy] == int.MinValue)
                {
                    return;
                }
                double ax = fx[px, py], ay = fy[px, py], bx = fx[qx, qy], by = fy[qx, qy];
                var d2 = (ax - bx) * (ax - bx) + (ay - by) * (ay - by);
                var r2 = Math.Min((px - ax) * (px - ax) + (py - ay) * (py - ay), (qx - bx) * (qx - bx) + (qy - by) * (qy - by));
                var keep = pruning switch
                {
                    PruningType.PRUNINGTYPE_CONSTANT => d2 > 4,
                    PruningType.PRUNINGTYPE_LINEAR => d2 > r2,
                    PruningType.PRUNINGTYPE_SQUAREROOT => d2 > 4 * Math.Sqrt(r2),
                    _ => d2 > 1
                };
                if (!keep)
                {
                    return;
                }
                // |m - a|^2 - |m - b|^2 is 0 on the bisector
                double Side(double mx, double my) => Math.Abs((mx - ax) * (mx - ax) + (my - ay) * (my - ay) - (mx - bx) * (mx - bx) - (my - by) * (my - by));
                if (Side(px, py) <= Side(qx, qy))
                {
                    skeleton[px, py] = true;
                }
                else
                {
                    skeleton[qx, qy] = true;
                }
            }
        }

        // Nearest background pixel of every pixel (int.MinValue without background): per column the nearest in the
        // column, then per row the lower envelope of the parabolas (x - i)^2 + g(i)^2.
        private static (int[,] X, int[,] Y) FeatureTransform(bool[,] foreground)
        {
            int width = foreground.GetLength(0), height = foreground.GetLength(1);
            var columnY = new int[width, height];
            for (var x = 0; x < width; x++)
            {
                var last = int.MinValue;
                for (var y = 0; y < height; y++)
                {
                    last = foreground[x, y] ? last : y;
                    columnY[x, y] = last;
                }
                last = int.MinValue;
                for (var y = height - 1; y >= 0; y--)
                {
                    last = foreground[x, y] ? last : y;
                    if (last != int.MinValue && (columnY[x, y] == int.MinValue || last - y < y - columnY[x, y]))
                    {
                        columnY[x, y] = last;
                    }
                }
            }
            var fx = new int[width, height];
            var fy = new int[width, height];
            var sites = new int[width];
            var starts = new double[width + 1];
            for (var y = 0; y < height; y++)
            {
                double G(int i) => columnY[i, y] == int.MinValue ? double.PositiveInfinity : (double)(columnY[i, y] - y) * (columnY[i, y] - y);
                var k = -1;
                for (var i = 0; i < width; i++)
                {
                    if (double.IsInfinity(G(i)))
                    {
                        continue;
                    }
                    while (k >= 0)
                    {
                        var s = ((G(i) + i * i) - (G(sites[k]) + sites[k] * sites[k])) / (2.0 * (i - sites[k]));
                        if (s > starts[k])
                        {
                            break;
                        }
                        k--;
                    }
                    k++;
                    sites[k] = i;
                    starts[k] = k == 0 ? double.NegativeInfinity : ((G(i) + i * i) - (G(sites[k - 1]) + sites[k - 1] * sites[k - 1])) / (2.0 * (i - sites[k - 1]));
                }
                var j = 0;
                for (var x = 0; x < width; x++)
                {
                    if (k < 0)
                    {
                        fx[x, y] = fy[x, y] = int.MinValue;
                        continue;
                    }
                    while (j < k && starts[j + 1] <= x)
                    {
                        j++;
                    }
                    fx[x, y] = sites[j];
                    fy[x, y] = columnY[sites[j], y];
                }
            }
            return (fx, fy);
        }
    }
}
