using System;
using System.Collections.Generic;
using Rhino.Geometry;

namespace ELDEREX
{
    /// <summary>
    /// Fur or grass: from each base point a spine of Segments straight pieces grows along the direction field (Z where
    /// it is zero), bent at each step by the force field times GravityBendingFactor; its length is the length field at
    /// the base, varied at random by up to ± LengthVariation of itself. Each spine carries a ribbon whose width is the
    /// base width field at the base times the width variation at t in [0, 1] along the spine, turning CurlFactor times
    /// around the spine from base to tip.
    /// </summary>
    public class FurGenerator
    {
        private readonly Func<double, double> widthVariation;
        private readonly Func<Point3d, Vector3d> force;
        private readonly Func<Point3d, double> length;
        private readonly Func<Point3d, double> baseWidth;
        private readonly Func<Point3d, Vector3d> direction;

        public List<Point3d> BasePoints { get; set; } = new List<Point3d>();
        public int Segments { get; set; } = 10;
        public double GravityBendingFactor { get; set; } = 1;
        public double CurlFactor { get; set; }
        public double LengthVariation { get; set; }

        public FurGenerator(Func<double, double> widthVariation, Func<Point3d, Vector3d> force, Func<Point3d, double> length, Func<Point3d, double> baseWidth, Func<Point3d, Vector3d> direction)
        {
            this.widthVariation = widthVariation;
            this.force = force;
            this.length = length;
            this.baseWidth = baseWidth;
            this.direction = direction;
        }

        public (Mesh, List<Polyline>) GenerateFur()
        {
            var mesh = new Mesh();
            var spines = new List<Polyline>();
            var random = new Random(1);
            var n = Math.Max(1, Segments);
            foreach (var basePoint in BasePoints)
            {
                var d = direction(basePoint);
                if (!d.Unitize())
                {
                    d = Vector3d.ZAxis;
                }
                var step = length(basePoint) * (1 + LengthVariation * (2 * random.NextDouble() - 1)) / n;
                var side = Vector3d.CrossProduct(d, Vector3d.ZAxis);
                if (!side.Unitize())
                {
                    side = Vector3d.XAxis;
                }
                var width = baseWidth(basePoint);
                var spine = new Polyline { basePoint };
                var point = basePoint;
                var start = mesh.Vertices.Count;
                for (var k = 0; k <= n; k++)
                {
                    if (k > 0)
                    {
                        var bent = d + force(point) * GravityBendingFactor / n;
                        if (bent.Unitize())
                        {
                            d = bent;
                        }
                        point += d * step;
                        spine.Add(point);
                        side -= d * (side * d);
                        if (!side.Unitize())
                        {
                            side = d.IsParallelTo(Vector3d.XAxis) == 0 ? Vector3d.CrossProduct(d, Vector3d.XAxis) : Vector3d.CrossProduct(d, Vector3d.YAxis);
                            side.Unitize();
                        }
                    }
                    var t = (double)k / n;
                    var twisted = side;
                    twisted.Rotate(2 * Math.PI * CurlFactor * t, d);
                    var half = twisted * (width * widthVariation(t) / 2);
                    mesh.Vertices.Add(point - half);
                    mesh.Vertices.Add(point + half);
                    if (k > 0)
                    {
                        var a = start + 2 * (k - 1);
                        mesh.Faces.AddFace(a, a + 1, a + 3, a + 2);
                    }
                }
                spines.Add(spine);
            }
            mesh.Normals.ComputeNormals();
            return (mesh, spines);
        }
    }
}
