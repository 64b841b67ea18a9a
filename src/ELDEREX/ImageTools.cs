/*
 * Helpers for System.Drawing images: a per-channel average colour, resizing, cutting into tiles,
 * and rasterising Rhino curves into a silhouette. The ResizeImage overloads only work out a target
 * size and leave the drawing to Resized. CreateSilhouetteImage maps model XY to pixels with one
 * uniform scale and flips Y, because image rows grow downward.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using Rhino.Geometry;

namespace ELDEREX
{
    /// <summary>Image helpers: average colour, resizing, tiles and silhouettes of curves.</summary>
    public static class ImageTools
    {
        // Mean of each channel over all the pixels.
        public static Color AverageColorFromBitmap(Bitmap bitmap)
        {
            double a = 0, r = 0, g = 0, b = 0;
            for (var y = 0; y < bitmap.Height; y++)
            {
                for (var x = 0; x < bitmap.Width; x++)
                {
                    var c = bitmap.GetPixel(x, y);
                    a += c.A;
                    r += c.R;
                    g += c.G;
                    b += c.B;
                }
            }
            // Taking the max with 1 avoids dividing by zero for an empty bitmap, which then
            // averages to 0 in every channel; the double product avoids int overflow on huge
            // images.
            var n = Math.Max(1.0, bitmap.Width * (double)bitmap.Height);
            return Color.FromArgb((int)Math.Round(a / n), (int)Math.Round(r / n), (int)Math.Round(g / n), (int)Math.Round(b / n));
        }

        // The image scaled by factor (in both directions, or in width and height).
        public static Image ResizeImage(Image image, float factor) => ResizeImage(image, factor, factor);

        public static Image ResizeImage(Image image, float factorWidth, float factorHeight)
        {
            // For example, a 300 x 200 image with factors 0.5 and 2 becomes 150 x 400; the size is
            // rounded, not truncated.
            return Resized(image, (int)Math.Round(image.Width * factorWidth), (int)Math.Round(image.Height * factorHeight));
        }

        // The image scaled, keeping its proportions, to fit in maxWidth x maxHeight; a smaller image is scaled up to
        // fit only with upScale.
        public static Image ResizeImage(Image image, int maxWidth, int maxHeight, bool upScale)
        {
            // The smaller ratio is used so that both sides fit: a 400 x 200 image in 100 x 100
            // gives min(0.25, 0.5) = 0.25, so the result is 100 x 50.
            var factor = Math.Min(maxWidth / (double)image.Width, maxHeight / (double)image.Height);
            // Without upScale, an image that already fits is returned as the same object, not a
            // copy.
            if (factor >= 1 && !upScale)
            {
                return image;
            }
            return Resized(image, (int)Math.Round(image.Width * factor), (int)Math.Round(image.Height * factor));
        }

        private static Image Resized(Image image, int width, int height)
        {
            // A size that rounds to 0 is raised to 1 pixel, because a Bitmap cannot have a zero
            // dimension.
            var bitmap = new Bitmap(Math.Max(1, width), Math.Max(1, height));
            using (var graphics = Graphics.FromImage(bitmap))
            {
                graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                graphics.PixelOffsetMode = PixelOffsetMode.HighQuality;
                using (var attributes = new System.Drawing.Imaging.ImageAttributes())
                {
                    // Flipped tiling gives the bicubic filter mirrored pixels to sample at the
                    // source border, instead of blending in a transparent fringe at the edges.
                    attributes.SetWrapMode(WrapMode.TileFlipXY);
                    graphics.DrawImage(image, new Rectangle(0, 0, bitmap.Width, bitmap.Height), 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, attributes);
                }
            }
            return bitmap;
        }

        // Tiles of tileWidth x tileHeight pixels, row after row from the top left; the tiles of the right and bottom
        // borders keep what is left of the image.
        public static List<Image> CropImage(Image image, int tileWidth, int tileHeight)
        {
            var tiles = new List<Image>();
            var source = image as Bitmap ?? new Bitmap(image);
            for (var y = 0; y < image.Height; y += tileHeight)
            {
                for (var x = 0; x < image.Width; x += tileWidth)
                {
                    // Border tiles shrink to what is left: a 250-wide image cut into 100-wide
                    // tiles gives widths 100, 100 and 50.
                    var rectangle = new Rectangle(x, y, Math.Min(tileWidth, image.Width - x), Math.Min(tileHeight, image.Height - y));
                    tiles.Add(source.Clone(rectangle, source.PixelFormat));
                }
            }
            return tiles;
        }

        // The curves seen from above (XY), fitted with their proportions in the image inside the margin: closed
        // curves filled (alternate, so inner curves are holes) and outlined, open curves drawn, lines pixelWidth wide.
        public static Image CreateSilhouetteImage(List<Curve> curves, Color background, Color fill, Color closedStroke, Color openStroke, int width, int height, int margin, int pixelWidth)
        {
            // Null curves are dropped; if none are left there is nothing to fit, and null is
            // returned instead of an image.
            curves = curves.Where(c => c != null).ToList();
            if (curves.Count == 0)
            {
                return null;
            }
            var box = BoundingBox.Empty;
            foreach (var curve in curves)
            {
                box.Union(curve.GetBoundingBox(true));
            }
            double dx = box.Max.X - box.Min.X, dy = box.Max.Y - box.Min.Y;
            double usableWidth = Math.Max(1, width - 2 * margin), usableHeight = Math.Max(1, height - 2 * margin);
            // A side with zero extent does not limit the scale; if both sides are zero (a single
            // point), the scale falls back to 1.
            var scale = Math.Min(dx > 0 ? usableWidth / dx : double.MaxValue, dy > 0 ? usableHeight / dy : double.MaxValue);
            if (scale == double.MaxValue)
            {
                scale = 1;
            }
            // The leftover space is split evenly to centre the drawing: with usable 180 x 100,
            // extents 50 x 10 and margin 10, the scale is 3.6 and the offsets are 10 + 0 and 10 +
            // 32.
            double offsetX = margin + (usableWidth - dx * scale) / 2, offsetY = margin + (usableHeight - dy * scale) / 2;
            PointF ToPixel(Point3d p) => new PointF((float)(offsetX + (p.X - box.Min.X) * scale), (float)(height - offsetY - (p.Y - box.Min.Y) * scale));
            PointF[] Outline(Curve curve)
            {
                if (curve.TryGetPolyline(out var polyline))
                {
                    return polyline.Select(ToPixel).ToArray();
                }
                // A curve that is not a polyline is sampled at 200 equal divisions.
                curve.DivideByCount(200, true, out var points);
                return points.Select(ToPixel).ToArray();
            }
            var bitmap = new Bitmap(width, height);
            using (var graphics = Graphics.FromImage(bitmap))
            using (var closedPen = new Pen(closedStroke, pixelWidth))
            using (var openPen = new Pen(openStroke, pixelWidth))
            using (var brush = new SolidBrush(fill))
            using (var path = new GraphicsPath(FillMode.Alternate))
            {
                graphics.SmoothingMode = SmoothingMode.AntiAlias;
                graphics.Clear(background);
                // A closed outline needs at least three points to form a polygon; below, an open
                // outline needs two for DrawLines.
                var closed = curves.Where(c => c.IsClosed).Select(Outline).Where(o => o.Length > 2).ToList();
                foreach (var outline in closed)
                {
                    path.AddPolygon(outline);
                }
                // All closed outlines share one path, so the alternate fill leaves nested curves
                // as holes; filling them one by one would paint over the holes.
                graphics.FillPath(brush, path);
                foreach (var outline in closed)
                {
                    graphics.DrawPolygon(closedPen, outline);
                }
                foreach (var outline in curves.Where(c => !c.IsClosed).Select(Outline).Where(o => o.Length > 1))
                {
                    graphics.DrawLines(openPen, outline);
                }
            }
            return bitmap;
        }
    }
}
