using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;

namespace ELDEREX
{
    public static partial class MeshTools
    {
        // Drops what makes a mesh invalid: faces pointing outside the vertex list, repeated corners (a quad with two
        // equal corners becomes a triangle), faces without area, then the vertices no face uses; normals rebuilt.
        public static Mesh HealMesh(Mesh mesh)
        {
            var result = new Mesh();
            result.Vertices.AddVertices(mesh.Vertices.ToPoint3dArray());
            var n = mesh.Vertices.Count;
            foreach (var f in mesh.Faces)
            {
                var corners = new List<int>();
                foreach (var v in f.IsQuad ? new[] { f.A, f.B, f.C, f.D } : new[] { f.A, f.B, f.C })
                {
                    if (v >= 0 && v < n && !corners.Contains(v)) corners.Add(v);
                }
                if (corners.Count < 3) continue;
                var p = corners.Select(v => mesh.Vertices.Point3dAt(v)).ToArray();
                var area = Vector3d.CrossProduct(p[1] - p[0], p[2] - p[0]).Length + (p.Length == 4 ? Vector3d.CrossProduct(p[2] - p[0], p[3] - p[0]).Length : 0);
                if (area <= 1e-12) continue;
                result.Faces.AddFace(corners.Count == 4 ? new MeshFace(corners[0], corners[1], corners[2], corners[3]) : new MeshFace(corners[0], corners[1], corners[2]));
            }
            result.Compact();
            result.Normals.ComputeNormals();
            return result;
        }

        // Unifies the faces' orientation, then flips the whole mesh when its face normals disagree with the guide's
        // normals at the closest points (weighted by face area, and by 1 / (1 + d / distance) so near faces count more).
        public static void OrientMesh(GeometryBase guide, ref Mesh mesh, double distance)
        {
            var guideMesh = guide as Mesh;
            if (guideMesh == null)
            {
                var brep = guide as Brep ?? (guide as Surface)?.ToBrep();
                var meshes = brep == null ? null : Mesh.CreateFromBrep(brep);
                if (meshes == null) return;
                guideMesh = new Mesh();
                guideMesh.Append(meshes);
            }
            guideMesh = guideMesh.DuplicateMesh();
            guideMesh.Normals.ComputeNormals();
            mesh.UnifyNormals();
            double agreement = 0;
            for (var i = 0; i < mesh.Faces.Count; i++)
            {
                var center = mesh.Faces.GetFaceCenter(i);
                if (guideMesh.ClosestPoint(center, out var point, out var normal, 0) < 0) continue;
                agreement += MeshFacePlane(mesh, i).ZAxis * normal * FaceArea(mesh, i) / (1 + point.DistanceTo(center) / Math.Max(distance, 1e-12));
            }
            if (agreement < 0)
            {
                mesh.Flip(true, true, true);
            }
        }

        private static double FaceArea(Mesh mesh, int faceIndex)
        {
            var f = mesh.Faces[faceIndex];
            Point3d a = mesh.Vertices[f.A], b = mesh.Vertices[f.B], c = mesh.Vertices[f.C], d = mesh.Vertices[f.D];
            return 0.5 * (Vector3d.CrossProduct(b - a, c - a).Length + (f.IsQuad ? Vector3d.CrossProduct(c - a, d - a).Length : 0));
        }
    }
}
