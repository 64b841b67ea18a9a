using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;

namespace ELDEREX
{
    public static partial class MeshToolsMeasure
    {
        // On each vertex: the sum of the areas of its faces over the length of the sum of their area-weighted normals
        // (1 on a flat place, more where the mesh folds), as Blender's shell factor.
        public static List<double> Calc_Shell_Factor(Mesh mesh)
        {
            var topology = mesh.TopologyVertices;
            var areas = new double[topology.Count];
            var normals = new Vector3d[topology.Count];
            for (var f = 0; f < mesh.Faces.Count; f++)
            {
                var n = FaceAreaNormal(mesh, f);
                var face = mesh.Faces[f];
                foreach (var v in (face.IsQuad ? new[] { face.A, face.B, face.C, face.D } : new[] { face.A, face.B, face.C }).Select(topology.TopologyVertexIndex).Distinct())
                {
                    areas[v] += n.Length;
                    normals[v] += n;
                }
            }
            return Enumerable.Range(0, mesh.Vertices.Count).Select(i =>
            {
                var t = topology.TopologyVertexIndex(i);
                return normals[t].Length > 1e-12 ? areas[t] / normals[t].Length : 1.0;
            }).ToList();
        }

        // For each topology edge, the angle (radian) between the normals at its two ends over its length.
        public static List<double> GetCurvatureOnEndOfEdges(Mesh mesh)
        {
            var normals = MeshTools.VertexNormals(mesh);
            var result = new List<double>();
            for (var e = 0; e < mesh.TopologyEdges.Count; e++)
            {
                var pair = mesh.TopologyEdges.GetTopologyVertices(e);
                int a = mesh.TopologyVertices.MeshVertexIndices(pair.I)[0], b = mesh.TopologyVertices.MeshVertexIndices(pair.J)[0];
                var length = mesh.TopologyEdges.EdgeLine(e).Length;
                result.Add(length > 1e-12 ? Vector3d.VectorAngle(normals[a], normals[b]) / length : 0);
            }
            return result;
        }

        // For each topology edge, the angle (radian) between the normals of the two faces on its sides over the distance
        // between their centres (0 on a naked edge).
        public static List<double> GetCurvatureOnLateralEdges(Mesh mesh)
        {
            var result = new List<double>();
            for (var e = 0; e < mesh.TopologyEdges.Count; e++)
            {
                var faces = mesh.TopologyEdges.GetConnectedFaces(e);
                if (faces.Length < 2)
                {
                    result.Add(0);
                    continue;
                }
                var distance = mesh.Faces.GetFaceCenter(faces[0]).DistanceTo(mesh.Faces.GetFaceCenter(faces[1]));
                result.Add(distance > 1e-12 ? Vector3d.VectorAngle(FaceAreaNormal(mesh, faces[0]), FaceAreaNormal(mesh, faces[1])) / distance : 0);
            }
            return result;
        }

        // Edges of two meshes of the same topology: length To / length From for each edge, the strain (ratio - 1) split
        // along X and Y of Mesh To (strain times the squared cosine and sine of the edge's angle to X), and the total
        // length To / total length From.
        public static void ComputeEdgesDeformations(Mesh from, Mesh to, out double[] edgeDeformations, out double[] xEdges, out double[] yEdges, out double ratio)
        {
            var count = Math.Min(from.TopologyEdges.Count, to.TopologyEdges.Count);
            edgeDeformations = new double[count];
            xEdges = new double[count];
            yEdges = new double[count];
            double total1 = 0, total2 = 0;
            for (var e = 0; e < count; e++)
            {
                var l1 = from.TopologyEdges.EdgeLine(e);
                var l2 = to.TopologyEdges.EdgeLine(e);
                total1 += l1.Length;
                total2 += l2.Length;
                edgeDeformations[e] = l1.Length > 1e-12 ? l2.Length / l1.Length : 0;
                var strain = edgeDeformations[e] - 1;
                var d = l2.Direction;
                var planar = d.X * d.X + d.Y * d.Y;
                xEdges[e] = planar > 0 ? strain * d.X * d.X / planar : 0;
                yEdges[e] = planar > 0 ? strain * d.Y * d.Y / planar : 0;
            }
            ratio = total1 > 0 ? total2 / total1 : 0;
        }

        // Area To / area From of each face and of the whole meshes.
        public static void ComputeFacesDeformations(Mesh from, Mesh to, out double[] faceDeformations, out double ratio)
        {
            var count = Math.Min(from.Faces.Count, to.Faces.Count);
            faceDeformations = new double[count];
            double total1 = 0, total2 = 0;
            for (var f = 0; f < count; f++)
            {
                var a1 = MeshFaceArea(f, from);
                var a2 = MeshFaceArea(f, to);
                total1 += a1;
                total2 += a2;
                faceDeformations[f] = a1 > 1e-12 ? a2 / a1 : 0;
            }
            ratio = total1 > 0 ? total2 / total1 : 0;
        }

