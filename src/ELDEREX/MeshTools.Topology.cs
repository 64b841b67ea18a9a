/*
 * Welds, splits and inspects meshes through vertex and face connectivity. Both welds find close
 * vertex pairs with ClosePairs' grid and differ only in how they group them: union-find chains
 * with averaged positions, or one merge per vertex onto an earlier kept vertex. Each hands its
 * vertex map to Rebuild, which renumbers vertices and drops collapsed faces. The disjoin methods
 * group faces that share an edge by vertex indices (EdgeKeys) and cut the mesh with Parts and
 * ExtractFaces. The naked-loop methods walk one-face edges in the direction of the face winding.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;

namespace ELDEREX
{
    public static partial class MeshTools
    {
        // Vertices closer than the tolerance, directly or through a chain of such neighbours, become one vertex at
        // their average (grid of tolerance-sized cells for the neighbour search, union-find for the chains).
        // Faces that collapse lose their repeated corners, or go when fewer than three are left.
        public static Mesh WeldVerticesWithTolerance_Optimized(Mesh mesh, double tolerance)
        {
            var points = mesh.Vertices.ToPoint3dArray();
            var parent = Enumerable.Range(0, points.Length).ToArray();
            // Path halving: each step hooks x to its grandparent, which keeps chains short for
            // later finds.
            int Find(int x)
            {
                while (parent[x] != x) x = parent[x] = parent[parent[x]];
                return x;
            }
            foreach (var (i, j) in ClosePairs(points, tolerance))
            {
                // With tolerance 1 and points at x = 0, 0.8 and 1.6, the pairs (0,1) and (1,2)
                // join all three points, even though 0 and 1.6 are farther apart than the
                // tolerance; the weld lands at x = 0.8.
                parent[Find(i)] = Find(j);
            }
            // Every vertex maps to its root, so Rebuild sees one group per root.
            return Rebuild(mesh, points, Enumerable.Range(0, points.Length).Select(Find).ToArray(), true);
        }

        // Older weld: each vertex goes onto the first earlier kept vertex within the tolerance (no averaging, no chains).
        public static Mesh WeldMesh(Mesh mesh, double tolerance)
        {
            var points = mesh.Vertices.ToPoint3dArray();
            var map = Enumerable.Range(0, points.Length).ToArray();
            // Pairs are sorted by their larger index, then their smaller one, so each vertex is
            // tried against its earliest close neighbour first.
            foreach (var (i, j) in ClosePairs(points, tolerance).OrderBy(p => Math.Max(p.Item1, p.Item2)).ThenBy(p => Math.Min(p.Item1, p.Item2)))
            {
                int first = Math.Min(i, j), last = Math.Max(i, j);
                // Only a vertex that has not moved yet merges, and only onto one that is still
                // kept. With 0-1 and 1-2 close but 0-2 not, 1 goes to 0 and 2 stays, because 1 is
                // no longer kept.
                if (map[last] == last && map[first] == first)
                {
                    // first can never be moved later, because every pair having first as its
                    // larger index was sorted earlier.
                    map[last] = first;
                }
            }
            // Without averaging, the kept vertex alone sets the welded position.
            return Rebuild(mesh, points, map, false);
        }

        // Each face as a mesh of its own.
        public static List<Mesh> MeshExplodeExtractAllFacesAsMeshes(Mesh mesh)
        {
            // Each one-face mesh gets its own copies of its corners and their attributes.
            return Enumerable.Range(0, mesh.Faces.Count).Select(i => ExtractFaces(mesh, new[] { i })).ToList();
        }

        // The parts of a mesh that hold together through welded edges (edges whose two faces share the vertex
        // indices): union of faces over shared edges; materials gives each face its part.
        public static List<Mesh> DisjoinMeshAlongEdges(Mesh mesh, out int[] materials)
        {
            var parent = Enumerable.Range(0, mesh.Faces.Count).ToArray();
            int Find(int x)
            {
                while (parent[x] != x) x = parent[x] = parent[parent[x]];
                return x;
            }
            // owner holds the first face seen on each edge key. Every later face on that key joins
            // its group, so three or more faces on one edge all end up together.
            var owner = new Dictionary<(int, int), int>();
            for (var f = 0; f < mesh.Faces.Count; f++)
            {
                foreach (var key in EdgeKeys(mesh.Faces[f]))
                {
                    if (owner.TryGetValue(key, out var other)) parent[Find(f)] = Find(other);
                    else owner[key] = f;
                }
            }
            var part = new Dictionary<int, int>();
            materials = new int[mesh.Faces.Count];
            for (var f = 0; f < mesh.Faces.Count; f++)
            {
                var root = Find(f);
                // Parts are numbered in order of their lowest face index, so face 0 is in part 0.
                if (!part.TryGetValue(root, out var p)) part[root] = p = part.Count;
                materials[f] = p;
            }
            return Parts(mesh, materials, part.Count);
        }

        // Same parts found by flood fill: from each face not yet reached, spread over the welded edges.
        public static List<Mesh> DisjoinMeshAlongEdgesGrok(Mesh mesh, out int[] materials)
        {
            // Each key lists every face on it, including the face itself, which is skipped later
            // as already reached.
            var byEdge = new Dictionary<(int, int), List<int>>();
            for (var f = 0; f < mesh.Faces.Count; f++)
            {
                foreach (var key in EdgeKeys(mesh.Faces[f]))
                {
                    if (!byEdge.TryGetValue(key, out var list)) byEdge[key] = list = new List<int>();
                    list.Add(f);
                }
            }
            var part = Enumerable.Repeat(-1, mesh.Faces.Count).ToArray();
            var count = 0;
            for (var start = 0; start < mesh.Faces.Count; start++)
            {
                if (part[start] >= 0) continue;
                // A breadth-first spread numbers the parts as DisjoinMeshAlongEdges does, in order
                // of their lowest face.
                var queue = new Queue<int>();
                queue.Enqueue(start);
                part[start] = count;
                while (queue.Count > 0)
                {
                    var f = queue.Dequeue();
                    foreach (var g in EdgeKeys(mesh.Faces[f]).SelectMany(k => byEdge[k]).Where(g => part[g] < 0))
                    {
                        part[g] = count;
                        queue.Enqueue(g);
                    }
                }
                count++;
            }
            materials = part;
            return Parts(mesh, part, count);
        }

        // Closed loops of naked edges, each as the mesh vertex indices in the direction of the faces.
        public static List<List<int>> ListOfNakedVertexOnMeshConsistantOrientation(Mesh mesh)
        {
            var topo = mesh.TopologyVertices;
            var edges = mesh.TopologyEdges;
            // Naked edges are stored as directed mesh-vertex pairs, keyed by the topology vertex
            // they leave. This lets a walk find its next edge even across unwelded vertex copies.
            var outgoing = new Dictionary<int, List<(int from, int to)>>();
            for (var e = 0; e < edges.Count; e++)
            {
                var faces = edges.GetConnectedFaces(e);
                // Only edges with exactly one face count; edges with two or more faces are
                // skipped.
                if (faces.Length != 1) continue;
                var f = mesh.Faces[faces[0]];
                var n = f.IsQuad ? 4 : 3;
                var pair = edges.GetTopologyVertices(e);
                // The face side matching the edge gives the edge's direction in the face's
                // winding, from a to b; only the first matching side is taken.
                for (var k = 0; k < n; k++)
                {
                    int a = f[k], b = f[(k + 1) % n];
                    int ta = topo.TopologyVertexIndex(a), tb = topo.TopologyVertexIndex(b);
                    if ((ta == pair.I && tb == pair.J) || (ta == pair.J && tb == pair.I))
                    {
                        if (!outgoing.TryGetValue(ta, out var list)) outgoing[ta] = list = new List<(int, int)>();
                        list.Add((a, b));
                        break;
                    }
                }
            }
            var loops = new List<List<int>>();
            foreach (var start in outgoing.Keys.OrderBy(k => k).ToList())
            {
                // A start with several unused outgoing edges, as where two loops touch, gives one
                // loop per edge.
                while (outgoing.TryGetValue(start, out var list) && list.Count > 0)
                {
                    var loop = new List<int>();
                    var t = start;
                    // Each step uses up the edge, records the face's vertex a and moves to the
                    // topology vertex of b. The walk ends back at start or where no unused edge
                    // leaves, and in the second case the list holds an open chain.
                    while (outgoing.TryGetValue(t, out var next) && next.Count > 0)
                    {
                        var (a, b) = next[0];
                        next.RemoveAt(0);
                        loop.Add(a);
                        t = topo.TopologyVertexIndex(b);
                        if (t == start) break;
                    }
                    loops.Add(loop);
                }
            }
            return loops;
        }

        // The same loops, each holding every mesh vertex that sits at a vertex of the loop (unwelded copies included).
        public static List<List<int>> ListOfNakedVertexOnMesh(Mesh mesh)
        {
            var topo = mesh.TopologyVertices;
            // Each loop vertex is widened to every mesh vertex at its topology vertex; Distinct
            // keeps first occurrences in loop order.
            return ListOfNakedVertexOnMeshConsistantOrientation(mesh).Select(loop => loop.SelectMany(v => topo.MeshVertexIndices(topo.TopologyVertexIndex(v))).Distinct().ToList()).ToList();
        }

        // A mesh of the given faces only, with their vertices (normals, colours, texture coordinates kept).
        public static Mesh ExtractFaces(Mesh mesh, IEnumerable<int> faceIndexes)
        {
            var result = new Mesh();
            var map = new Dictionary<int, int>();
            // Attributes are copied only when they have exactly one entry per vertex, so the new
            // lists stay parallel to the new vertices.
            bool normals = mesh.Normals.Count == mesh.Vertices.Count, colors = mesh.VertexColors.Count == mesh.Vertices.Count, uv = mesh.TextureCoordinates.Count == mesh.Vertices.Count;
            // Vertices are created on first use, in face order, so corners shared among the chosen
            // faces stay shared; a face index listed twice adds its face twice.
            int Map(int v)
            {
                if (map.TryGetValue(v, out var n)) return n;
                n = map[v] = result.Vertices.Add(mesh.Vertices[v]);
                if (normals) result.Normals.Add(mesh.Normals[v]);
                if (colors) result.VertexColors.Add(mesh.VertexColors[v]);
                if (uv) result.TextureCoordinates.Add(mesh.TextureCoordinates[v]);
                return n;
            }
            foreach (var i in faceIndexes)
            {
                var f = mesh.Faces[i];
                result.Faces.AddFace(f.IsQuad ? new MeshFace(Map(f.A), Map(f.B), Map(f.C), Map(f.D)) : new MeshFace(Map(f.A), Map(f.B), Map(f.C)));
            }
            return result;
        }

        private static List<Mesh> Parts(Mesh mesh, int[] materials, int count)
        {
            // One mesh is made for each number from 0 to count - 1; a number that no face carries
            // gives an empty mesh.
            return Enumerable.Range(0, count).Select(p => ExtractFaces(mesh, Enumerable.Range(0, materials.Length).Where(f => materials[f] == p))).ToList();
        }

        private static IEnumerable<(int, int)> EdgeKeys(MeshFace f)
        {
            var n = f.IsQuad ? 4 : 3;
            for (var k = 0; k < n; k++)
            {
                int a = f[k], b = f[(k + 1) % n];
                // The pair is sorted, so two faces that run along the edge in opposite directions
                // give the same key.
                yield return a < b ? (a, b) : (b, a);
            }
        }

        // Pairs of points closer than the tolerance, found through a grid of tolerance-sized cells.
        private static IEnumerable<(int, int)> ClosePairs(Point3d[] points, double tolerance)
        {
            // Cells as wide as the tolerance put any close pair in the same or an adjacent cell on
            // each axis, so the 27 cells around a point are enough. The 1e-12 floor avoids
            // dividing by a zero tolerance. For example, tolerance 0.5 puts x = 1.2 in cell 2.
            var cell = Math.Max(tolerance, 1e-12);
            var grid = new Dictionary<(long, long, long), List<int>>();
            (long, long, long) Cell(Point3d p) => ((long)Math.Floor(p.X / cell), (long)Math.Floor(p.Y / cell), (long)Math.Floor(p.Z / cell));
            for (var i = 0; i < points.Length; i++)
            {
                var c = Cell(points[i]);
                if (!grid.TryGetValue(c, out var list)) grid[c] = list = new List<int>();
                list.Add(i);
            }
            for (var i = 0; i < points.Length; i++)
            {
                var (x, y, z) = Cell(points[i]);
                for (var dx = -1; dx <= 1; dx++)
                for (var dy = -1; dy <= 1; dy++)
                for (var dz = -1; dz <= 1; dz++)
                {
                    if (!grid.TryGetValue((x + dx, y + dy, z + dz), out var list)) continue;
                    foreach (var j in list)
                    {
                        // Requiring j > i reports each pair once, smaller index first; the
                        // distance test drops neighbours that share a cell but are farther apart
                        // than the tolerance.
                        if (j > i && points[i].DistanceTo(points[j]) <= tolerance) yield return (i, j);
                    }
                }
            }
        }

        // New mesh whose vertex i is the group map[i] (at the group's average, or at the kept vertex), faces renumbered.
        private static Mesh Rebuild(Mesh mesh, Point3d[] points, int[] map, bool average)
        {
            var result = new Mesh();
            var index = new Dictionary<int, int>();
            var sums = new List<Vector3d>();
            var counts = new List<int>();
            var newIndex = new int[points.Length];
            for (var i = 0; i < points.Length; i++)
            {
                // Groups get new indices in order of their first member, so vertex 0's group
                // becomes new vertex 0.
                if (!index.TryGetValue(map[i], out var n))
                {
                    n = index[map[i]] = sums.Count;
                    sums.Add(Vector3d.Zero);
                    counts.Add(0);
                }
                newIndex[i] = n;
                // When averaging is off, only the kept vertex (the one whose map entry is itself)
                // adds to its group's sum, so the count is 1.
                if (average || map[i] == i)
                {
                    sums[n] += (Vector3d)points[i];
                    counts[n]++;
                }
            }
            for (var n = 0; n < sums.Count; n++)
            {
                result.Vertices.Add(Point3d.Origin + sums[n] / counts[n]);
            }
            foreach (var f in mesh.Faces)
            {
                var corners = new List<int>();
                // Corners that map to an already seen vertex are dropped in order; for example, a
                // quad mapped to 5, 7, 7, 9 becomes the triangle 5, 7, 9.
                foreach (var v in (f.IsQuad ? new[] { f.A, f.B, f.C, f.D } : new[] { f.A, f.B, f.C }).Select(v => newIndex[v]))
                {
                    if (!corners.Contains(v)) corners.Add(v);
                }
                if (corners.Count == 3) result.Faces.AddFace(corners[0], corners[1], corners[2]);
                if (corners.Count == 4) result.Faces.AddFace(corners[0], corners[1], corners[2], corners[3]);
            }
            // The result holds only positions, faces and freshly computed normals; colours and
            // texture coordinates are not carried over.
            result.Normals.ComputeNormals();
            return result;
        }
    }
}
