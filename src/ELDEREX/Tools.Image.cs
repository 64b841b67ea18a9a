using System;
using System.Drawing;
using System.IO;
using System.Linq;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;

namespace ELDEREX
{
    public static partial class Tools
    {
        // A file name (no folder, no extension) for what a component writes: "Nautilus_" + its nickname + the first
        // characters of its instance id, so that each component overwrites its own file.
        public static string NautilusComponentFilename(IGH_Component component, int length)
        {
            var name = new string(component.NickName.Select(c => Path.GetInvalidFileNameChars().Contains(c) || c == ' ' ? '_' : c).ToArray());
            var id = component.InstanceGuid.ToString("N");
            return "Nautilus_" + name + "_" + id.Substring(0, Math.Max(1, Math.Min(id.Length, length)));
        }

        // An image from a path to an image file, an image, or a coloured mesh (a grid of coloured vertices one unit
        // apart, or of faces coloured alike, as ImageToMesh and ImageToMeshColorOnFace make).
        public static bool ObjectToImage(IGH_Goo goo, ref Image image, ref string message)
        {
            var ok = ObjectToImage((object)goo, out var made, out var error);
            image = made;
            message = error;
            return ok;
        }

        public static bool ObjectToImage(object input, out Image image, out string message)
        {
            image = null;
            message = "";
            var value = input is IGH_Goo goo ? goo.ScriptVariable() : input;
            switch (value)
            {
                case null:
                    message = "No image";
                    return false;
                case Image picture:
                    image = picture;
                    return true;
                case string path:
                    if (!File.Exists(path))
                    {
                        message = "The file " + path + " does not exist";
                        return false;
                    }
                    try
                    {
                        using (var read = Image.FromFile(path))
                        {
                            image = new Bitmap(read);
                        }
                        return true;
                    }
                    catch (Exception)
                    {
                        message = "The file " + path + " is not an image";
                        return false;
                    }
                case Mesh mesh:
                    if (mesh.VertexColors.Count != mesh.Vertices.Count || mesh.Vertices.Count == 0)
                    {
                        message = "The mesh has no colors";
                        return false;
                    }
                    image = MeshToImage(mesh);
                    return true;
            }
            message = "The input is not an image, a path to an image or a colored mesh";
            return false;
        }

        // Pixels at the integer positions of the vertices (or of the face centres when each face has its own four
        // vertices on half units), the top row of the image at the largest Y.
        private static Image MeshToImage(Mesh mesh)
        {
            var onFaces = mesh.Faces.Count * 4 == mesh.Vertices.Count && Math.Abs(Math.Abs(mesh.Vertices[0].X % 1) - 0.5) < 1e-6;
            var points = onFaces ? Enumerable.Range(0, mesh.Faces.Count).Select(f => mesh.Faces.GetFaceCenter(f)).ToList() : mesh.Vertices.Select(p => (Point3d)p).ToList();
            var colors = onFaces ? Enumerable.Range(0, mesh.Faces.Count).Select(f => mesh.VertexColors[mesh.Faces[f].A]).ToList() : mesh.VertexColors.ToList();
            double minX = points.Min(p => p.X), minY = points.Min(p => p.Y);
            var width = (int)Math.Round(points.Max(p => p.X) - minX) + 1;
            var height = (int)Math.Round(points.Max(p => p.Y) - minY) + 1;
            var bitmap = new Bitmap(width, height);
            for (var i = 0; i < points.Count; i++)
            {
                bitmap.SetPixel((int)Math.Round(points[i].X - minX), height - 1 - (int)Math.Round(points[i].Y - minY), colors[i]);
            }
            return bitmap;
        }

        // Pixels [x, y]: true black, false white.
        public static Bitmap BoolsToBitmap(bool[,] pixels)
        {
            var bitmap = new Bitmap(pixels.GetLength(0), pixels.GetLength(1));
            for (var x = 0; x < bitmap.Width; x++)
            {
                for (var y = 0; y < bitmap.Height; y++)
                {
                    bitmap.SetPixel(x, y, pixels[x, y] ? Color.Black : Color.White);
                }
            }
            return bitmap;
        }

        // Pixels row after row (index y * width + x): true white, false black.
        public static Bitmap BoolsUnityToBitmap(bool[] pixels, int width, int height)
        {
            var bitmap = new Bitmap(width, height);
            for (var y = 0; y < height; y++)
            {
                for (var x = 0; x < width; x++)
                {
                    bitmap.SetPixel(x, y, pixels[y * width + x] ? Color.White : Color.Black);
                }
            }
            return bitmap;
        }
    }
}
