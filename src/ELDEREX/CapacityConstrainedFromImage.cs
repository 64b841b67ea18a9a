using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using Rhino.Geometry;

namespace ELDEREX
{
    /// <summary>
    /// Stippling by a capacity-constrained Voronoi tessellation (after Balzer, Schlömer and Deussen): the darkness of
    /// the image is drawn as many samples, each point owns the same number of them, pairs of near points swap samples
    /// while that brings each sample nearer to its owner, then the points move to the centroid of their samples, until
    /// nothing swaps, or the number of iterations or the time is spent. Points are in pixels, pixel (x, y) at
    /// (x, height - 1 - y) as MeshTools.ImageToMesh; an image without any dark pixel gives unset points.
    /// </summary>
    public class CapacityConstrainedFromImage
    {
        public Point3d[] seedPoints;

        public CapacityConstrainedFromImage(Image image, int nPoints, int seed, int maxIterations, int maxTime)
        {
            nPoints = Math.Max(1, nPoints);
            seedPoints = Enumerable.Repeat(Point3d.Unset, nPoints).ToArray();
            var bitmap = image as Bitmap ?? new Bitmap(image);
            int width = bitmap.Width, height = bitmap.Height;
            var cumulative = new double[width * height];
            var total = 0.0;
            for (var y = 0; y < height; y++)
            {
                for (var x = 0; x < width; x++)
                {
                    total += 1 - bitmap.GetPixel(x, y).GetBrightness();
                    cumulative[y * width + x] = total;
                }
            }
            if (total <= 1e-9)
            {
                return;
            }

            // samples drawn from the darkness, capacity of each point
            var random = new Random(seed);
            var capacity = Math.Max(4, Math.Min(16, 200000 / nPoints));
            var samples = new (double X, double Y)[capacity * nPoints];
            for (var i = 0; i < samples.Length; i++)
            {
                var pixel = Array.BinarySearch(cumulative, random.NextDouble() * total);
                pixel = pixel < 0 ? ~pixel : pixel;
                pixel = Math.Min(pixel, cumulative.Length - 1);
                samples[i] = (pixel % width + random.NextDouble() - 0.5, height - 1 - pixel / width + random.NextDouble() - 0.5);
            }

            // first cells: consecutive samples along a Z-order curve
            var order = Enumerable.Range(0, samples.Length).OrderBy(i => Morton(samples[i], width, height)).ToArray();
            var cells = Enumerable.Range(0, nPoints).Select(c => order.Skip(c * capacity).Take(capacity).ToList()).ToArray();
            var sites = cells.Select(c => Centroid(c, samples)).ToArray();

            var clock = Stopwatch.StartNew();
            for (var iteration = 0; iteration < maxIterations && clock.Elapsed.TotalSeconds < maxTime; iteration++)
            {
                var swapped = false;
                foreach (var (i, j) in NearPairs(sites, Math.Min(6, nPoints - 1)))
                {
                    swapped |= Swap(cells[i], cells[j], sites[i], sites[j], samples);
                }
                for (var c = 0; c < nPoints; c++)
                {
                    sites[c] = Centroid(cells[c], samples);
                }
                if (!swapped)
                {
                    break;
                }
            }
            seedPoints = sites.Select(s => new Point3d(s.X, s.Y, 0)).ToArray();
        }

        private static long Morton((double X, double Y) p, int width, int height)
        {
            var scale = 65535.0 / Math.Max(width, height);
            long x = (long)Math.Max(0, Math.Min(65535, (p.X + 0.5) * scale)), y = (long)Math.Max(0, Math.Min(65535, (p.Y + 0.5) * scale));
            long code = 0;
            for (var b = 0; b < 16; b++)
            {
                code |= ((x >> b) & 1) << (2 * b) | ((y >> b) & 1) << (2 * b + 1);
            }
            return code;
        }

        private static (double X, double Y) Centroid(List<int> cell, (double X, double Y)[] samples)
        {
            double x = 0, y = 0;
            foreach (var s in cell)
            {
                x += samples[s].X;
                y += samples[s].Y;
            }
            return (x / cell.Count, y / cell.Count);
        }

        private static double Distance2((double X, double Y) a, (double X, double Y) b) => (a.X - b.X) * (a.X - b.X) + (a.Y - b.Y) * (a.Y - b.Y);

        // Each site with its k nearest (on a grid of about one site a cell), every pair once.
        private static IEnumerable<(int, int)> NearPairs((double X, double Y)[] sites, int k)
        {
            double minX = sites.Min(s => s.X), minY = sites.Min(s => s.Y);
            var area = Math.Max((sites.Max(s => s.X) - minX) * (sites.Max(s => s.Y) - minY), 1e-9);
            var size = Math.Max(Math.Sqrt(area / sites.Length) * 1.5, 1e-6);
            var grid = new Dictionary<(int, int), List<int>>();
            (int, int) Key((double X, double Y) s) => ((int)Math.Floor((s.X - minX) / size), (int)Math.Floor((s.Y - minY) / size));
            for (var i = 0; i < sites.Length; i++)
            {
                var key = Key(sites[i]);
                if (!grid.TryGetValue(key, out var list))
                {
                    grid[key] = list = new List<int>();
                }
                list.Add(i);
            }
            var pairs = new HashSet<(int, int)>();
            for (var i = 0; i < sites.Length; i++)
            {
                var (cx, cy) = Key(sites[i]);
                var near = new List<int>();
                for (var reach = 1; near.Count <= k && reach < 64; reach++)
                {
                    near.Clear();
                    for (var x = cx - reach; x <= cx + reach; x++)
                    {
                        for (var y = cy - reach; y <= cy + reach; y++)
                        {
                            if (grid.TryGetValue((x, y), out var list))
                            {
                                near.AddRange(list);
                            }
                        }
                    }
                }
                foreach (var j in near.Where(j => j != i).OrderBy(j => Distance2(sites[i], sites[j])).Take(k))
                {
                    pairs.Add((Math.Min(i, j), Math.Max(i, j)));
                }
            }
            return pairs.OrderBy(p => p.Item1).ThenBy(p => p.Item2);
        }

        // Swaps the samples of a and b that are each nearer the other site, the best first, while the sum of squared
        // distances goes down.
        private static bool Swap(List<int> a, List<int> b, (double X, double Y) siteA, (double X, double Y) siteB, (double X, double Y)[] samples)
        {
            var ha = a.Select((s, n) => (Gain: Distance2(samples[s], siteA) - Distance2(samples[s], siteB), N: n)).OrderByDescending(h => h.Gain).ToList();
            var hb = b.Select((s, n) => (Gain: Distance2(samples[s], siteB) - Distance2(samples[s], siteA), N: n)).OrderByDescending(h => h.Gain).ToList();
            var swapped = false;
            for (var m = 0; m < ha.Count && m < hb.Count && ha[m].Gain + hb[m].Gain > 1e-12; m++)
            {
                var s = a[ha[m].N];
                a[ha[m].N] = b[hb[m].N];
                b[hb[m].N] = s;
                swapped = true;
            }
            return swapped;
        }
    }
}
