/*
 * Triangulates planar regions, each an outline followed by its holes. RegionMesh projects every
 * polyline onto a plane built from the outline's Newell normal and triangulates the 2D paths with
 * Clipper2. It then maps each triangle corner back to the polyline vertex at the same rounded
 * plane coordinates. RegionsToThickenMesh doubles those vertices along the normal and stitches
 * walls between the two layers, relying on RegionMesh adding the polylines' own points first and
 * in order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Clipper2Lib;
using Rhino.Geometry;

namespace ELDEREX
{
    public static partial class MeshTools
    {
        // One mesh a region (outline first, then its holes, as PrintTools sorts them): the constrained Delaunay
        // triangulation of the region in its plane, on the polylines' own points, faces turned along the outline's normal.
        public static List<Mesh> RegionToMesh(List<List<Polyline>> regions)
        {
            // A degenerate region gives an empty mesh rather than being skipped, so the output
            // stays aligned with the input.
            return regions.Select(region => RegionMesh(region, out _)).ToList();
        }

        // Each region triangulated as above, then given a thickness along its normal: the face at the polylines, a copy
        // moved by thickness, and a wall of quads along every polyline, all turned outwards.
        public static List<Mesh> RegionsToThickenMesh(List<List<Polyline>> regions, double thickness)
        {
            var meshes = new List<Mesh>();
            foreach (var region in regions)
            {
                var face = RegionMesh(region, out var normal);
                // Here regions that gave no faces are dropped, so the output can be shorter than
                // the input.
                if (face.Faces.Count == 0)
                {
                    continue;
                }
                var n = face.Vertices.Count;
                var mesh = new Mesh();
                mesh.Vertices.AddVertices(face.Vertices.Select(v => (Point3d)v));
                // Vertex i + n is vertex i moved by normal * thickness; the top faces and the
                // walls rely on that offset of n.
                mesh.Vertices.AddVertices(face.Vertices.Select(v => (Point3d)v + normal * thickness));
                foreach (var f in face.Faces)
                {
                    // The base face is reversed so that it looks away from the offset copy, which
                    // keeps the triangulation's winding.
                    mesh.Faces.AddFace(f.A, f.C, f.B);
                    mesh.Faces.AddFace(f.A + n, f.B + n, f.C + n);
                }
                // start walks the polylines' open points, which come before any point the
                // triangulation adds. For example, a 4-point outline and a 3-point hole give wall
                // quads on vertices 0..3 and 4..6.
                var start = 0;
                foreach (var polyline in region)
                {
                    var count = OpenCount(polyline);
                    for (var i = 0; i < count; i++)
                    {
                        int a = start + i, b = start + (i + 1) % count;
                        mesh.Faces.AddFace(a, b, b + n, a + n);
                    }
                    start += count;
                }
                if (thickness < 0)
                {
                    mesh.Flip(true, true, true);
                }
                mesh.Normals.ComputeNormals();
                meshes.Add(mesh);
            }
            return meshes;
        }

        /// <summary>
        /// A closing point equal to the first (within 1e-12) is not counted: a square stored as 5
        /// points counts 4.
        /// </summary>
        private static int OpenCount(Polyline polyline) => polyline.Count > 1 && polyline[0].DistanceTo(polyline[polyline.Count - 1]) < 1e-12 ? polyline.Count - 1 : polyline.Count;

        // Vertices: the points of the polylines in order (closing points left out); normal: Newell's normal of the outline.
        private static Mesh RegionMesh(List<Polyline> region, out Vector3d normal)
        {
            var mesh = new Mesh();
            normal = Vector3d.ZAxis;
            if (region.Count == 0 || OpenCount(region[0]) < 3)
            {
                return mesh;
            }
            var outline = region[0];
            var count = OpenCount(outline);
            normal = Vector3d.Zero;
            for (var i = 0; i < count; i++)
            {
                Point3d p = outline[i], q = outline[(i + 1) % count];
                normal += new Vector3d((p.Y - q.Y) * (p.Z + q.Z), (p.Z - q.Z) * (p.X + q.X), (p.X - q.X) * (p.Y + q.Y));
            }
            normal.Unitize();
            var plane = new Plane(outline[0], normal);
            var paths = new PathsD();
            // Plane coordinates rounded to 1e-6 key the vertex index, so triangle corners, which
            // come back only as coordinates, can be matched to polyline points. Coinciding points
            // share a key, and the later one wins.
            var index = new Dictionary<(long, long), int>();
            const double scale = 1e6;
            foreach (var polyline in region)
            {
                var path = new PathD();
                for (var i = 0; i < OpenCount(polyline); i++)
                {
                    plane.ClosestParameter(polyline[i], out var u, out var v);
                    index[((long)Math.Round(u * scale), (long)Math.Round(v * scale))] = mesh.Vertices.Add(polyline[i]);
                    path.Add(new PointD(u, v));
                }
                paths.Add(path);
            }
            // Six decimal places match scale, so the returned corners round to the same keys. On
            // failure the mesh has vertices but no faces.
            if (Clipper.Triangulate(paths, 6, out var triangles, true) != TriangulateResult.success)
            {
                return mesh;
            }
            foreach (var t in triangles.Where(t => t.Count == 3))
            {
                var ids = t.Select(p =>
                {
                    var key = ((long)Math.Round(p.x * scale), (long)Math.Round(p.y * scale));
                    if (!index.TryGetValue(key, out var id))
                    {
                        // A corner that is not one of the polyline points becomes a new vertex on
                        // the plane, after all the polyline vertices.
                        id = index[key] = mesh.Vertices.Add(plane.PointAt(p.x, p.y));
                    }
                    return id;
                }).ToArray();
                if (ids.Distinct().Count() < 3)
                {
                    continue;
                }
                // Each triangle is ordered to positive signed area in plane coordinates, so all
                // faces share one winding about the normal.
                if (Clipper.Area(t) > 0)
                {
                    mesh.Faces.AddFace(ids[0], ids[1], ids[2]);
                }
                else
                {
                    mesh.Faces.AddFace(ids[0], ids[2], ids[1]);
                }
            }
            mesh.Normals.ComputeNormals();
            return mesh;
        }
    }
}
