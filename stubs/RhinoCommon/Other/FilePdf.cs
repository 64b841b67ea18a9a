// Stand-in for RhinoCommon's FilePdf, simplified: a small PDF writer of its own (pages, bitmaps as
// deflated RGB images, text in Helvetica). Coordinates are measured from the page's top-left corner.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Text;
using Rhino.DocObjects;
using Font = Rhino.DocObjects.Font;

namespace Rhino.FileIO
{
    public class FilePdf
    {
        private sealed class Page
        {
            internal double Width, Height, Scale;
            internal readonly StringBuilder Content = new StringBuilder();
            internal readonly List<int> Images = new List<int>();
        }

        private readonly List<Page> m_pages = new List<Page>();
        private readonly List<(int width, int height, byte[] data)> m_images = new List<(int, int, byte[])>();

        private FilePdf()
        {
        }

        public static FilePdf Create() => new FilePdf();

        private static string F(double v) => v.ToString("0.###", CultureInfo.InvariantCulture);

        // Width and height are in inches at the given dpi; PDF points are 1/72 inch.
        public int AddPage(int widthInDots, int heightInDots, int dotsPerInch)
        {
            var s = 72.0 / Math.Max(1, dotsPerInch);
            m_pages.Add(new Page { Width = widthInDots * s, Height = heightInDots * s, Scale = s });
            return m_pages.Count - 1;
        }

        public void DrawBitmap(int pageIndex, Bitmap bitmap, float left, float top, float width, float height, float rotationInDegrees)
        {
            if (pageIndex < 0 || pageIndex >= m_pages.Count || bitmap == null)
            {
                return;
            }
            var page = m_pages[pageIndex];
            left *= (float)page.Scale;
            top *= (float)page.Scale;
            width *= (float)page.Scale;
            height *= (float)page.Scale;
            var index = m_images.Count;
            m_images.Add((bitmap.Width, bitmap.Height, Deflate(RgbBytes(bitmap))));
            page.Images.Add(index);
            var y = page.Height - top - height;
            var a = RhinoMath.ToRadians(rotationInDegrees);
            double c = Math.Cos(a), s = Math.Sin(a);
            page.Content.Append("q 1 0 0 1 ").Append(F(left)).Append(' ').Append(F(y)).Append(" cm ");
            page.Content.Append(F(c)).Append(' ').Append(F(s)).Append(' ').Append(F(-s)).Append(' ').Append(F(c)).Append(" 0 0 cm ");
            page.Content.Append(F(width)).Append(" 0 0 ").Append(F(height)).Append(" 0 0 cm /Im").Append(index).Append(" Do Q\n");
        }

        /// <summary>
        /// Unlike RhinoCommon, which draws with the given font, this stub ignores onfont,
        /// strokeColor and strokeWidth and always fills plain Helvetica in fillColor. Characters
        /// outside codes 32 to 255 print as '?'. Alignment assumes each character is half the text
        /// height wide. For example, 10 points and 4 characters give a width of 20 points, so
        /// Center moves x left by 10 and Right moves it left by 20.
        /// </summary>
        public void DrawText(int pageIndex, string text, double x, double y, float heightPoints, Font onfont, Color fillColor, Color strokeColor, float strokeWidth, float angleDegrees, TextHorizontalAlignment horizontalAlignment, TextVerticalAlignment verticalAlignment)
        {
            if (pageIndex < 0 || pageIndex >= m_pages.Count || string.IsNullOrEmpty(text))
            {
                return;
            }
            var page = m_pages[pageIndex];
            x *= page.Scale;
            y *= page.Scale;
            var width = 0.5 * heightPoints * text.Length;
            var dx = horizontalAlignment == TextHorizontalAlignment.Center ? -width / 2 : horizontalAlignment == TextHorizontalAlignment.Right ? -width : 0;
            var dy = verticalAlignment <= TextVerticalAlignment.BottomOfTop ? -0.75 * heightPoints : verticalAlignment == TextVerticalAlignment.Middle ? -0.35 * heightPoints : 0;
            var escaped = new StringBuilder();
            foreach (var ch in text)
            {
                if (ch == '\\' || ch == '(' || ch == ')') escaped.Append('\\').Append(ch);
                else escaped.Append(ch < 256 && ch >= 32 ? ch : '?');
            }
            var a = RhinoMath.ToRadians(angleDegrees);
            double c = Math.Cos(a), s = Math.Sin(a);
            page.Content.Append("q ").Append(F(fillColor.R / 255.0)).Append(' ').Append(F(fillColor.G / 255.0)).Append(' ').Append(F(fillColor.B / 255.0)).Append(" rg ");
            page.Content.Append("BT /F1 ").Append(F(heightPoints)).Append(" Tf ");
            page.Content.Append(F(c)).Append(' ').Append(F(s)).Append(' ').Append(F(-s)).Append(' ').Append(F(c)).Append(' ');
            page.Content.Append(F(x + dx)).Append(' ').Append(F(page.Height - y + dy)).Append(" Tm (").Append(escaped).Append(") Tj ET Q\n");
        }

