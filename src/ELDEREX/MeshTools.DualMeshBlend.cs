using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;

namespace ELDEREX
{
    public static partial class MeshTools
    {
        // The blend between a mesh (weight 0) and its dual (weight 1) as a mesh, with the corners Q = v + w (center - v)
        // and the edge points M = v + w (middle - v) of the lines overload: each face shrunk to its moved corners; the
        // cell of each vertex as a fan of triangles from the vertex lifted along its normal by its height; between them,
        // on each side of an edge, the quad from the shrunk face's side to the edge points (without middle points, two
        // triangles between the shrunk sides of the two faces). On naked edges the cells close through the edge points
        // and the vertex when integrateEdges, else naked edges get nothing. Points closer than the tolerance are welded
        // and the faces that collapse removed, so weight 0 gives the mesh back and weight 1 its dual.
        public static Mesh DualMesh(Mesh mesh, List<double> weights, bool middlePoint, int centerType, bool integrateEdges, List<double> heights, double tolerance)
        {
            var topology = mesh.TopologyVertices;
            var edges = mesh.TopologyEdges;
            var normals = mesh.DuplicateMesh().Normals;
            normals.ComputeNormals();
            var corners = mesh.Faces.Select(f => f.IsQuad ? new[] { f.A, f.B, f.C, f.D } : new[] { f.A, f.B, f.C }).ToArray();
            var centers = corners.Select(c => FaceCenter(c.Select(i => (Point3d)mesh.Vertices[i]).ToArray(), centerType)).ToArray();
            Point3d Vertex(int i) => mesh.Vertices[i];
            Point3d Moved(int vertex, Point3d to) => Vertex(vertex) + (to - Vertex(vertex)) * weights[vertex];
            Point3d Corner(int face, int vertex) => Moved(vertex, centers[face]);
            Point3d Lifted(int vertex) => Vertex(vertex) + (Vector3d)normals[vertex] * heights[vertex];

            var blend = new Mesh();
            void Add(params Point3d[] points)
            {
                var start = blend.Vertices.Count;
                foreach (var p in points) blend.Vertices.Add(p);
                if (points.Length == 3) blend.Faces.AddFace(start, start + 1, start + 2);
                else blend.Faces.AddFace(start, start + 1, start + 2, start + 3);
            }

            for (var f = 0; f < corners.Length; f++)
            {
                var c = corners[f];
                Add(c.Select(i => Corner(f, i)).ToArray());
                for (var k = 0; k < c.Length; k++)
                {
                    int a = c[k], b = c[(k + 1) % c.Length];
                    var e = edges.GetEdgeIndex(topology.TopologyVertexIndex(a), topology.TopologyVertexIndex(b));
                    var faces = edges.GetConnectedFaces(e);
                    var middle = edges.EdgeLine(e).PointAt(0.5);
                    Point3d ma = Moved(a, middle), mb = Moved(b, middle);
                    if (faces.Length == 2 && middlePoint)
                    {
                        Add(Corner(f, b), Corner(f, a), ma, mb);
                        Add(Lifted(a), ma, Corner(f, a));
                        Add(Lifted(b), Corner(f, b), mb);
                    }
                    else if (faces.Length == 2)
                    {
                        var g = faces[0] == f ? faces[1] : faces[0];
                        var ga = corners[g].First(i => topology.TopologyVertexIndex(i) == topology.TopologyVertexIndex(a));
                        Add(Corner(f, b), Corner(f, a), Corner(g, ga));
                        Add(Lifted(a), Corner(g, ga), Corner(f, a));
                    }
                    else if (faces.Length == 1 && integrateEdges)
                    {
                        Add(Corner(f, b), Corner(f, a), ma, mb);
                        Add(Lifted(a), ma, Corner(f, a));
                        Add(Lifted(b), Corner(f, b), mb);
                        Add(Lifted(a), Vertex(a), ma);
                        Add(Lifted(b), mb, Vertex(b));
                    }
                }
            }
            var welded = WeldVerticesWithTolerance_Optimized(blend, tolerance);
            welded.Normals.ComputeNormals();
            return welded;
        }
    }
}
