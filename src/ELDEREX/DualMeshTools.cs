using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;

namespace ELDEREX
{
    /// <summary>Meshes built between a mesh and its dual: faces shrunk away from chosen edges to open valleys, stepped cells around the vertices.</summary>
    public static class DualMeshTools
    {
        // Each face shrunk towards its centroid by ratio; a flat bridge joins two faces across an edge that is not used
        // (and a strip joins a face to a naked edge); across a used edge (one bool per topology edge) a valley whose
        // bottom lies on the edge moved by depth along the vertex normals. The holes left around each vertex are
        // closed by fans from the vertex (moved by depth when a used edge meets there). smooth: welded result, else
        // every face keeps its own vertices.
        public static Mesh DualMeshSplitOnEdges(Mesh mesh, List<bool> useEdge, double ratio, double depth, bool smooth)
        {
            return Valley(mesh, useEdge, ratio, ratio, depth, new List<(double, double)> { (1, 1) }, 1, smooth).Item1;
        }

        // As DualMeshSplitOnEdges, each face also keeping a flat plateau at borderRatio inside a border ring (material
        // borderIndex) so that the plateau stays flat once subdivided; sharp: V valley to a line on the edge, else a
        // flat floor between the edge and half way to the faces. Materials: 0 faces and bridges, borderIndex the
        // rings, borderIndex + 1 the valleys.
        public static Tuple<Mesh, List<int>> DualMeshSplitOnEdgesValleySharpEdges(Mesh mesh, List<bool> useEdge, double ratio, double depth, double borderRatio, int borderIndex, bool sharp, bool smooth)
        {
            var profile = sharp ? new List<(double, double)> { (1, 1) } : new List<(double, double)> { (0.5, 1), (1, 1) };
            return Valley(mesh, useEdge, ratio, ratio * borderRatio, depth, profile, borderIndex, smooth);
        }

        // A rounded valley: the wall goes from the shrunk face (ratio) down to a floor that takes the inner part of the
        // way to the edge, through three points of height depth * (1 - (1 - u)^(1 + roundness)); sharpness places the
        // plateau ring (ratio * sharpness) as in the sharp valley. Materials as there, with border index 1.
        public static Tuple<Mesh, List<int>> DualMeshSplitOnEdgeValleySharEdgesRounded(Mesh mesh, double depth, List<bool> useEdge, double ratio, double sharpness, double inner, double roundness)
        {
            inner = Math.Max(0, Math.Min(1, inner));
            var profile = new List<(double, double)>();
            for (var j = 1; j <= 3; j++)
            {
                var u = j / 3.0;
                profile.Add((u * (1 - inner), 1 - Math.Pow(1 - u, 1 + Math.Max(0, roundness))));
            }
            if (inner > 0) profile.Add((1, 1));
            return Valley(mesh, useEdge, ratio, ratio * sharpness, depth, profile, 1, true);
        }

