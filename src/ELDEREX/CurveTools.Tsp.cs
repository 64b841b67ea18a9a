using System;
using System.Collections.Generic;
using System.Linq;
using Grasshopper;
using Grasshopper.Kernel.Data;
using Rhino.Geometry;

namespace ELDEREX
{
    public static partial class CurveTools
    {
        // Closed tour through the points of a mesh along its edges, without self intersection (see TspByFaceInsertion),
        // started on the topology edge firstEdgeIndex. Item1 the closed polyline, Item2 its points, Item3 the mesh vertex
        // index of each, Item4 the vertices left out.
        public static Tuple<Polyline, List<Point3d>, List<int>, List<int>> TSP_WithMesh(Mesh mesh, int firstEdgeIndex, int algorithm, int seed)
        {
            var topology = mesh.TopologyVertices;
            var points = Enumerable.Range(0, topology.Count).Select(t => (Point3d)topology[t]).ToList();
            var faces = mesh.Faces.Select(f => (f.IsQuad ? new[] { f.A, f.B, f.C, f.D } : new[] { f.A, f.B, f.C }).Select(topology.TopologyVertexIndex).ToArray()).ToList();
            var edge = mesh.TopologyEdges.GetTopologyVertices(Math.Max(0, Math.Min(firstEdgeIndex, mesh.TopologyEdges.Count - 1)));
            var cycle = TspByFaceInsertion(points, faces, edge.I, edge.J, new bool[points.Count], algorithm, new Random(seed), 0);
            var used = new HashSet<int>(cycle);
            var indexes = cycle.Select(t => topology.MeshVertexIndices(t)[0]).ToList();
            var errors = Enumerable.Range(0, points.Count).Where(t => !used.Contains(t)).Select(t => topology.MeshVertexIndices(t)[0]).ToList();
            var tour = cycle.Select(t => points[t]).ToList();
            return Tuple.Create(Closed(tour), tour, indexes, errors);
        }

        // The same on a topology of cells (points, points of each face in order, points of each edge), started on edge
        // firstEdge; Item3 the point indexes in tour order, Item4 the points left out.
        public static Tuple<Polyline, List<Point3d>, List<int>, List<int>> TSP_fromTopologySimple(int firstEdge, int seed, int algorithm, List<Point3d> points,
            DataTree<int> facePoints, List<Curve> edges, DataTree<int> edgePoints, DataTree<int> faceEdges, DataTree<int> edgeFaces)
        {
            var pair = edgePoints.Branch(Math.Max(0, Math.Min(firstEdge, edgePoints.BranchCount - 1)));
            var cycle = TspByFaceInsertion(points, facePoints.Branches.Select(b => b.ToArray()).ToList(), pair[0], pair[1], new bool[points.Count], algorithm, new Random(seed), 0);
            var used = new HashSet<int>(cycle);
            var tour = cycle.Select(i => points[i]).ToList();
            return Tuple.Create(Closed(tour), tour, cycle, Enumerable.Range(0, points.Count).Where(i => !used.Contains(i)).ToList());
        }

        // Covers the whole topology with tours, one a branch {k}: the first starts on a random edge, each next one on the
        // first cell (in an order shuffled by the seed) whose points are all still free. Edges whose lengths differ by less
        // than the tolerance count as equally long. Item4 ({0}) holds the points no tour went through.
        public static Tuple<DataTree<Polyline>, DataTree<Point3d>, DataTree<int>, DataTree<int>> TSP_fromTopology(double tolerance, int seed, int algorithm, List<Point3d> points,
            DataTree<int> facePoints, List<Curve> edges, DataTree<int> edgePoints, DataTree<int> faceEdges, DataTree<int> edgeFaces)
        {
            var random = new Random(seed);
            var faces = facePoints.Branches.Select(b => b.ToArray()).ToList();
            var visited = new bool[points.Count];
            var polylines = new DataTree<Polyline>();
            var tourPoints = new DataTree<Point3d>();
            var indexes = new DataTree<int>();
            var order = Enumerable.Range(0, faces.Count).OrderBy(_ => random.Next()).ToList();
            var start = edgePoints.BranchCount > 0 ? edgePoints.Branch(random.Next(0, edgePoints.BranchCount)) : null;
            while (start != null && start.Count >= 2)
            {
                var cycle = TspByFaceInsertion(points, faces, start[0], start[1], visited, algorithm, random, tolerance);
                var path = new GH_Path(polylines.BranchCount);
                var tour = cycle.Select(i => points[i]).ToList();
                polylines.Add(Closed(tour), path);
                tourPoints.AddRange(tour, path);
                indexes.AddRange(cycle, path);
                var next = order.Select(f => faces[f]).FirstOrDefault(f => f.Length >= 3 && f.All(i => !visited[i]));
                start = next?.Take(2).ToList();
            }
            var errors = new DataTree<int>();
            errors.AddRange(Enumerable.Range(0, points.Count).Where(i => !visited[i]), new GH_Path(0));
            return Tuple.Create(polylines, tourPoints, indexes, errors);
        }

