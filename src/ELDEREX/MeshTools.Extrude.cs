using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;

namespace ELDEREX
{
    public static partial class MeshTools
    {
        // Ribbon of quads from the polyline moved by -height to +height along the direction.
        public static Mesh ExtrudePolylineBothSide(Polyline polyline, Vector3d direction, double height)
        {
            direction.Unitize();
            return Ribbon(polyline, polyline.Select(p => direction).ToList(), -height, height, 1);
        }

        // Ribbon from -height to +height along the normal of the mesh at the point of the mesh closest to each vertex.
        public static Mesh ExtrudePolylineBothSideOfMesh(Mesh mesh, Polyline polyline, double height)
        {
            return Ribbon(polyline, NormalsNear(mesh, polyline), -height, height, 1);
        }

        // Ribbon from the polyline to +height along the mesh normals, nFaces quads across (1 to 1000).
        public static Mesh ExtrudePolylineOneSideOfMesh(Mesh mesh, Polyline polyline, double height, int nFaces)
        {
            return Ribbon(polyline, NormalsNear(mesh, polyline), 0, height, Math.Max(1, Math.Min(1000, nFaces)));
        }

        // Closed slab along the polyline: extruded by height along the direction and thickened sideways by width
        // (mitred at the corners). The normalized shift moves the slab sideways by that many widths (0: centred on
        // the polyline, 0.5: the polyline on one face). Segments shorter than the tolerance are dropped first; unweld
        // gives each face its own vertices.
        public static Mesh PoylineSlab(Polyline polyline, Vector3d direction, double width, double normalizedShift, double height, double tolerance, bool unweld)
        {
            var points = new Polyline(polyline);
            points.DeleteShortSegments(tolerance);
            var closed = points.Count > 3 && points[0].DistanceTo(points[points.Count - 1]) <= tolerance;
            if (closed) points.RemoveAt(points.Count - 1);
            var n = points.Count;
            direction.Unitize();
            var sides = new List<Vector3d>();
            for (var i = 0; i < n - (closed ? 0 : 1); i++)
            {
                var side = Vector3d.CrossProduct(direction, points[(i + 1) % n] - points[i]);
                side.Unitize();
                sides.Add(side);
            }
            var mesh = new Mesh();
            for (var i = 0; i < n; i++)
            {
                Vector3d before = closed || i > 0 ? sides[(i - 1 + sides.Count) % sides.Count] : sides[0], after = closed || i < n - 1 ? sides[i % sides.Count] : sides[sides.Count - 1];
                var miter = before + after;
                miter.Unitize();
                miter /= Math.Max(0.1, miter * after);
                foreach (var (s, h) in new[] { (-0.5, 0.0), (0.5, 0.0), (0.5, height), (-0.5, height) })
                {
                    mesh.Vertices.Add(points[i] + miter * width * (normalizedShift + s) + direction * h);
                }
            }
            var segments = closed ? n : n - 1;
            for (var i = 0; i < segments; i++)
            {
                int a = 4 * i, b = 4 * ((i + 1) % n);
                for (var k = 0; k < 4; k++)
                {
                    mesh.Faces.AddFace(a + k, a + (k + 1) % 4, b + (k + 1) % 4, b + k);
                }
            }
            if (!closed)
            {
                mesh.Faces.AddFace(3, 2, 1, 0);
                var last = 4 * (n - 1);
                mesh.Faces.AddFace(last, last + 1, last + 2, last + 3);
            }
            if (height < 0 ^ width < 0)
            {
                mesh.Flip(false, false, true);
            }
            if (unweld)
            {
                mesh = Unwelded(mesh);
            }
            mesh.Normals.ComputeNormals();
            return mesh;
        }

        // Each face with vertices of its own.
        public static Mesh Unwelded(Mesh mesh)
        {
            var result = new Mesh();
            foreach (var f in mesh.Faces)
            {
                var corners = (f.IsQuad ? new[] { f.A, f.B, f.C, f.D } : new[] { f.A, f.B, f.C }).Select(v => result.Vertices.Add(mesh.Vertices[v])).ToArray();
                result.Faces.AddFace(corners.Length == 4 ? new MeshFace(corners[0], corners[1], corners[2], corners[3]) : new MeshFace(corners[0], corners[1], corners[2]));
            }
            return result;
        }

        private static List<Vector3d> NormalsNear(Mesh mesh, Polyline polyline)
        {
            var m = mesh.DuplicateMesh();
            if (m.Normals.Count != m.Vertices.Count) m.Normals.ComputeNormals();
            return polyline.Select(p =>
            {
                m.ClosestPoint(p, out _, out var normal, 0);
                normal.Unitize();
                return normal;
            }).ToList();
        }

        // Rows of quads: row k holds each vertex moved by (from + (to - from) k / rows) along its direction.
        private static Mesh Ribbon(Polyline polyline, List<Vector3d> directions, double from, double to, int rows)
        {
            var mesh = new Mesh();
            var n = polyline.Count;
            for (var k = 0; k <= rows; k++)
            {
                var h = from + (to - from) * k / rows;
                for (var i = 0; i < n; i++)
                {
                    mesh.Vertices.Add(polyline[i] + directions[i] * h);
                }
            }
            for (var k = 0; k < rows; k++)
            {
                for (var i = 0; i < n - 1; i++)
                {
                    mesh.Faces.AddFace(k * n + i, k * n + i + 1, (k + 1) * n + i + 1, (k + 1) * n + i);
                }
            }
            mesh.Normals.ComputeNormals();
            return mesh;
        }
    }
}