        // Stepped cells of the dual mesh: the cell of a vertex (the face centroids and edge middles around it) is
        // lifted along the vertex normal by its value rounded to one of nSteps levels between the lowest and highest
        // value; walls join neighbouring cells, and cells on the border go down to baseHeight. The top of each inner
        // cell keeps an inner copy at 1 - roundness of its size, so that it rounds when subdivided.
        public static Mesh GetSteppedDualMesh(Mesh mesh, List<double> values, int nSteps, double baseHeight, double roundness)
        {
            nSteps = Math.Max(1, Math.Min(20, nSteps));
            var topology = mesh.TopologyVertices;
            var edges = mesh.TopologyEdges;
            var normals = TopologyNormals(mesh);
            double min = values.Min(), max = values.Max();
            var heights = new double[topology.Count];
            for (var v = 0; v < topology.Count; v++)
            {
                var value = values[topology.MeshVertexIndices(v)[0]];
                heights[v] = max > min ? min + Math.Round((value - min) / (max - min) * nSteps) / nSteps * (max - min) : min;
            }
            var border = new bool[topology.Count];
            for (var e = 0; e < edges.Count; e++)
            {
                if (edges.GetConnectedFaces(e).Length == 1) border[edges.GetTopologyVertices(e).I] = border[edges.GetTopologyVertices(e).J] = true;
            }
            var builder = new Builder(mesh);
            var centroids = Enumerable.Range(0, mesh.Faces.Count).Select(f => mesh.Faces.GetFaceCenter(f)).ToArray();
            Point3d Up(Point3d p, int v, double h) => p + normals[v] * h;
            for (var e = 0; e < edges.Count; e++)
            {
                var pair = edges.GetTopologyVertices(e);
                int a = pair.I, b = pair.J;
                var middle = 0.5 * ((Point3d)topology[a] + (Point3d)topology[b]);
                var faces = edges.GetConnectedFaces(e);
                foreach (var f in faces)
                {
                    foreach (var v in new[] { a, b })
                    {
                        var up = normals[v];
                        var centre = Up(topology[v], v, heights[v]);
                        Point3d p = Up(centroids[f], v, heights[v]), q = Up(middle, v, heights[v]);
                        if (roundness > 0 && !border[v])
                        {
                            Point3d pi = centre + (1 - roundness) * (p - centre), qi = centre + (1 - roundness) * (q - centre);
                            builder.Face(up, 0, p, q, qi, pi);
                            builder.Face(up, 0, centre, pi, qi);
                        }
                        else
                        {
                            builder.Face(up, 0, centre, p, q);
                        }
                    }
                    // the wall between the two cells along centroid - middle
                    var side = heights[a] >= heights[b] ? topology[b] - topology[a] : topology[a] - topology[b];
                    builder.Face(side, 0, Up(centroids[f], a, heights[a]), Up(middle, a, heights[a]), Up(middle, b, heights[b]), Up(centroids[f], b, heights[b]));
                }
                if (faces.Length == 1)
                {
                    // border: from the edge's middle to each end, down to the base
                    var outward = Vector3d.CrossProduct(topology[b] - topology[a], normals[a] + normals[b]);
                    if (outward * (middle - centroids[faces[0]]) < 0) outward = -outward;
                    foreach (var v in new[] { a, b })
                    {
                        // the higher cell's wall also goes round the lower cell's corner on the middle
                        var u = v == a ? b : a;
                        var wall = new List<Point3d> { Up(topology[v], v, heights[v]), Up(topology[v], v, baseHeight), Up(middle, v, baseHeight) };
                        if (heights[u] < heights[v]) wall.Add(Up(middle, u, heights[u]));
                        wall.Add(Up(middle, v, heights[v]));
                        builder.Face(outward, 0, wall.ToArray());
                    }
                }
            }
            return builder.Build(true).Item1;
        }

        private static Vector3d[] TopologyNormals(Mesh mesh)
        {
            var topology = mesh.TopologyVertices;
            var normals = new Vector3d[topology.Count];
            foreach (var f in mesh.Faces)
            {
                Point3d a = mesh.Vertices[f.A], b = mesh.Vertices[f.B], c = mesh.Vertices[f.C], d = f.IsQuad ? (Point3d)mesh.Vertices[f.D] : c;
                var n = f.IsQuad ? Vector3d.CrossProduct(c - a, d - b) : Vector3d.CrossProduct(b - a, c - a);
                foreach (var v in f.IsQuad ? new[] { f.A, f.B, f.C, f.D } : new[] { f.A, f.B, f.C })
                {
                    normals[topology.TopologyVertexIndex(v)] += n;
                }
            }
            for (var i = 0; i < normals.Length; i++) normals[i].Unitize();
            return normals;
        }