        public void Write(string filename)
        {
            using (var stream = File.Create(filename))
            {
                Write(stream);
            }
        }

        public void Write(Stream stream)
        {
            var objects = new List<byte[]>();
            var latin = Encoding.GetEncoding(28591);
            int Add(string header, byte[] data = null)
            {
                var ms = new MemoryStream();
                var h = latin.GetBytes(header);
                ms.Write(h, 0, h.Length);
                if (data != null)
                {
                    var s = latin.GetBytes("\nstream\n");
                    ms.Write(s, 0, s.Length);
                    ms.Write(data, 0, data.Length);
                    var e = latin.GetBytes("\nendstream");
                    ms.Write(e, 0, e.Length);
                }
                objects.Add(ms.ToArray());
                return objects.Count;
            }
            Add("<< /Type /Catalog /Pages 2 0 R >>");
            Add("");
            var font = Add("<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>");
            var imageIds = new List<int>();
            foreach (var (w, h, data) in m_images)
            {
                imageIds.Add(Add($"<< /Type /XObject /Subtype /Image /Width {w} /Height {h} /ColorSpace /DeviceRGB /BitsPerComponent 8 /Filter /FlateDecode /Length {data.Length} >>", data));
            }
            var kids = new StringBuilder();
            foreach (var page in m_pages)
            {
                var content = latin.GetBytes(page.Content.ToString());
                var contentId = Add($"<< /Length {content.Length} >>", content);
                var xobjects = new StringBuilder();
                foreach (var i in page.Images) xobjects.Append($"/Im{i} {imageIds[i]} 0 R ");
                var pageId = Add($"<< /Type /Page /Parent 2 0 R /MediaBox [0 0 {F(page.Width)} {F(page.Height)}] /Contents {contentId} 0 R /Resources << /Font << /F1 {font} 0 R >> /XObject << {xobjects}>> >> >>");
                kids.Append(pageId).Append(" 0 R ");
            }
            objects[1] = latin.GetBytes($"<< /Type /Pages /Kids [{kids}] /Count {m_pages.Count} >>");
            var offsets = new List<long>();
            void Put(byte[] b) => stream.Write(b, 0, b.Length);
            var start = stream.Position;
            Put(latin.GetBytes("%PDF-1.4\n"));
            for (var i = 0; i < objects.Count; i++)
            {
                offsets.Add(stream.Position - start);
                Put(latin.GetBytes($"{i + 1} 0 obj\n"));
                Put(objects[i]);
                Put(latin.GetBytes("\nendobj\n"));
            }
            var xref = stream.Position - start;
            var sb = new StringBuilder();
            sb.Append($"xref\n0 {objects.Count + 1}\n0000000000 65535 f \n");
            foreach (var o in offsets) sb.Append(o.ToString("D10", CultureInfo.InvariantCulture)).Append(" 00000 n \n");
            sb.Append($"trailer\n<< /Size {objects.Count + 1} /Root 1 0 R >>\nstartxref\n{xref}\n%%EOF\n");
            Put(latin.GetBytes(sb.ToString()));
        }

        private static byte[] RgbBytes(Bitmap bitmap)
        {
            int w = bitmap.Width, h = bitmap.Height;
            var rgb = new byte[w * h * 3];
            using (var copy = new Bitmap(w, h, PixelFormat.Format24bppRgb))
            {
                using (var g = Graphics.FromImage(copy))
                {
                    g.Clear(Color.White);
                    g.DrawImage(bitmap, 0, 0, w, h);
                }
                var data = copy.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);
                var row = new byte[Math.Abs(data.Stride)];
                for (var y = 0; y < h; y++)
                {
                    System.Runtime.InteropServices.Marshal.Copy(data.Scan0 + y * data.Stride, row, 0, row.Length);
                    for (var x = 0; x < w; x++)
                    {
                        rgb[(y * w + x) * 3] = row[x * 3 + 2];
                        rgb[(y * w + x) * 3 + 1] = row[x * 3 + 1];
                        rgb[(y * w + x) * 3 + 2] = row[x * 3];
                    }
                }
                copy.UnlockBits(data);
            }
            return rgb;
        }

        // zlib wrapper (header, deflate body, Adler-32) as FlateDecode expects.
        private static byte[] Deflate(byte[] data)
        {
            var ms = new MemoryStream();
            ms.WriteByte(0x78);
            ms.WriteByte(0x9C);
            using (var z = new DeflateStream(ms, CompressionMode.Compress, true))
            {
                z.Write(data, 0, data.Length);
            }
            uint a = 1, b = 0;
            foreach (var x in data)
            {
                a = (a + x) % 65521;
                b = (b + a) % 65521;
            }
            var adler = (b << 16) | a;
            ms.WriteByte((byte)(adler >> 24));
            ms.WriteByte((byte)(adler >> 16));
            ms.WriteByte((byte)(adler >> 8));
            ms.WriteByte((byte)adler);
            return ms.ToArray();
        }
    }
}
