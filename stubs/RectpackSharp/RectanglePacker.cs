// Small replacement for the RectpackSharp library, written from the plug-in's callers: packs rectangles without
// overlap into a small bin from (0, 0). For each order allowed by the hints and each bin width tried (from the widest
// rectangle up, by steps), rectangles go bottom-left on a skyline; the packing with the smallest bounds is kept, and
// the search stops early once the rectangles fill acceptableDensity of the bounds. A maximal height is met by packing
// the transposed rectangles. The numbers it finds are not the original library's.
using System;
using System.Collections.Generic;
using System.Linq;

namespace RectpackSharp
{
    public static class RectanglePacker
    {
        public static void Pack(PackingRectangle[] rectangles, out PackingRectangle bounds, PackingHints packingHint = PackingHints.FindBest,
            double acceptableDensity = 1, uint stepSize = 1, uint? maxBoundsWidth = null, uint? maxBoundsHeight = null)
        {
            bounds = new PackingRectangle(0, 0, 0, 0);
            if (rectangles.Length == 0)
            {
                return;
            }
            var transposed = maxBoundsWidth == null && maxBoundsHeight != null;
            var sizes = rectangles.Select(r => transposed ? (W: r.Height, H: r.Width) : (W: r.Width, H: r.Height)).ToArray();
            var limit = transposed ? maxBoundsHeight.Value : maxBoundsWidth ?? uint.MaxValue;
            var widest = sizes.Max(s => s.W);
            if (widest > limit || (!transposed && maxBoundsHeight != null && sizes.Max(s => s.H) > maxBoundsHeight))
            {
                throw new ArgumentException("A rectangle is larger than the maximum bounds.");
            }
            var area = sizes.Sum(s => (double)s.W * s.H);
            var sumWidths = sizes.Sum(s => (double)s.W);
            // The step used here is at least stepSize but can be larger, so that about 64 widths
            // are tried between the widest rectangle and the width limit, unlike the library,
            // where stepSize is the increment itself. For example, widths summing to 1000 with the
            // widest at 40 and no limit give (1000 - 40) / 64 = 15, so a stepSize of 1 still steps
            // by 15.
            var step = Math.Max(stepSize, (uint)Math.Ceiling((Math.Min(sumWidths, limit) - widest) / 64.0));
            var widths = new List<uint> { (uint)Math.Min(limit, Math.Max(widest, Math.Ceiling(Math.Sqrt(area)))) };
            for (double w = widest; w <= Math.Min(sumWidths, limit); w += Math.Max(1, step))
            {
                widths.Add((uint)w);
            }
            (uint X, uint Y)[] best = null;
            var bestArea = double.MaxValue;
            foreach (var order in Orders(sizes, packingHint))
            {
                foreach (var width in widths.Distinct())
                {
                    var (places, usedW, usedH) = Skyline(sizes, order, width);
                    var bin = (double)usedW * usedH;
                    var fits = transposed || maxBoundsHeight == null || usedH <= maxBoundsHeight;
                    if (fits && bin < bestArea)
                    {
                        best = places;
                        bestArea = bin;
                        bounds = transposed ? new PackingRectangle(0, 0, usedH, usedW) : new PackingRectangle(0, 0, usedW, usedH);
                    }
                    if (best != null && area / bestArea >= acceptableDensity)
                    {
                        break;
                    }
                }
                if (best != null && area / bestArea >= acceptableDensity)
                {
                    break;
                }
            }
            if (best == null)
            {
                throw new ArgumentException("The rectangles do not fit in the maximum bounds.");
            }
            for (var i = 0; i < rectangles.Length; i++)
            {
                rectangles[i].X = transposed ? best[i].Y : best[i].X;
                rectangles[i].Y = transposed ? best[i].X : best[i].Y;
            }
        }

        private static IEnumerable<int[]> Orders((uint W, uint H)[] sizes, PackingHints hints)
        {
            var measures = new List<Func<(uint W, uint H), double>>();
            if (hints.HasFlag(PackingHints.TryByArea)) measures.Add(s => (double)s.W * s.H);
            if (hints.HasFlag(PackingHints.TryByPerimeter)) measures.Add(s => (double)s.W + s.H);
            if (hints.HasFlag(PackingHints.TryByBiggerSide)) measures.Add(s => Math.Max(s.W, s.H));
            if (hints.HasFlag(PackingHints.TryByWidth)) measures.Add(s => s.W);
            if (hints.HasFlag(PackingHints.TryByHeight)) measures.Add(s => s.H);
            if (hints.HasFlag(PackingHints.TryByPathologicalMultiplier)) measures.Add(s => (double)Math.Max(s.W, s.H) / Math.Max(1, Math.Min(s.W, s.H)) * s.W * s.H);
            if (measures.Count == 0) measures.Add(s => (double)s.W * s.H);
            return measures.Select(m => Enumerable.Range(0, sizes.Length).OrderByDescending(i => m(sizes[i])).ToArray());
        }

        // Bottom-left on a skyline of (x, y, width) segments covering [0, width): each rectangle where its top is lowest.
        private static ((uint X, uint Y)[] Places, uint UsedWidth, uint UsedHeight) Skyline((uint W, uint H)[] sizes, int[] order, uint width)
        {
            var skyline = new List<(uint X, uint Y, uint W)> { (0, 0, width) };
            var places = new (uint X, uint Y)[sizes.Length];
            uint usedW = 0, usedH = 0;
            foreach (var i in order)
            {
                var (w, h) = sizes[i];
                var bestTop = ulong.MaxValue;
                uint bestX = 0, bestY = 0;
                for (var k = 0; k < skyline.Count; k++)
                {
                    var x = skyline[k].X;
                    if ((ulong)x + w > width)
                    {
                        break;
                    }
                    uint y = 0;
                    for (var j = k; j < skyline.Count && skyline[j].X < x + w; j++)
                    {
                        y = Math.Max(y, skyline[j].Y);
                    }
                    if ((ulong)y + h < bestTop)
                    {
                        (bestTop, bestX, bestY) = ((ulong)y + h, x, y);
                    }
                }
                places[i] = (bestX, bestY);
                usedW = Math.Max(usedW, bestX + w);
                usedH = Math.Max(usedH, bestY + h);
                if (w == 0)
                {
                    continue;
                }
                // The new top replaces the skyline over [bestX, bestX + w).
                var next = new List<(uint X, uint Y, uint W)>();
                foreach (var s in skyline)
                {
                    if (s.X < bestX) next.Add((s.X, s.Y, Math.Min(s.W, bestX - s.X)));
                    if (s.X + s.W > bestX + w) next.Add((Math.Max(s.X, bestX + w), s.Y, s.X + s.W - Math.Max(s.X, bestX + w)));
                }
                next.Add((bestX, bestY + h, w));
                skyline = next.OrderBy(s => s.X).ToList();
                for (var k = skyline.Count - 1; k > 0; k--)
                {
                    if (skyline[k].Y == skyline[k - 1].Y)
                    {
                        skyline[k - 1] = (skyline[k - 1].X, skyline[k - 1].Y, skyline[k - 1].W + skyline[k].W);
                        skyline.RemoveAt(k);
                    }
                }
            }
            return (places, usedW, usedH);
        }
    }
}