        // profile: points of the valley's half from the shrunk face (x = 0) to the edge (x = 1), height as a share of depth.
        private static Tuple<Mesh, List<int>> Valley(Mesh mesh, List<bool> useEdge, double ratio, double plateau, double depth, List<(double X, double H)> profile, int borderIndex, bool smooth)
        {
            var topology = mesh.TopologyVertices;
            var edges = mesh.TopologyEdges;
            var normals = TopologyNormals(mesh);
            var builder = new Builder(mesh);
            var centroids = Enumerable.Range(0, mesh.Faces.Count).Select(f => mesh.Faces.GetFaceCenter(f)).ToArray();
            var faceNormals = Enumerable.Range(0, mesh.Faces.Count).Select(f =>
            {
                var face = mesh.Faces[f];
                var n = Vector3d.Zero;
                foreach (var v in face.IsQuad ? new[] { face.A, face.B, face.C, face.D } : new[] { face.A, face.B, face.C }) n += normals[topology.TopologyVertexIndex(v)];
                n.Unitize();
                return n;
            }).ToArray();
            Point3d Shrunk(int f, int v, double r) => centroids[f] + r * ((Point3d)topology[v] - centroids[f]);
            Point3d Profile(int f, int v, (double X, double H) p) => Shrunk(f, v, ratio) + p.X * ((Point3d)topology[v] - Shrunk(f, v, ratio)) + normals[v] * (depth * p.H);
            var lowered = new bool[topology.Count];
            for (var e = 0; e < edges.Count; e++)
            {
                var pair = edges.GetTopologyVertices(e);
                if (e < useEdge.Count && useEdge[e] && edges.GetConnectedFaces(e).Length == 2) lowered[pair.I] = lowered[pair.J] = true;
            }
            var segments = Enumerable.Range(0, topology.Count).Select(v => new HashSet<(int, int)>()).ToArray();
            Point3d Centre(int v) => (Point3d)topology[v] + (lowered[v] ? normals[v] * depth : Vector3d.Zero);
            // plateau and border ring of each face
            for (var f = 0; f < mesh.Faces.Count; f++)
            {
                var face = mesh.Faces[f];
                var corners = (face.IsQuad ? new[] { face.A, face.B, face.C, face.D } : new[] { face.A, face.B, face.C }).Select(topology.TopologyVertexIndex).ToArray();
                builder.Face(faceNormals[f], 0, corners.Select(v => Shrunk(f, v, plateau)).ToArray());
                if (plateau < ratio)
                {
                    for (var k = 0; k < corners.Length; k++)
                    {
                        int a = corners[k], b = corners[(k + 1) % corners.Length];
                        builder.Face(faceNormals[f], borderIndex, Shrunk(f, a, plateau), Shrunk(f, b, plateau), Shrunk(f, b, ratio), Shrunk(f, a, ratio));
                    }
                }
            }
            // bridges, valleys and border strips along the edges; the end of each, at both vertices, closed by a fan
            for (var e = 0; e < edges.Count; e++)
            {
                var pair = edges.GetTopologyVertices(e);
                int a = pair.I, b = pair.J;
                var faces = edges.GetConnectedFaces(e);
                // a valley of no depth has no bottom: the used edge is left open and the mesh comes apart there
                if (depth == 0 && faces.Length == 2 && e < useEdge.Count && useEdge[e]) continue;
                var up = normals[a] + normals[b];
                var ends = new[] { a, b }.ToDictionary(v => v, v => new List<Point3d>());
                if (faces.Length == 2 && e < useEdge.Count && useEdge[e])
                {
                    foreach (var v in ends.Keys)
                    {
                        ends[v].Add(Shrunk(faces[0], v, ratio));
                        ends[v].AddRange(profile.Select(p => Profile(faces[0], v, p)));
                        ends[v].AddRange(profile.Select(p => Profile(faces[1], v, p)).Reverse());
                        ends[v].Add(Shrunk(faces[1], v, ratio));
                    }
                }
                else if (faces.Length == 2)
                {
                    foreach (var v in ends.Keys) ends[v].AddRange(new[] { Shrunk(faces[0], v, ratio), Shrunk(faces[1], v, ratio) });
                }
                else if (faces.Length == 1)
                {
                    foreach (var v in ends.Keys) ends[v].AddRange(new[] { Shrunk(faces[0], v, ratio), (Point3d)topology[v] });
                }
                var valley = faces.Length == 2 && e < useEdge.Count && useEdge[e];
                for (var i = 0; i + 1 < ends[a].Count; i++)
                {
                    var material = valley ? borderIndex + 1 : 0;
                    builder.Face(up, material, ends[a][i], ends[a][i + 1], ends[b][i + 1], ends[b][i]);
                }
                foreach (var v in ends.Keys)
                {
                    for (var i = 0; i + 1 < ends[v].Count; i++)
                    {
                        var key = (Math.Min(builder.Vertex(ends[v][i]), builder.Vertex(ends[v][i + 1])), Math.Max(builder.Vertex(ends[v][i]), builder.Vertex(ends[v][i + 1])));
                        if (!segments[v].Remove(key)) segments[v].Add(key);
                    }
                }
            }
            // a segment met twice at a vertex lies between two strips (a face's side of two valleys): not a hole side
            for (var v = 0; v < topology.Count; v++)
            {
                foreach (var (i, j) in segments[v])
                {
                    builder.Face(normals[v], lowered[v] ? borderIndex + 1 : 0, builder.Vertex(Centre(v)), i, j);
                }
            }
            return builder.Build(smooth);
        }

