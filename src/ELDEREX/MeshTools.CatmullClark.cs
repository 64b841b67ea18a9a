using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;

namespace ELDEREX
{
    public static partial class MeshTools
    {
        // One step of Catmull-Clark subdivision of a welded mesh (vertices taken by index), with a weight per vertex
        // carried by the same masks. Each face of n corners becomes n quads; new vertices: the old ones, then one per
        // edge, then one per face (its centroid). An edge point is the average of its ends and the two face points,
        // or the middle of the edge on a naked edge. A vertex moves to (F + 2R + (n - 3)V) / n (F: mean of its face
        // points, R: mean of its edge middles, n: its edges); on the boundary to 3/4 V + 1/8 of its two naked
        // neighbours; a corner (more than two naked edges) stays. Fixed vertices keep place and weight; the middle of
        // an edge between two fixed vertices and the centre of a face whose corners are all fixed are fixed too.
        public static Tuple<Mesh, List<bool>, List<double>> SubdivideMesh(Mesh mesh, List<bool> fixedVertices, List<double> weights)
        {
            var step = CatmullClarkStep(mesh, fixedVertices.ToArray(), weights?.ToArray(), faces => faces.Count != 2, 1);
            return Tuple.Create(step.Mesh, step.Fixed.ToList(), step.Weights.ToList());
        }

        // sharp(faces of an edge): the edge is a crease (midpoint, crease rule at its ends); factor blends every moved
        // point between the linear split (0) and Catmull-Clark (1). Parent: the face each new face comes from.
        internal static (Mesh Mesh, bool[] Fixed, double[] Weights, int[] Parent) CatmullClarkStep(Mesh mesh, bool[] fixedVertices, double[] weights, Func<List<int>, bool> sharp, double factor)
        {
            var n = mesh.Vertices.Count;
            var points = mesh.Vertices.Select(p => (Point3d)p).ToArray();
            weights = weights ?? Enumerable.Repeat(1.0, n).ToArray();
            var edges = new Dictionary<(int, int), int>();
            var edgeEnds = new List<(int A, int B)>();
            var edgeFaces = new List<List<int>>();
            var faceCorners = new List<int[]>();
            var faceEdges = new List<int[]>();
            for (var f = 0; f < mesh.Faces.Count; f++)
            {
                var face = mesh.Faces[f];
                var corners = face.IsQuad ? new[] { face.A, face.B, face.C, face.D } : new[] { face.A, face.B, face.C };
                var ids = new int[corners.Length];
                for (var k = 0; k < corners.Length; k++)
                {
                    int a = corners[k], b = corners[(k + 1) % corners.Length];
                    var key = (Math.Min(a, b), Math.Max(a, b));
                    if (!edges.TryGetValue(key, out var e))
                    {
                        e = edges[key] = edgeEnds.Count;
                        edgeEnds.Add(key);
                        edgeFaces.Add(new List<int>());
                    }
                    edgeFaces[e].Add(f);
                    ids[k] = e;
                }
                faceCorners.Add(corners);
                faceEdges.Add(ids);
            }
            var isSharp = edgeFaces.Select(sharp).ToArray();
            Point3d Centroid(IEnumerable<Point3d> pts)
            {
                var list = pts.ToList();
                var sum = Point3d.Origin;
                foreach (var p in list) sum += p;
                return sum / list.Count;
            }
            var facePoints = faceCorners.Select(c => Centroid(c.Select(v => points[v]))).ToArray();
            var faceWeights = faceCorners.Select(c => c.Average(v => weights[v])).ToArray();
            var faceFixed = faceCorners.Select(c => c.All(v => fixedVertices[v])).ToArray();

            var result = new Mesh();
            var newWeights = new List<double>();
            var newFixed = new List<bool>();
            var vertexFaces = Enumerable.Range(0, n).Select(i => new List<int>()).ToArray();
            var vertexEdges = Enumerable.Range(0, n).Select(i => new List<int>()).ToArray();
            for (var f = 0; f < faceCorners.Count; f++) foreach (var v in faceCorners[f]) vertexFaces[v].Add(f);
            for (var e = 0; e < edgeEnds.Count; e++)
            {
                vertexEdges[edgeEnds[e].A].Add(e);
                vertexEdges[edgeEnds[e].B].Add(e);
            }
            for (var v = 0; v < n; v++)
            {
                var p = points[v];
                var w = weights[v];
                var creases = vertexEdges[v].Where(e => isSharp[e]).ToList();
                if (!fixedVertices[v] && vertexEdges[v].Count > 0 && creases.Count <= 2)
                {
                    Point3d rule;
                    double ruleWeight;
                    if (creases.Count == 2)
                    {
                        var ends = creases.Select(e => edgeEnds[e].A == v ? edgeEnds[e].B : edgeEnds[e].A).ToArray();
                        rule = 0.75 * p + 0.125 * (points[ends[0]] + points[ends[1]]);
                        ruleWeight = 0.75 * w + 0.125 * (weights[ends[0]] + weights[ends[1]]);
                    }
                    else
                    {
                        var count = vertexEdges[v].Count;
                        var f = Centroid(vertexFaces[v].Select(i => facePoints[i]));
                        var r = Centroid(vertexEdges[v].Select(e => 0.5 * (points[edgeEnds[e].A] + points[edgeEnds[e].B])));
                        rule = (f + 2 * r + (count - 3) * p) / count;
                        var fw = vertexFaces[v].Average(i => faceWeights[i]);
                        var rw = vertexEdges[v].Average(e => 0.5 * (weights[edgeEnds[e].A] + weights[edgeEnds[e].B]));
                        ruleWeight = (fw + 2 * rw + (count - 3) * w) / count;
                    }
                    p += factor * (rule - p);
                    w += factor * (ruleWeight - w);
                }
                result.Vertices.Add(p);
                newWeights.Add(w);
                newFixed.Add(fixedVertices[v]);
            }
            for (var e = 0; e < edgeEnds.Count; e++)
            {
                var (a, b) = edgeEnds[e];
                var p = 0.5 * (points[a] + points[b]);
                var w = 0.5 * (weights[a] + weights[b]);
                var bothFixed = fixedVertices[a] && fixedVertices[b];
                if (!bothFixed && !isSharp[e] && edgeFaces[e].Count == 2)
                {
                    var smooth = 0.25 * (points[a] + points[b] + facePoints[edgeFaces[e][0]] + facePoints[edgeFaces[e][1]]);
                    var smoothWeight = 0.25 * (weights[a] + weights[b] + faceWeights[edgeFaces[e][0]] + faceWeights[edgeFaces[e][1]]);
                    p += factor * (smooth - p);
                    w += factor * (smoothWeight - w);
                }
                result.Vertices.Add(p);
                newWeights.Add(w);
                newFixed.Add(bothFixed);
            }
            for (var f = 0; f < faceCorners.Count; f++)
            {
                result.Vertices.Add(facePoints[f]);
                newWeights.Add(faceWeights[f]);
                newFixed.Add(faceFixed[f]);
            }
            var parent = new List<int>();
            for (var f = 0; f < faceCorners.Count; f++)
            {
                var corners = faceCorners[f];
                var centre = n + edgeEnds.Count + f;
                for (var k = 0; k < corners.Length; k++)
                {
                    var before = faceEdges[f][(k + corners.Length - 1) % corners.Length];
                    result.Faces.AddFace(corners[k], n + faceEdges[f][k], centre, n + before);
                    parent.Add(f);
                }
            }
            result.Normals.ComputeNormals();
            return (result, newFixed.ToArray(), newWeights.ToArray(), parent.ToArray());
        }
    }
}
