using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;

namespace ELDEREX
{
    /// <summary>
    /// The surface of the inscribed rectangle proof: every unordered pair of points of a closed planar curve is drawn
    /// above their midpoint, at a height equal to their distance. The pairs make a Moebius strip whose edge is the
    /// curve; where the surface meets itself, two pairs share midpoint and length: the diagonals of a rectangle.
    /// </summary>
    public class InscribedRectangle
    {
        private readonly Point3d[] local;
        private readonly DistanceFunction distance;
        private readonly double power;

        // The curve divided in nDiv points (10 at least, the end left out as it is the start); distances are measured in the plane's coordinates.
        public InscribedRectangle(Curve curve, int nDiv, DistanceFunction distanceFunction, double power)
        {
            var count = Math.Max(10, nDiv);
            curve.DivideByCount(count, true, out var points);
            if (points.Length > count)
            {
                points = points.Take(count).ToArray();
            }
            Plane.FitPlaneToPoints(points, out var plane);
            plane.Origin = new Point3d(points.Average(p => p.X), points.Average(p => p.Y), points.Average(p => p.Z));
            CurvePlane = plane;
            local = points.Select(p =>
            {
                plane.ClosestParameter(p, out var u, out var v);
                return new Point3d(u, v, 0);
            }).ToArray();
            distance = distanceFunction;
            this.power = power;
        }

        // The plane of the curve, with its origin at the centre of the division points.
        public Plane CurvePlane { get; }

        // The pairs above the plane.
        public Mesh GetMeshUp() => Build(new[] { 1.0 });

        // The pairs below the plane (the mirror image).
        public Mesh GetMeshDown() => Build(new[] { -1.0 });

        // Both, joined along the curve.
        public Mesh GetMeshBothSides() => Build(new[] { 1.0, -1.0 });

        private Mesh Build(double[] sides)
        {
            var n = local.Length;
            var mesh = new Mesh();
            var onCurve = new Dictionary<int, int>();
            foreach (var side in sides)
            {
                var index = new Dictionary<(int, int), int>();
                int Vertex(int i, int j)
                {
                    i %= n;
                    j %= n;
                    var key = (Math.Min(i, j), Math.Max(i, j));
                    // the curve itself (a point paired with itself) is shared by both sides
                    if (i == j && onCurve.TryGetValue(i, out var shared))
                    {
                        return shared;
                    }
                    if (index.TryGetValue(key, out var v))
                    {
                        return v;
                    }
                    Point3d a = local[key.Item1], b = local[key.Item2];
                    var height = i == j ? 0 : side * distance(a, b, power);
                    v = mesh.Vertices.Add(CurvePlane.PointAt((a.X + b.X) / 2, (a.Y + b.Y) / 2, height));
                    if (i == j) onCurve[i] = v;
                    else index[key] = v;
                    return v;
                }
                // cells (i, i + k) to (i + 1, i + k + 1) of the torus of ordered pairs, one of each swapped pair
                for (var k = 0; 2 * k <= n; k++)
                {
                    var cells = 2 * k == n ? n / 2 : n;
                    for (var i = 0; i < cells; i++)
                    {
                        int a = Vertex(i, i + k), b = Vertex(i + 1, i + k), c = Vertex(i + 1, i + k + 1), d = Vertex(i, i + k + 1);
                        var face = k == 0 ? new MeshFace(a, c, d) : new MeshFace(a, b, c, d);
                        mesh.Faces.AddFace(side > 0 ? face : face.Flip());
                    }
                }
            }
            mesh.Normals.ComputeNormals();
            return mesh;
        }
    }
}
