using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;

namespace ELDEREX
{
    /// <summary>
    /// A mesh cut into triangles that carries a weight on each vertex (its height Z unless weights are set): gives the
    /// drain direction (steepest descent of the weights) on each vertex and traces curves staying on the mesh that follow
    /// a vector given on each vertex, linearly interpolated inside each triangle.
    /// </summary>
    public partial class MeshCutter
    {
        private readonly MeshTriangles triangles;
        private readonly double epsilon;
        private double[] weights;

        // epsilon: speeds below it stop a curve (a sink or a flat place).
        public MeshCutter(Mesh mesh, double epsilon)
        {
            triangles = new MeshTriangles(mesh);
            this.epsilon = epsilon;
            weights = triangles.Points.Select(p => p.Z).ToArray();
        }

        public void SetWeightsOnMesh(List<double> weights) => SetWeightsOnMesh(weights, false);

        // One weight per vertex (the heights stay when the count differs); reversed, the weights are negated so that drains go up.
        public void SetWeightsOnMesh(List<double> weights, bool reverse)
        {
            var source = weights.Count == triangles.Points.Length ? weights : triangles.Points.Select(p => p.Z).ToList();
            this.weights = source.Select(w => reverse ? -w : w).ToArray();
        }

        // On each vertex the unit vector of steepest descent of the weights, tangent to the mesh (zero where it is flat):
        // the area-weighted mean of the gradients of the triangles around the vertex, reversed.
        public List<Vector3d> GetDrainsDirectionOnVertex()
        {
            var sums = new Vector3d[triangles.Points.Length];
            var areas = new double[triangles.Points.Length];
            for (var f = 0; f < triangles.Triangles.Length; f++)
            {
                var t = triangles.Triangles[f];
                var doubleArea = Vector3d.CrossProduct(triangles.Points[t[1]] - triangles.Points[t[0]], triangles.Points[t[2]] - triangles.Points[t[0]]).Length;
                if (doubleArea <= 0) continue;
                var n = triangles.FaceNormals[f];
                var gradient = Vector3d.Zero;
                for (var k = 0; k < 3; k++)
                {
                    gradient += weights[t[k]] * Vector3d.CrossProduct(n, triangles.Points[t[(k + 2) % 3]] - triangles.Points[t[(k + 1) % 3]]) / doubleArea;
                }
                for (var k = 0; k < 3; k++)
                {
                    sums[t[k]] += gradient * doubleArea;
                    areas[t[k]] += doubleArea;
                }
            }
            var drains = new List<Vector3d>();
            for (var i = 0; i < sums.Length; i++)
            {
                var n = triangles.VertexNormals[i];
                var drain = -(sums[i] - (sums[i] * n) * n);
                if (drain.Length <= epsilon * areas[i]) drain = Vector3d.Zero;
                drain.Unitize();
                drains.Add(drain);
            }
            return drains;
        }

        // Follows the drain directions from the point (at most samples triangles crossed).
        public Polyline CurveFollowingDrainDirection(Point3d point, int samples, double maxDistance)
        {
            return CurveFollowingField(GetDrainsDirectionOnVertex().ToArray(), point, maxDistance, samples, 100, 0.25);
        }

        public Polyline CurveFollowingField(Vector3d[] vectors, Point3d point, double maxDistance, int samples, int stepsInTriangle, double stepSize)
        {
            return new Polyline(Follow(vectors, point, maxDistance, samples, stepsInTriangle, stepSize, false, double.MaxValue));
        }

        // Curve from the closest mesh point to point (if nearer than maxDistance) along the vectors: at most samples parts
        // (one a triangle crossed), at most stepsInTriangle steps in a triangle, each stepSize times the triangle's longest edge.
        // With edgePointsOnly the curve keeps only its points on the triangles' edges (and its ends).
        public List<Point3d> CurveFollowingFieldExt(Vector3d[] vectors, Point3d point, double maxDistance, int samples, int stepsInTriangle, double stepSize, bool edgePointsOnly)
        {
            return Follow(vectors, point, maxDistance, samples, stepsInTriangle, stepSize, edgePointsOnly, double.MaxValue);
        }

        // As CurveFollowingFieldExt, stopping when the time spent at the speed of the vectors reaches time.
        public List<Point3d> CurveFollowingFieldDuringTimeExt(Vector3d[] vectors, Point3d point, double maxDistance, int samples, int stepsInTriangle, double stepSize, double time)
        {
            return Follow(vectors, point, maxDistance, samples, stepsInTriangle, stepSize, false, time);
        }

        private Vector3d Velocity(Vector3d[] vectors, int face, Point3d p)
        {
            return triangles.ProjectOnFace(face, triangles.Interpolate(face, p, vectors));
        }

        private List<Point3d> Follow(Vector3d[] vectors, Point3d point, double maxDistance, int samples, int stepsInTriangle, double stepSize, bool edgePointsOnly, double time)
        {
            var points = new List<Point3d>();
            if (vectors.Length < triangles.Points.Length || !triangles.Closest(point, maxDistance, out var face, out var p)) return points;
            if (!FlowsInto(vectors, face, p) && Around(vectors, face, p) is var start && start >= 0) face = start;
            points.Add(p);
            var elapsed = 0.0;
            for (var sample = 0; sample < samples; sample++)
            {
                var h = stepSize * triangles.LongestEdge(face);
                var next = -1;
                for (var step = 0; step < stepsInTriangle && next < 0; step++)
                {
                    var v = Velocity(vectors, face, p);
                    var speed = v.Length;
                    if (speed <= epsilon || elapsed >= time) break;
                    var d = v / speed;
                    var mid = Velocity(vectors, face, p + d * (h / 2));
                    if (mid.Length > epsilon) d = mid / mid.Length;
                    var s = Math.Min(h, (time - elapsed) * speed);
                    var t = triangles.Exit(face, p, d, out var corner);
                    if (t <= s)
                    {
                        p += d * t;
                        elapsed += t / speed;
                        points.Add(p);
                        next = triangles.Neighbours[face][corner];
                        if (next < 0 || !FlowsInto(vectors, next, p)) next = Around(vectors, face, p);
                        if (next < 0) return points;
                    }
                    else
                    {
                        p += d * s;
                        elapsed += s / speed;
                        if (!edgePointsOnly) points.Add(p);
                    }
                }
                if (next < 0)
                {
                    if (edgePointsOnly && points[points.Count - 1].DistanceTo(p) > 0) points.Add(p);
                    break;
                }
                face = next;
            }
            return points;
        }

        // On a corner of the triangle face, a triangle around that vertex that the vectors at p flow into; -1 elsewhere or when none.
        private int Around(Vector3d[] vectors, int face, Point3d p)
        {
            var k = Array.FindIndex(triangles.Triangles[face], i => triangles.Points[i].DistanceTo(p) <= 1e-9 * triangles.LongestEdge(face));
            if (k < 0) return -1;
            var topo = triangles.Mesh.TopologyVertices;
            foreach (var f in topo.ConnectedFaces(topo.TopologyVertexIndex(triangles.Triangles[face][k])))
            {
                if (f != face && FlowsInto(vectors, f, p)) return f;
            }
            return -1;
        }

        // False when the vectors at a point of the edge push back out of the triangle (the curve would stall on the edge).
        private bool FlowsInto(Vector3d[] vectors, int face, Point3d p)
        {
            var v = Velocity(vectors, face, p);
            if (v.Length <= epsilon) return false;
            return triangles.Exit(face, p, v / v.Length, out _) > 1e-9 * triangles.LongestEdge(face);
        }
    }
}
