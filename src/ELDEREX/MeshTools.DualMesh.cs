using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;

namespace ELDEREX
{
    public static partial class MeshTools
    {
        // Blend between a mesh (Delaunay, weight 0) and its dual (Voronoi, weight 1): in each face, each corner v moves
        // toward the face's center by its vertex weight w, Q = v + w (center - v). Item1: the faces' sides between their
        // moved corners (shrunk faces). Item2: around each vertex, the moved corners of two faces sharing an edge joined
        // (through the edge's middle moved by w when middlePoint); with nakedEdge, on each naked edge the moved corner goes
        // to the edge's middle moved by w and on to the vertex, closing the cells of the boundary.
        // Center: 0 circumcenter, 1 centroid, 2 incenter (triangles; other faces take their centroid).
        public static Tuple<List<Line>, List<Line>> DualMesh(Mesh mesh, List<double> weights, int centerType, bool middlePoint, bool nakedEdge)
        {
            var topology = mesh.TopologyVertices;
            var corners = mesh.Faces.Select(f => f.IsQuad ? new[] { f.A, f.B, f.C, f.D } : new[] { f.A, f.B, f.C }).ToArray();
            var centers = corners.Select(c => FaceCenter(c.Select(i => (Point3d)mesh.Vertices[i]).ToArray(), centerType)).ToArray();
            Point3d Moved(Point3d from, Point3d to, int vertex) => from + (to - from) * weights[vertex];
            Point3d Corner(int face, int topologyVertex, out int vertex)
            {
                vertex = corners[face].First(i => topology.TopologyVertexIndex(i) == topologyVertex);
                return Moved(mesh.Vertices[vertex], centers[face], vertex);
            }

            var faceLines = new List<Line>();
            for (var f = 0; f < corners.Length; f++)
            {
                var q = corners[f].Select(i => Moved(mesh.Vertices[i], centers[f], i)).ToArray();
                for (var k = 0; k < q.Length; k++)
                {
                    faceLines.Add(new Line(q[k], q[(k + 1) % q.Length]));
                }
            }

            var dualLines = new List<Line>();
            for (var e = 0; e < mesh.TopologyEdges.Count; e++)
            {
                var faces = mesh.TopologyEdges.GetConnectedFaces(e);
                var pair = mesh.TopologyEdges.GetTopologyVertices(e);
                var middle = mesh.TopologyEdges.EdgeLine(e).PointAt(0.5);
                foreach (var t in new[] { pair.I, pair.J })
                {
                    if (faces.Length == 2)
                    {
                        var a = Corner(faces[0], t, out var v);
                        var b = Corner(faces[1], t, out _);
                        if (middlePoint)
                        {
                            var m = Moved(mesh.Vertices[v], middle, v);
                            dualLines.Add(new Line(a, m));
                            dualLines.Add(new Line(m, b));
                        }
                        else
                        {
                            dualLines.Add(new Line(a, b));
                        }
                    }
                    else if (faces.Length == 1 && nakedEdge)
                    {
                        var a = Corner(faces[0], t, out var v);
                        var m = Moved(mesh.Vertices[v], middle, v);
                        dualLines.Add(new Line(a, m));
                        dualLines.Add(new Line(m, mesh.Vertices[v]));
                    }
                }
            }
            return Tuple.Create(faceLines, dualLines);
        }

        private static Point3d FaceCenter(Point3d[] p, int centerType)
        {
            var centroid = new Point3d(p.Average(x => x.X), p.Average(x => x.Y), p.Average(x => x.Z));
            if (p.Length != 3 || centerType == 1) return centroid;
            Vector3d ab = p[1] - p[0], ac = p[2] - p[0];
            var n = Vector3d.CrossProduct(ab, ac);
            if (n.SquareLength <= 0) return centroid;
            if (centerType == 2)
            {
                double a = p[1].DistanceTo(p[2]), b = p[2].DistanceTo(p[0]), c = p[0].DistanceTo(p[1]);
                return new Point3d((a * p[0].X + b * p[1].X + c * p[2].X) / (a + b + c), (a * p[0].Y + b * p[1].Y + c * p[2].Y) / (a + b + c), (a * p[0].Z + b * p[1].Z + c * p[2].Z) / (a + b + c));
            }
            return p[0] + (Vector3d.CrossProduct(n, ab) * ac.SquareLength + Vector3d.CrossProduct(ac, n) * ab.SquareLength) / (2 * n.SquareLength);
        }
    }
}
