using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;

namespace ELDEREX
{
    public static partial class MeshTools
    {
        // Loop subdivision repeated level times (see LoopSubdivideWeights), the points moved as option says: Loop's
        // masks, not at all (points stay on the faces), not on the naked vertices, only along the normal of the
        // unmoved mesh (the Loop move projected on it), or only along the normal on the naked vertices. Weights of the
        // new vertices: linear (middle of the edge), Loop's masks, or inverse distance weighting of the four vertices
        // of the edge's mask (the two ends and the two opposite corners, factor distance^-power); old vertices keep theirs.
        public static (Mesh, List<double>) LoopSubdivide(Mesh mesh, List<double> weights, SubdivideLoopWeightOption weightOption, double power, int level, SubdivideLoopOption option)
        {
            var current = mesh;
            var values = weights.Take(mesh.Vertices.Count).ToArray();
            for (var i = 0; i < level; i++)
            {
                var n = current.Vertices.Count;
                var (linear, linearWeights) = LoopSubdivideWeights(current, values, true, true);
                var (loop, loopWeights) = LoopSubdivideWeights(current, values, false, false);
                var naked = MeshFixBoundary(linear, new List<bool>());
                linear.Normals.ComputeNormals();
                var result = linear.DuplicateMesh();
                for (var v = 0; v < result.Vertices.Count; v++)
                {
                    Point3d still = linear.Vertices[v], moved = loop.Vertices[v];
                    Vector3d normal = linear.Normals[v];
                    var p = moved;
                    if (option == SubdivideLoopOption.NoMove || (option == SubdivideLoopOption.NoMoveOnNakedVertex && naked[v]))
                    {
                        p = still;
                    }
                    else if (option == SubdivideLoopOption.JustAlongNormal || (option == SubdivideLoopOption.JustAlongNormalForNakedVertex && naked[v]))
                    {
                        p = still + normal * ((moved - still) * normal);
                    }
                    result.Vertices.SetVertex(v, p);
                }
                var newValues = weightOption == SubdivideLoopWeightOption.Loop ? loopWeights : linearWeights;
                if (weightOption == SubdivideLoopWeightOption.InverseDistanceWeighting)
                {
                    newValues = InverseDistanceEdgeWeights(current, values, linear, linearWeights, n, power);
                }
                result.Normals.ComputeNormals();
                current = result;
                values = newValues;
            }
            return (current, values.ToList());
        }

        // Weights of the edge points of a Loop step: the edge point (index n + e in the step's order) takes the
        // weights of its edge's ends and opposite corners, weighted by distance^-power.
        private static double[] InverseDistanceEdgeWeights(Mesh mesh, double[] weights, Mesh subdivided, double[] linearWeights, int n, double power)
        {
            var result = linearWeights.ToArray();
            // the edge points are met in the same order as in LoopSubdivideWeights
            var order = new Dictionary<(int, int), int>();
            var mask = new List<List<int>>();
            foreach (var f in mesh.Faces)
            {
                var triangles = f.IsQuad ? new[] { new[] { f.A, f.B, f.C }, new[] { f.A, f.C, f.D } } : new[] { new[] { f.A, f.B, f.C } };
                foreach (var t in triangles)
                {
                    for (var k = 0; k < 3; k++)
                    {
                        int a = t[k], b = t[(k + 1) % 3];
                        var key = (Math.Min(a, b), Math.Max(a, b));
                        if (!order.TryGetValue(key, out var e))
                        {
                            e = order[key] = mask.Count;
                            mask.Add(new List<int> { a, b });
                        }
                        mask[e].Add(t[(k + 2) % 3]);
                    }
                }
            }
            for (var e = 0; e < mask.Count; e++)
            {
                Point3d p = subdivided.Vertices[n + e];
                double sum = 0, total = 0;
                foreach (var v in mask[e])
                {
                    var d = p.DistanceTo(mesh.Vertices[v]);
                    var factor = d < 1e-12 ? 1e12 : Math.Pow(d, -power);
                    sum += factor * weights[v];
                    total += factor;
                }
                result[n + e] = sum / total;
            }
            return result;
        }
    }
}
