using System;
using System.Collections.Generic;
using System.Linq;
using Grasshopper;
using Grasshopper.Kernel.Data;
using Rhino.Geometry;

namespace ELDEREX
{
    /// <summary>
    /// Mazes on a mesh by Kruskal's algorithm whose edge order follows a driver: each face is a cell, the edges between
    /// faces are taken by increasing key and opened when they join two cells not yet connected (a spanning tree: every
    /// cell is reached by exactly one way).
    /// </summary>
    public static class MazeTools
    {
        // Key of an edge: (1 - directionality) random + directionality cost, the cost depending on the driver and on the
        // alignment a in [0, 1] of the way (centre to centre) with the nearest of the number directions stored at the edge
        // (the mean of its vertices' directions turned by multiples of Pi/number about the normal):
        // 0 random (cost random), 1 directional (1 - a: corridors follow the directions), 2 try to come back (1 - the
        // alignment with the way to the maze origin, the mean of the vertices: corridors lead back to the origin),
        // 3 zig zag (|a - cos 45°|: ways at 45° to the directions, turning right and left).
        // Out: walls (closed edges, naked ones included), paths (centre to centre), cell centres, origin and destiny cell
        // of each path ({0}), unit vector of each path, the origin, with outputMesh the walls as boxes (width thickness
        // times the mean edge length, height along the normals) and for each topology edge true if it is a path.
        public static void MakeKruzkalMazeFromMesh(Mesh mesh, int seed, List<Vector3d> directions, double directionality, int number, int driver,
            double thickness, double height, bool outputMesh, ref List<Line> walls, ref List<Line> paths, ref List<Point3d> origins,
            ref DataTree<int> vertexOriginIndices, ref DataTree<int> vertexDestinyIndices, ref List<Vector3d> vectors, ref Point3d origin,
            ref Mesh wallMesh, ref bool[] isEdgePath)
        {
            var random = new Random(seed);
            var edges = mesh.TopologyEdges;
            var normals = MeshTools.VertexNormals(mesh);
            var field = Tools.FillListRepeatLast(directions ?? new List<Vector3d>(), mesh.Vertices.Count, Vector3d.XAxis);
            number = Math.Max(1, number);
            directionality = Math.Max(0, Math.Min(1, directionality));
            origin = new Point3d(mesh.Vertices.Average(v => v.X), mesh.Vertices.Average(v => v.Y), mesh.Vertices.Average(v => v.Z));
            var center = origin;
            var centers = Enumerable.Range(0, mesh.Faces.Count).Select(f => mesh.Faces.GetFaceCenter(f)).ToList();
            origins = centers;

            double Alignment(Vector3d way, Vector3d direction, Vector3d normal)
            {
                var best = 0.0;
                for (var k = 0; k < number; k++)
                {
                    var d = direction;
                    d.Rotate(k * Math.PI / number, normal);
                    if (d.Unitize()) best = Math.Max(best, Math.Abs(way * d));
                }
                return best;
            }

            var keys = new Dictionary<int, double>();
            for (var e = 0; e < edges.Count; e++)
            {
                var faces = edges.GetConnectedFaces(e);
                if (faces.Length != 2) continue;
                var way = centers[faces[1]] - centers[faces[0]];
                way.Unitize();
                var pair = edges.GetTopologyVertices(e);
                int a = mesh.TopologyVertices.MeshVertexIndices(pair.I)[0], b = mesh.TopologyVertices.MeshVertexIndices(pair.J)[0];
                var normal = normals[a] + normals[b];
                normal.Unitize();
                var alignment = Alignment(way, field[a] + field[b], normal);
                var toOrigin = center - edges.EdgeLine(e).PointAt(0.5);
                toOrigin.Unitize();
                var cost = driver switch
                {
                    1 => 1 - alignment,
                    2 => 1 - Math.Abs(way * toOrigin),
                    3 => Math.Abs(alignment - Math.Sqrt(0.5)),
                    _ => random.NextDouble()
                };
                keys[e] = (1 - directionality) * random.NextDouble() + directionality * cost;
            }

            var parent = Enumerable.Range(0, mesh.Faces.Count).ToArray();
            int Root(int f) => parent[f] == f ? f : parent[f] = Root(parent[f]);
            isEdgePath = new bool[edges.Count];
            paths = new List<Line>();
            vectors = new List<Vector3d>();
            vertexOriginIndices = new DataTree<int>();
            vertexDestinyIndices = new DataTree<int>();
            foreach (var e in keys.OrderBy(k => k.Value).Select(k => k.Key))
            {
                var faces = edges.GetConnectedFaces(e);
                int ra = Root(faces[0]), rb = Root(faces[1]);
                if (ra == rb) continue;
                parent[ra] = rb;
                isEdgePath[e] = true;
                paths.Add(new Line(centers[faces[0]], centers[faces[1]]));
                var v = centers[faces[1]] - centers[faces[0]];
                v.Unitize();
                vectors.Add(v);
                vertexOriginIndices.Add(faces[0], new GH_Path(0));
                vertexDestinyIndices.Add(faces[1], new GH_Path(0));
            }
            var open = isEdgePath;
            walls = Enumerable.Range(0, edges.Count).Where(e => !open[e]).Select(e => edges.EdgeLine(e)).ToList();
            wallMesh = outputMesh ? WallsMesh(mesh, normals, open, thickness, height) : null;
        }

        // Each closed edge as a box: the edge widened on both sides square to it in the surface, raised along the normals.
        private static Mesh WallsMesh(Mesh mesh, Vector3d[] normals, bool[] open, double thickness, double height)
        {
            var edges = mesh.TopologyEdges;
            var meanLength = Enumerable.Range(0, edges.Count).Average(e => edges.EdgeLine(e).Length);
            var result = new Mesh();
            for (var e = 0; e < edges.Count; e++)
            {
                if (open[e]) continue;
                var line = edges.EdgeLine(e);
                var pair = edges.GetTopologyVertices(e);
                var ends = new[] { pair.I, pair.J }.Select(t => mesh.TopologyVertices.MeshVertexIndices(t)[0]).ToArray();
                var side = Vector3d.CrossProduct(normals[ends[0]] + normals[ends[1]], line.Direction);
                side.Unitize();
                side *= thickness * meanLength / 2;
                var start = result.Vertices.Count;
                for (var k = 0; k < 2; k++)
                {
                    var p = k == 0 ? line.From : line.To;
                    var up = normals[ends[k]] * height;
                    foreach (var q in new[] { p - side, p + side, p + side + up, p - side + up })
                    {
                        result.Vertices.Add(q);
                    }
                }
                int[][] quads = { new[] { 0, 1, 5, 4 }, new[] { 1, 2, 6, 5 }, new[] { 2, 3, 7, 6 }, new[] { 3, 0, 4, 7 }, new[] { 0, 3, 2, 1 }, new[] { 4, 5, 6, 7 } };
                foreach (var q in quads)
                {
                    result.Faces.AddFace(start + q[0], start + q[1], start + q[2], start + q[3]);
                }
            }
            result.Normals.ComputeNormals();
            return result;
        }
    }
}
