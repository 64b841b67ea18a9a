using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;

namespace ELDEREX
{
    public static partial class MeshTools
    {
        // Each vertex nearer than the radius to a point takes the weight of the nearest such point and is fixed (meant to
        // be anchored in Smooth Weights); the others get 0 and stay free.
        public static void WeightOnVerticeMeshFromPoints(Mesh mesh, List<Point3d> points, List<double> weights, double radius, out double[] weight, out bool[] fixedWeight)
        {
            WeightFromDistance(mesh, points.Count, weights, radius, (p, k) => p.DistanceTo(points[k]), out weight, out fixedWeight);
        }

        // The same with curves: the distance is to the closest point of each curve.
        public static void WeightOnVerticeMeshFromCurve(Mesh mesh, List<Curve> curves, List<double> weights, double radius, out double[] weight, out bool[] fixedWeight)
        {
            WeightFromDistance(mesh, curves.Count, weights, radius, (p, k) => curves[k].ClosestPoint(p, out var t) ? p.DistanceTo(curves[k].PointAt(t)) : double.MaxValue, out weight, out fixedWeight);
        }

        // Sum (or maximum) over the points of a kernel of the distance to the point over its radius u:
        // 0 Gaussian exp(-u²/2), 1 square (1 for u <= 1), 2 triangle 1 - u, 3 Epanechnikov 1 - u², 4 circle sqrt(1 - u²).
        public static void KernelWeightOnVerticeMeshFromPoints(Mesh mesh, List<Point3d> points, List<double> radius, int type, bool add, out double[] weight)
        {
            Func<double, double> kernel = type switch
            {
                1 => u => u <= 1 ? 1 : 0,
                2 => u => Math.Max(0, 1 - u),
                3 => u => Math.Max(0, 1 - u * u),
                4 => u => Math.Sqrt(Math.Max(0, 1 - u * u)),
                _ => u => Math.Exp(-0.5 * u * u)
            };
            weight = mesh.Vertices.Select(v => points.Select((p, k) => kernel(p.DistanceTo(v) / radius[k]))
                .Aggregate(0.0, (s, k) => add ? s + k : Math.Max(s, k))).ToArray();
        }

        // For each vertex, on the curve closest to it, the length from the curve's start to the closest point over the
        // curve's length (0 at the start, 1 at the end).
        public static void NormalizedDistanceOnMeshVertexFromCurve(Mesh mesh, List<Curve> curves, out double[] normalizedLength)
        {
            normalizedLength = mesh.Vertices.Select(v =>
            {
                var p = (Point3d)v;
                var best = double.MaxValue;
                var value = 0.0;
                foreach (var curve in curves.Where(c => c != null))
                {
                    if (!curve.ClosestPoint(p, out var t)) continue;
                    var d = p.DistanceTo(curve.PointAt(t));
                    if (d >= best) continue;
                    best = d;
                    var length = curve.GetLength();
                    value = length > 0 ? curve.GetLength(new Interval(curve.Domain.Min, t)) / length : 0;
                }
                return value;
            }).ToArray();
        }

        // On each vertex of a naked edge, the unit vector tangent to the mesh, square to the boundary and pointing into the
        // mesh (the mean of those of its naked edges), with true; other vertices get a zero vector and false.
        public static Tuple<List<Vector3d>, List<bool>> GetPerpandicularToBoundary(Mesh mesh)
        {
            var vectors = new Vector3d[mesh.Vertices.Count];
            var naked = new bool[mesh.Vertices.Count];
            for (var e = 0; e < mesh.TopologyEdges.Count; e++)
            {
                var faces = mesh.TopologyEdges.GetConnectedFaces(e);
                if (faces.Length != 1) continue;
                var line = mesh.TopologyEdges.EdgeLine(e);
                var center = mesh.Faces.GetFaceCenter(faces[0]);
                var inward = center - line.ClosestPoint(center, false);
                inward.Unitize();
                var pair = mesh.TopologyEdges.GetTopologyVertices(e);
                foreach (var v in mesh.TopologyVertices.MeshVertexIndices(pair.I).Concat(mesh.TopologyVertices.MeshVertexIndices(pair.J)))
                {
                    vectors[v] += inward;
                    naked[v] = true;
                }
            }
            for (var i = 0; i < vectors.Length; i++)
            {
                vectors[i].Unitize();
            }
            return Tuple.Create(vectors.ToList(), naked.ToList());
        }

        private static void WeightFromDistance(Mesh mesh, int count, List<double> weights, double radius, Func<Point3d, int, double> distance, out double[] weight, out bool[] fixedWeight)
        {
            weight = new double[mesh.Vertices.Count];
            fixedWeight = new bool[mesh.Vertices.Count];
            for (var i = 0; i < weight.Length; i++)
            {
                var best = radius;
                for (var k = 0; k < count; k++)
                {
                    var d = distance(mesh.Vertices[i], k);
                    if (d > best) continue;
                    best = d;
                    weight[i] = weights[k];
                    fixedWeight[i] = true;
                }
            }
        }
    }
}