        // Faces given by points, turned to agree with a reference direction; points closer than a tolerance are one
        // vertex and faces that collapse are left out (a quad with two equal corners becomes a triangle).
        private sealed class Builder
        {
            private readonly Mesh mesh = new Mesh();
            private readonly List<int> materials = new List<int>();
            private readonly Dictionary<(long, long, long), int> index = new Dictionary<(long, long, long), int>();
            private readonly double grid;

            public Builder(Mesh reference)
            {
                grid = Math.Max(reference.GetBoundingBox(true).Diagonal.Length * 1e-7, 1e-12);
            }

            public int Vertex(Point3d p)
            {
                var key = ((long)Math.Round(p.X / grid), (long)Math.Round(p.Y / grid), (long)Math.Round(p.Z / grid));
                if (!index.TryGetValue(key, out var i)) i = index[key] = mesh.Vertices.Add(p);
                return i;
            }

            public void Face(Vector3d up, int material, params Point3d[] points) => Face(up, material, points.Select(Vertex).ToArray());

            public void Face(Vector3d up, int material, params int[] corners)
            {
                var ids = new List<int>();
                foreach (var id in corners)
                {
                    if (ids.Count == 0 || ids[ids.Count - 1] != id) ids.Add(id);
                }
                while (ids.Count > 1 && ids[0] == ids[ids.Count - 1]) ids.RemoveAt(ids.Count - 1);
                if (ids.Count < 3 || ids.Distinct().Count() != ids.Count) return;
                if (ids.Count > 4)
                {
                    for (var k = 1; k + 1 < ids.Count; k++) Face(up, material, ids[0], ids[k], ids[k + 1]);
                    return;
                }
                var normal = Vector3d.Zero;
                for (var k = 0; k < ids.Count; k++)
                {
                    Point3d p = mesh.Vertices[ids[k]], q = mesh.Vertices[ids[(k + 1) % ids.Count]];
                    normal += Vector3d.CrossProduct((Vector3d)p, (Vector3d)q);
                }
                if (normal.Length < 1e-18) return;
                if (normal * up < 0) ids.Reverse();
                mesh.Faces.AddFace(ids.Count == 4 ? new MeshFace(ids[0], ids[1], ids[2], ids[3]) : new MeshFace(ids[0], ids[1], ids[2]));
                materials.Add(material);
            }

            public Tuple<Mesh, List<int>> Build(bool welded)
            {
                var result = mesh;
                if (!welded)
                {
                    result = new Mesh();
                    foreach (var f in mesh.Faces)
                    {
                        var corners = f.IsQuad ? new[] { f.A, f.B, f.C, f.D } : new[] { f.A, f.B, f.C };
                        var ids = corners.Select(v => result.Vertices.Add(mesh.Vertices[v])).ToArray();
                        result.Faces.AddFace(ids.Length == 4 ? new MeshFace(ids[0], ids[1], ids[2], ids[3]) : new MeshFace(ids[0], ids[1], ids[2]));
                    }
                }
                result.UnifyNormals();
                result.Normals.ComputeNormals();
                return Tuple.Create(result, materials);
            }
        }
    }
}
