using System.Drawing;
using Rhino.Geometry;

namespace ELDEREX
{
    public static partial class MeshTools
    {
        // A grid mesh, one vertex per pixel coloured by it, pixel (x, y) at (x, height - 1 - y) so that the image
        // stands upright on XY; the vertices go row after row from the top row of the image.
        public static Mesh ImageToMesh(Image image)
        {
            var bitmap = image as Bitmap ?? new Bitmap(image);
            int width = bitmap.Width, height = bitmap.Height;
            var mesh = new Mesh();
            for (var y = 0; y < height; y++)
            {
                for (var x = 0; x < width; x++)
                {
                    mesh.Vertices.Add(x, height - 1 - y, 0.0);
                    mesh.VertexColors.Add(bitmap.GetPixel(x, y));
                }
            }
            for (var y = 0; y < height - 1; y++)
            {
                for (var x = 0; x < width - 1; x++)
                {
                    var top = y * width + x;
                    var bottom = top + width;
                    mesh.Faces.AddFace(bottom, bottom + 1, top + 1, top);
                }
            }
            mesh.Normals.ComputeNormals();
            return mesh;
        }

        // One unit square per pixel, centred on the pixel's place in ImageToMesh, its four own vertices taking the
        // pixel's colour.
        public static Mesh ImageToMeshColorOnFace(Image image)
        {
            var bitmap = image as Bitmap ?? new Bitmap(image);
            int width = bitmap.Width, height = bitmap.Height;
            var mesh = new Mesh();
            for (var y = 0; y < height; y++)
            {
                for (var x = 0; x < width; x++)
                {
                    var color = bitmap.GetPixel(x, y);
                    double cx = x, cy = height - 1 - y;
                    var start = mesh.Vertices.Count;
                    mesh.Vertices.Add(cx - 0.5, cy - 0.5, 0.0);
                    mesh.Vertices.Add(cx + 0.5, cy - 0.5, 0.0);
                    mesh.Vertices.Add(cx + 0.5, cy + 0.5, 0.0);
                    mesh.Vertices.Add(cx - 0.5, cy + 0.5, 0.0);
                    for (var i = 0; i < 4; i++)
                    {
                        mesh.VertexColors.Add(color);
                    }
                    mesh.Faces.AddFace(start, start + 1, start + 2, start + 3);
                }
            }
            mesh.Normals.ComputeNormals();
            return mesh;
        }
    }
}
