using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;

namespace ELDEREX
{
    public static partial class MeshTools
    {
        // Each quad becomes 4 triangles around a new vertex at its centroid, whose weight is the inverse distance weighting
        // of the quad's corner weights (each weighted by distance^power, power in [-4, 4]); triangles stay. Item1 the new
        // mesh (the old vertices first, in their order), Item2 a weight for each of its vertices.
        public static Tuple<Mesh, List<double>> SplitQuadsInTriangles(Mesh mesh, int power, List<double> weigthOnVertices)
        {
            var result = new Mesh();
            var weights = new List<double>(weigthOnVertices);
            foreach (var v in mesh.Vertices)
            {
                result.Vertices.Add(v);
            }
            foreach (var f in mesh.Faces)
            {
                if (!f.IsQuad)
                {
                    result.Faces.AddFace(f.A, f.B, f.C);
                    continue;
                }
                var corners = new[] { f.A, f.B, f.C, f.D };
                var points = corners.Select(i => (Point3d)mesh.Vertices[i]).ToArray();
                var center = new Point3d(points.Average(p => p.X), points.Average(p => p.Y), points.Average(p => p.Z));
                var factors = points.Select(p => Math.Pow(Math.Max(p.DistanceTo(center), 1e-12), power)).ToArray();
                weights.Add(corners.Select((i, k) => weigthOnVertices[i] * factors[k]).Sum() / factors.Sum());
                var c = result.Vertices.Add(center);
                for (var k = 0; k < 4; k++)
                {
                    result.Faces.AddFace(corners[k], corners[(k + 1) % 4], c);
                }
            }
            result.Normals.ComputeNormals();
            return Tuple.Create(result, weights);
        }
    }
}
