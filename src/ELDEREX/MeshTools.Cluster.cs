using System;
using System.Collections.Generic;
using System.Linq;
using Grasshopper;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;

namespace ELDEREX
{
    public static partial class MeshTools
    {
        // Clusters of faces grown from seeds: a tree of one branch makes each point the seed of its own cluster,
        // several branches make each branch one cluster (its points' closest faces). Each cluster takes its seed faces
        // and then, ring after ring (rowsNumber rings), the free faces next to its last ring, clusters taking turns.
        // lines: one branch a cluster, from the centre of each face to the centre of the face it grew from.
        public static List<Mesh> GrowMeshFromDataTreeOfPoints(Mesh mesh, GH_Structure<GH_Point> points, int rowsNumber, ref DataTree<Line> lines)
        {
            var neighbours = FaceNeighbours(mesh);
            var seeds = SeedFaces(mesh, points);
            var owner = Enumerable.Repeat(-1, mesh.Faces.Count).ToArray();
            var rings = new List<List<int>>();
            for (var c = 0; c < seeds.Count; c++)
            {
                rings.Add(seeds[c].Where(f => owner[f] < 0).Distinct().ToList());
                rings[c].ForEach(f => owner[f] = c);
                lines.EnsurePath(new GH_Path(c));
            }
            for (var row = 0; row < rowsNumber; row++)
            {
                for (var c = 0; c < seeds.Count; c++)
                {
                    var next = new List<int>();
                    foreach (var f in rings[c])
                    {
                        foreach (var n in neighbours[f].Where(n => owner[n] < 0))
                        {
                            owner[n] = c;
                            next.Add(n);
                            lines.Add(new Line(mesh.Faces.GetFaceCenter(f), mesh.Faces.GetFaceCenter(n)), new GH_Path(c));
                        }
                    }
                    rings[c] = next;
                }
            }
            return Enumerable.Range(0, seeds.Count).Select(c => ExtractFaces(mesh, Enumerable.Range(0, owner.Length).Where(f => owner[f] == c))).ToList();
        }

        // A material (cluster index) for each face, clusters with irregular outlines as puzzle pieces. Seeds as for
        // GrowMeshFromDataTreeOfPoints; without acceptBorders the faces on the naked border make one cluster of their
        // own (the frame) that nobody grows into. Clusters then grow rowsNumber rounds, taking each free neighbour with
        // an even chance (random of the seed); then up to maxNumberIt rounds give each free face next to a cluster to
        // one of them at random; faces still free make clusters of their connected parts. Clusters of less than
        // minNumber faces join the neighbour they share the most edges with. Materials are numbered from 0 in order.
        public static int[] GetPuzzleClustersIndexes(Mesh mesh, GH_Structure<GH_Point> points, int seed, int minNumber, int maxNumberIt, int rowsNumber, bool acceptBorders)
        {
            var random = new Random(seed);
            var neighbours = FaceNeighbours(mesh);
            var owner = Enumerable.Repeat(-1, mesh.Faces.Count).ToArray();
            var frame = -2;
            var count = 0;
            if (!acceptBorders)
            {
                var topo = mesh.TopologyEdges;
                for (var f = 0; f < owner.Length; f++)
                {
                    if (topo.GetEdgesForFace(f).Any(e => topo.GetConnectedFaces(e).Length == 1))
                    {
                        owner[f] = frame;
                    }
                }
            }
            foreach (var cluster in SeedFaces(mesh, points))
            {
                var free = cluster.Where(f => owner[f] == -1).ToList();
                if (free.Count == 0)
                {
                    continue;
                }
                free.ForEach(f => owner[f] = count);
                count++;
            }
            for (var round = 0; round < rowsNumber; round++)
            {
                var taken = new List<(int Face, int Cluster)>();
                for (var f = 0; f < owner.Length; f++)
                {
                    if (owner[f] < 0) continue;
                    foreach (var n in neighbours[f].Where(n => owner[n] == -1))
                    {
                        if (random.NextDouble() < 0.5) taken.Add((n, owner[f]));
                    }
                }
                foreach (var (face, cluster) in taken.OrderBy(t => random.Next()))
                {
                    if (owner[face] == -1) owner[face] = cluster;
                }
            }
            for (var round = 0; round < maxNumberIt && owner.Contains(-1); round++)
            {
                var taken = new List<(int, int)>();
                for (var f = 0; f < owner.Length; f++)
                {
                    var around = neighbours[f].Where(n => owner[n] >= 0).ToList();
                    if (owner[f] == -1 && around.Count > 0) taken.Add((f, owner[around[random.Next(around.Count)]]));
                }
                taken.ForEach(t => owner[t.Item1] = t.Item2);
            }
            for (var f = 0; f < owner.Length; f++)
            {
                if (owner[f] != -1) continue;
                var stack = new Stack<int>(new[] { f });
                owner[f] = count;
                while (stack.Count > 0)
                {
                    foreach (var n in neighbours[stack.Pop()].Where(n => owner[n] == -1))
                    {
                        owner[n] = count;
                        stack.Push(n);
                    }
                }
                count++;
            }
            for (var merged = true; merged;)
            {
                merged = false;
                foreach (var small in owner.Where(o => o >= 0).GroupBy(o => o).Where(g => g.Count() < minNumber).Select(g => g.Key).ToList())
                {
                    var shared = Enumerable.Range(0, owner.Length).Where(f => owner[f] == small).SelectMany(f => neighbours[f]).Select(n => owner[n]).Where(o => o >= 0 && o != small).ToList();
                    if (shared.Count == 0) continue;
                    var into = shared.GroupBy(o => o).OrderByDescending(g => g.Count()).ThenBy(g => g.Key).First().Key;
                    for (var f = 0; f < owner.Length; f++)
                    {
                        if (owner[f] == small) owner[f] = into;
                    }
                    merged = true;
                    break;
                }
            }
            var number = new Dictionary<int, int>();
            return owner.Select(o => number.TryGetValue(o, out var n) ? n : number[o] = number.Count).ToArray();
        }

        // Faces sharing an edge with each face.
        private static List<int>[] FaceNeighbours(Mesh mesh)
        {
            var topo = mesh.TopologyEdges;
            return Enumerable.Range(0, mesh.Faces.Count).Select(f => topo.GetEdgesForFace(f).SelectMany(e => topo.GetConnectedFaces(e)).Where(n => n != f).Distinct().ToList()).ToArray();
        }

        // The faces closest to the seed points: one list a point for a tree of one branch, else one a branch.
        private static List<List<int>> SeedFaces(Mesh mesh, GH_Structure<GH_Point> points)
        {
            int Face(GH_Point p) => mesh.ClosestMeshPoint(p.Value, 0).FaceIndex;
            var branches = points.Branches.Where(b => b.Count > 0).ToList();
            if (branches.Count == 1)
            {
                return branches[0].Where(p => p != null).Select(p => new List<int> { Face(p) }).ToList();
            }
            return branches.Select(b => b.Where(p => p != null).Select(Face).ToList()).ToList();
        }
    }
}
