using Rhino.Geometry;

namespace ELDEREX
{
    public static partial class MeshToolsMeasure
    {
        // Area of one face; a quad is counted as its two triangles A-B-C and A-C-D.
        public static double MeshFaceArea(int faceIndex, Mesh mesh)
        {
            var f = mesh.Faces[faceIndex];
            Point3d a = mesh.Vertices[f.A], b = mesh.Vertices[f.B], c = mesh.Vertices[f.C], d = mesh.Vertices[f.D];
            var area = 0.5 * Vector3d.CrossProduct(b - a, c - a).Length;
            return f.IsQuad ? area + 0.5 * Vector3d.CrossProduct(c - a, d - a).Length : area;
        }
    }
}
