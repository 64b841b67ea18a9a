using System;
using System.Collections.Generic;
using Rhino.Geometry;

namespace ELDEREX
{
    public static partial class MeshTools
    {
        // Centre of gravity and volume of the closed meshes (signed tetrahedra to the origin, so a mesh turned
        // inside out counts the same), and how many meshes are closed. Without closed meshes: the area centroid
        // of all the faces and a volume of 0; without faces: an unset point.
        public static Tuple<Point3d, double, int> GetCoGandVolume(List<Mesh> meshes)
        {
            double volume = 0, area = 0;
            Vector3d moment = Vector3d.Zero, areaMoment = Vector3d.Zero;
            var closed = 0;
            foreach (var mesh in meshes)
            {
                double v = 0;
                var m = Vector3d.Zero;
                foreach (var (a, b, c) in Triangles(mesh))
                {
                    var t = a * Vector3d.CrossProduct(b, c) / 6;
                    v += t;
                    m += t * (a + b + c) / 4;
                    var s = 0.5 * Vector3d.CrossProduct(b - a, c - a).Length;
                    area += s;
                    areaMoment += s * (a + b + c) / 3;
                }
                if (!mesh.IsClosed)
                {
                    continue;
                }
                closed++;
                volume += Math.Abs(v);
                moment += Math.Sign(v) * m;
            }
            var cog = volume > 0 ? Point3d.Origin + moment / volume : area > 0 ? Point3d.Origin + areaMoment / area : Point3d.Unset;
            return Tuple.Create(cog, volume, closed);
        }

        // True when the point, projected on the plane of the face, falls inside it.
        public static bool PointInTriangle(Point3d point, Mesh mesh, int faceIndex)
        {
            var f = mesh.Faces[faceIndex];
            Point3d a = mesh.Vertices[f.A], b = mesh.Vertices[f.B], c = mesh.Vertices[f.C], d = mesh.Vertices[f.D];
            return Inside(point, a, b, c) || (f.IsQuad && Inside(point, a, c, d));
        }

        // Plane at the centre of the face, X along its first edge, Z along its normal (corner order).
        public static Plane MeshFacePlane(Mesh mesh, int faceIndex)
        {
            var f = mesh.Faces[faceIndex];
            Point3d a = mesh.Vertices[f.A], b = mesh.Vertices[f.B], c = mesh.Vertices[f.C], d = mesh.Vertices[f.D];
            var center = f.IsQuad ? 0.25 * (a + b + c + d) : (a + b + c) / 3;
            var normal = f.IsQuad ? Vector3d.CrossProduct(c - a, d - b) : Vector3d.CrossProduct(b - a, c - a);
            return new Plane(center, b - a, Vector3d.CrossProduct(normal, b - a));
        }

        private static bool Inside(Point3d p, Point3d a, Point3d b, Point3d c)
        {
            var n = Vector3d.CrossProduct(b - a, c - a);
            var n2 = n.SquareLength;
            if (n2 == 0)
            {
                return false;
            }
            // Barycentric coordinates of the projection, from the signed areas of the sub-triangles.
            var u = Vector3d.CrossProduct(c - b, p - b) * n / n2;
            var v = Vector3d.CrossProduct(a - c, p - c) * n / n2;
            var w = 1 - u - v;
            const double eps = -1e-12;
            return u >= eps && v >= eps && w >= eps;
        }

        // Triangles of a mesh as position vectors (quads split along A-C).
        private static IEnumerable<(Vector3d, Vector3d, Vector3d)> Triangles(Mesh mesh)
        {
            foreach (var f in mesh.Faces)
            {
                Vector3d a = (Point3d)mesh.Vertices[f.A] - Point3d.Origin, b = (Point3d)mesh.Vertices[f.B] - Point3d.Origin, c = (Point3d)mesh.Vertices[f.C] - Point3d.Origin;
                yield return (a, b, c);
                if (f.IsQuad)
                {
                    yield return (a, c, (Point3d)mesh.Vertices[f.D] - Point3d.Origin);
                }
            }
        }
    }
}
