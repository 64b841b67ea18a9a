using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;

namespace ELDEREX
{
    public static partial class MeshTools
    {
        // On each vertex, the tangent of the guide curve closest to it (at its closest point), laid on the mesh (projected
        // on the plane square to the vertex normal) and unitized, with the distance to that curve.
        public static void TangentsOnMeshVertexFromCurves(Mesh mesh, List<Curve> curves, out Vector3d[] vectors, out double[] distances)
        {
            var normals = VertexNormals(mesh);
            vectors = new Vector3d[mesh.Vertices.Count];
            distances = new double[mesh.Vertices.Count];
            for (var i = 0; i < vectors.Length; i++)
            {
                vectors[i] = TangentOnMeshFromCurves(mesh.Vertices[i], normals[i], curves, out distances[i]);
            }
        }

        // On the middle of each edge, the tangent of the closest guide curve laid on the mesh (normal: the mean of the
        // normals of the edge's ends) and unitized, with the angle between it and the edge folded into [0, Pi/2].
        public static void TangentsOnMeshEdgesFromCurves(Mesh mesh, List<Curve> curves, out Vector3d[] vectors, out double[] angles)
        {
            var normals = VertexNormals(mesh);
            vectors = new Vector3d[mesh.TopologyEdges.Count];
            angles = new double[vectors.Length];
            for (var e = 0; e < vectors.Length; e++)
            {
                var line = mesh.TopologyEdges.EdgeLine(e);
                var pair = mesh.TopologyEdges.GetTopologyVertices(e);
                var normal = normals[mesh.TopologyVertices.MeshVertexIndices(pair.I)[0]] + normals[mesh.TopologyVertices.MeshVertexIndices(pair.J)[0]];
                normal.Unitize();
                vectors[e] = TangentOnMeshFromCurves(line.PointAt(0.5), normal, curves, out _);
                var angle = Vector3d.VectorAngle(vectors[e], line.Direction);
                angles[e] = vectors[e].IsZero || double.IsNaN(angle) ? 0 : Math.Min(angle, Math.PI - angle);
            }
        }

        private static Vector3d TangentOnMeshFromCurves(Point3d point, Vector3d normal, List<Curve> curves, out double distance)
        {
            distance = double.MaxValue;
            var tangent = Vector3d.Zero;
            foreach (var curve in curves.Where(c => c != null))
            {
                if (!curve.ClosestPoint(point, out var t)) continue;
                var d = point.DistanceTo(curve.PointAt(t));
                if (d >= distance) continue;
                distance = d;
                tangent = curve.TangentAt(t);
            }
            tangent -= (tangent * normal) * normal;
            tangent.Unitize();
            return tangent;
        }
    }
}