        // Ambient occlusion of each vertex: the share of rays leaving it (over the hemisphere around its normal, evenly
        // spread on a golden spiral) that do not hit the mesh; 1 fully open, 0 fully hidden.
        public static double[] MeshAmbientOcclusionHemisphere(Mesh mesh, int rays)
        {
            return AmbientOcclusion(mesh, n => SpiralDirections(n, rays, true), false);
        }

        // The same with rays over the whole sphere (rays going into a closed mesh are hidden by it).
        public static double[] MeshAmbientOcclusionSphere(Mesh mesh, int rays)
        {
            return AmbientOcclusion(mesh, n => SpiralDirections(n, rays, false), false);
        }

        // The same with rays toward a sun seen as a disc: the cone of the half angle (radian) around the direction; rays
        // leaving under the surface (facing away from the sun) count as hidden.
        public static double[] MeshAmbientOcclusionSun(Mesh mesh, Vector3d direction, double halfAngle, int rays)
        {
            var directions = Tools.RandomVectorsSun(direction, halfAngle, Math.Max(1, rays), new Random(1));
            return AmbientOcclusion(mesh, n => directions, true);
        }

        private static double[] AmbientOcclusion(Mesh mesh, Func<Vector3d, List<Vector3d>> directions, bool hideUnder)
        {
            var normals = MeshTools.VertexNormals(mesh);
            var triangles = new List<(Point3d, Point3d, Point3d)>();
            foreach (var f in mesh.Faces)
            {
                triangles.Add((mesh.Vertices[f.A], mesh.Vertices[f.B], mesh.Vertices[f.C]));
                if (f.IsQuad) triangles.Add((mesh.Vertices[f.A], mesh.Vertices[f.C], mesh.Vertices[f.D]));
            }
            var offset = 1e-6 * Math.Max(mesh.GetBoundingBox(false).Diagonal.Length, 1e-9);
            var result = new double[mesh.Vertices.Count];
            System.Threading.Tasks.Parallel.For(0, mesh.Vertices.Count, i =>
            {
                var origin = (Point3d)mesh.Vertices[i] + normals[i] * offset;
                var rays = directions(normals[i]);
                var open = rays.Count(d => !(hideUnder && d * normals[i] <= 0) && !triangles.Any(t => RayHits(origin, d, t.Item1, t.Item2, t.Item3, offset)));
                result[i] = rays.Count > 0 ? (double)open / rays.Count : 1;
            });
            return result;
        }

        // n directions on a golden spiral over the sphere, or the hemisphere around the normal.
        private static List<Vector3d> SpiralDirections(Vector3d normal, int n, bool hemisphere)
        {
            var plane = new Plane(Point3d.Origin, normal.IsZero ? Vector3d.ZAxis : normal);
            var golden = Math.PI * (3 - Math.Sqrt(5));
            var result = new List<Vector3d>();
            for (var k = 0; k < n; k++)
            {
                var z = hemisphere ? 1 - (k + 0.5) / n : 1 - 2 * (k + 0.5) / n;
                var r = Math.Sqrt(Math.Max(0, 1 - z * z));
                result.Add(plane.XAxis * (r * Math.Cos(k * golden)) + plane.YAxis * (r * Math.Sin(k * golden)) + plane.ZAxis * z);
            }
            return result;
        }

        // Moller-Trumbore: true when the ray meets the triangle beyond the minimum distance.
        internal static bool RayHits(Point3d origin, Vector3d direction, Point3d a, Point3d b, Point3d c, double minimum)
        {
            var t = RayParameter(origin, direction, a, b, c);
            return !double.IsNaN(t) && t * direction.Length > minimum;
        }

        internal static double RayParameter(Point3d origin, Vector3d direction, Point3d a, Point3d b, Point3d c)
        {
            Vector3d e1 = b - a, e2 = c - a;
            var p = Vector3d.CrossProduct(direction, e2);
            var det = e1 * p;
            if (Math.Abs(det) < 1e-20) return double.NaN;
            var s = origin - a;
            var u = s * p / det;
            if (u < 0 || u > 1) return double.NaN;
            var q = Vector3d.CrossProduct(s, e1);
            var v = direction * q / det;
            if (v < 0 || u + v > 1) return double.NaN;
            return e2 * q / det;
        }

        // Normal of a face whose length is its area (quads as two triangles A-B-C and A-C-D).
        private static Vector3d FaceAreaNormal(Mesh mesh, int faceIndex)
        {
            var f = mesh.Faces[faceIndex];
            Point3d a = mesh.Vertices[f.A], b = mesh.Vertices[f.B], c = mesh.Vertices[f.C], d = mesh.Vertices[f.D];
            var n = 0.5 * Vector3d.CrossProduct(b - a, c - a);
            return f.IsQuad ? n + 0.5 * Vector3d.CrossProduct(c - a, d - a) : n;
        }
    }
}
