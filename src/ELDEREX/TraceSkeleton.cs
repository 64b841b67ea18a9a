using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Rhino.Geometry;

namespace ELDEREX
{
    /// <summary>
    /// Skeleton of the light parts of an image as polylines, after the idea of skeleton tracing (MIT, Lingdong Huang):
    /// thin the pixels brighter than the threshold to one pixel, then walk the skeleton into polylines. This small
    /// version walks the whole image at once, so it needs no chunks.
    /// </summary>
    public class TraceSkeleton
    {
        // Polylines through the skeleton pixels, from end or branch pixel to end or branch pixel, closed loops apart;
        // pixel (x, y) at (x, height - 1 - y). map: the skeleton, row after row.
        public List<Curve> GetPolylinesFromImage(Image image, double threshold, int chunkSize, out bool[] map)
        {
            var bitmap = image as Bitmap ?? new Bitmap(image);
            int width = bitmap.Width, height = bitmap.Height;
            var light = new bool[width, height];
            for (var x = 0; x < width; x++)
            {
                for (var y = 0; y < height; y++)
                {
                    light[x, y] = bitmap.GetPixel(x, y).GetBrightness() > threshold;
                }
            }
            var skeleton = ImageThinner1.ZhangSuen(light);
            map = new bool[width * height];
            for (var y = 0; y < height; y++)
            {
                for (var x = 0; x < width; x++)
                {
                    map[y * width + x] = skeleton[x, y];
                }
            }
            bool On(int x, int y) => x >= 0 && y >= 0 && x < width && y < height && skeleton[x, y];
            // neighbours as in ImageThinner1.Bool2ListOfLines: a diagonal only when no side pixel joins the two already
            List<(int X, int Y)> Neighbours(int x, int y)
            {
                var list = new List<(int, int)>();
                foreach (var (dx, dy) in new[] { (1, 0), (0, 1), (-1, 0), (0, -1) })
                {
                    if (On(x + dx, y + dy)) list.Add((x + dx, y + dy));
                }
                foreach (var (dx, dy) in new[] { (1, 1), (-1, 1), (-1, -1), (1, -1) })
                {
                    if (On(x + dx, y + dy) && !On(x + dx, y) && !On(x, y + dy)) list.Add((x + dx, y + dy));
                }
                return list;
            }
            var visited = new HashSet<((int, int), (int, int))>();
            var polylines = new List<Curve>();
            Point3d At((int X, int Y) p) => new Point3d(p.X, height - 1 - p.Y, 0);
            void Walk((int X, int Y) start, (int X, int Y) next)
            {
                var points = new List<Point3d> { At(start) };
                var previous = start;
                var current = next;
                while (true)
                {
                    visited.Add((previous, current));
                    visited.Add((current, previous));
                    points.Add(At(current));
                    var onward = Neighbours(current.X, current.Y).Where(n => n != previous).ToList();
                    if (onward.Count != 1 || current == start || visited.Contains((current, onward[0])))
                    {
                        break;
                    }
                    previous = current;
                    current = onward[0];
                }
                polylines.Add(new PolylineCurve(points));
            }
            var pixels = Enumerable.Range(0, width * height).Where(i => skeleton[i % width, i / width]).Select(i => (X: i % width, Y: i / width)).ToList();
            foreach (var pass in new[] { false, true })
            {
                // first from the end and branch pixels, then what is left: closed loops
                foreach (var p in pixels.Where(p => pass || Neighbours(p.X, p.Y).Count != 2))
                {
                    foreach (var n in Neighbours(p.X, p.Y).Where(n => !visited.Contains((p, n))))
                    {
                        Walk(p, n);
                    }
                }
            }
            return polylines;
        }
    }
}