        private static Polyline Closed(List<Point3d> tour)
        {
            var polyline = new Polyline(tour);
            if (tour.Count > 1) polyline.Add(tour[0]);
            return polyline;
        }

        // Hamiltonian-like cycle grown on a topology of faces (point indexes in order around each face): it starts as the
        // edge a-b gone and back, then again and again replaces one of its edges u-v by the other way around a face that
        // has u-v as a side and only free points besides, so the cycle stays the boundary of a disk of faces and never
        // crosses itself. Which edge grows: 0 the first in the cycle, 1 the last, 2 a random one, 3 the shortest, 4 the
        // longest, 5 the lowest (middle with the smallest Z). Visited points are marked in visited.
        private static List<int> TspByFaceInsertion(List<Point3d> points, List<int[]> faces, int a, int b, bool[] visited, int algorithm, Random random, double tolerance)
        {
            var cycle = new List<int> { a, b };
            visited[a] = visited[b] = true;
            var facesOfPoint = new Dictionary<int, List<int>>();
            for (var f = 0; f < faces.Count; f++)
            {
                foreach (var p in faces[f].Distinct())
                {
                    if (!facesOfPoint.TryGetValue(p, out var list)) facesOfPoint[p] = list = new List<int>();
                    list.Add(f);
                }
            }
            while (true)
            {
                var candidates = new List<(int position, List<int> inserted, double key)>();
                for (var i = 0; i < cycle.Count; i++)
                {
                    int u = cycle[i], v = cycle[(i + 1) % cycle.Count];
                    if (!facesOfPoint.TryGetValue(u, out var around)) continue;
                    foreach (var f in around)
                    {
                        var inserted = OtherWayAround(faces[f], u, v);
                        if (inserted == null || inserted.Count == 0 || inserted.Any(p => visited[p]) || inserted.Distinct().Count() != inserted.Count) continue;
                        var key = algorithm switch
                        {
                            3 => points[u].DistanceTo(points[v]),
                            4 => -points[u].DistanceTo(points[v]),
                            5 => (points[u].Z + points[v].Z) / 2,
                            _ => 0.0
                        };
                        candidates.Add((i, inserted, key));
                        break;
                    }
                }
                if (candidates.Count == 0) break;
                var chosen = candidates[0];
                if (algorithm == 1) chosen = candidates[candidates.Count - 1];
                else if (algorithm == 2) chosen = candidates[random.Next(candidates.Count)];
                else if (algorithm >= 3)
                {
                    foreach (var c in candidates)
                    {
                        if (c.key < chosen.key - tolerance) chosen = c;
                    }
                }
                cycle.InsertRange(chosen.position + 1, chosen.inserted);
                foreach (var p in chosen.inserted) visited[p] = true;
            }
            return cycle;
        }

        // Points of the face met going from u to v the other way than the side u-v (null when u-v is no side of it).
        private static List<int> OtherWayAround(int[] face, int u, int v)
        {
            var n = face.Length;
            var pu = Array.IndexOf(face, u);
            if (pu < 0 || n < 3) return null;
            var step = face[(pu + 1) % n] == v ? -1 : face[(pu - 1 + n) % n] == v ? 1 : 0;
            if (step == 0) return null;
            var others = new List<int>();
            for (var k = (pu + step + n) % n; face[k] != v; k = (k + step + n) % n)
            {
                others.Add(face[k]);
            }
            return others;
        }
    }
}
