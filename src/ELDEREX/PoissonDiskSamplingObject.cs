/*
 * Samples points over a mesh surface by giving the disk sampler a generator of area-uniform
 * candidates, each tagged with its triangle's normal; the kept points, tags and radii are stored
 * in the three properties and also returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;

namespace ELDEREX.Cloud
{
    /// <summary>
    /// Points on a mesh, no two closer than the larger of their radii, the radius following a scalar field; keeps the
    /// points, their normals and radii of its last run.
    /// </summary>
    public class PoissonDiskSamplingObject
    {
        private readonly Mesh mesh;
        private readonly FieldDiskSampler sampler;

        public PoissonDiskSamplingObject(Mesh mesh, Func<Point3d, double> field, Interval fieldInterval, Interval radiusInterval)
        {
            this.mesh = mesh;
            sampler = new FieldDiskSampler(field, fieldInterval, radiusInterval);
        }

        public List<Point3d> Points { get; private set; } = new List<Point3d>();

        public List<Vector3d> Normals { get; private set; } = new List<Vector3d>();

        public List<double> Radiuses { get; private set; } = new List<double>();

        public Tuple<List<Point3d>, List<Vector3d>, List<double>> Generate(int nMax, int nPerTest)
        {
            // Triangles (quads split along A-C) drawn by their share of the area, points uniformly on them.
            var triangles = new List<Point3d[]>();
            foreach (var f in mesh.Faces)
            {
                var v = mesh.Vertices;
                triangles.Add(new[] { v.Point3dAt(f.A), v.Point3dAt(f.B), v.Point3dAt(f.C) });
                if (f.IsQuad)
                {
                    triangles.Add(new[] { v.Point3dAt(f.A), v.Point3dAt(f.C), v.Point3dAt(f.D) });
                }
            }
            // The cross product's length is twice the triangle's area, and its direction is the
            // face normal by vertex order.
            var normals = triangles.Select(t => Vector3d.CrossProduct(t[1] - t[0], t[2] - t[0])).ToList();
            var cumulated = new double[triangles.Count];
            var total = 0.0;
            for (var i = 0; i < triangles.Count; i++)
            {
                total += normals[i].Length / 2;
                cumulated[i] = total;
            }
            // The floor on the length keeps a zero-area triangle's normal at zero instead of
            // dividing by zero.
            normals = normals.Select(n => n / Math.Max(n.Length, double.Epsilon)).ToList();
            // With no area at all (no faces, or only degenerate ones) the run yields empty lists.
            var kept = total > 0 ? sampler.Generate(random =>
            {
                // A miss gives the complement of the first larger total: with totals [1, 3, 6], a
                // draw of 2 lands on triangle 1; the clamp covers a draw at the very top.
                var index = Array.BinarySearch(cumulated, random.NextDouble() * total);
                index = Math.Min(index < 0 ? ~index : index, triangles.Count - 1);
                var (u, w) = (random.NextDouble(), random.NextDouble());
                // Folding the outer half of the unit square keeps the point inside the triangle
                // and uniform: (0.7, 0.6) becomes (0.3, 0.4).
                if (u + w > 1)
                {
                    (u, w) = (1 - u, 1 - w);
                }
                var t = triangles[index];
                return (t[0] + u * (t[1] - t[0]) + w * (t[2] - t[0]), normals[index]);
            }, nMax, nPerTest) : new List<(Point3d Point, Vector3d Tag, double Radius)>();
            // Each run builds new lists, so lists handed out by an earlier run keep their points.
            Points = kept.Select(k => k.Point).ToList();
            Normals = kept.Select(k => k.Tag).ToList();
            Radiuses = kept.Select(k => k.Radius).ToList();
            return Tuple.Create(Points, Normals, Radiuses);
        }

        public override string ToString() => "Poisson disk sampling on a mesh (" + Points.Count + " points)";
    }
}
