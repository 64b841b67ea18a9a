using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;

namespace ELDEREX
{
    public static partial class MeshTools
    {
        // Icosahedron whose triangles are split in four, level after level, the new vertices pushed onto the sphere;
        // the level is the one whose face count (20 x 4^level, at most level 9) is nearest the number asked for.
        public static Mesh IcosahedronSphere(Plane plane, double radius, int numberOfFaces)
        {
            var level = (int)Math.Round(Math.Log(Math.Max(20, numberOfFaces) / 20.0, 4));
            var (points, faces) = Icosahedron();
            for (var i = 0; i < Math.Min(level, 9); i++)
            {
                faces = SplitOnSphere(points, faces);
            }
            return SphereMesh(plane, radius, points, faces);
        }

        // Same sphere, subdivided until no face lies further from the sphere than the tolerance (the depth of the
        // sphere under a face is radius minus the distance of the face's plane to the centre).
        public static Mesh IcosahedronSphere(Plane plane, double radius, double tolerance)
        {
            var (points, faces) = Icosahedron();
            double Depth(int[] f)
            {
                var normal = Vector3d.CrossProduct(points[f[1]] - points[f[0]], points[f[2]] - points[f[0]]);
                normal.Unitize();
                return radius * (1 - Math.Abs(normal * points[f[0]]));
            }
            for (var i = 0; i < 9 && faces.Max(Depth) > tolerance; i++)
            {
                faces = SplitOnSphere(points, faces);
            }
            return SphereMesh(plane, radius, points, faces);
        }

        // Fan of triangles filling a disk: rings whose point counts grow with their radius, so triangles stay near
        // equilateral, numberOfOutsidePoints on the border; texture coordinates hold the weight r/R (1 on the border).
        public static Mesh Disk(Plane plane, double radius, int numberOfOutsidePoints)
        {
            var n = Math.Max(3, numberOfOutsidePoints);
            var rings = Math.Max(1, (int)Math.Round(n / (2 * Math.PI)));
            var mesh = new Mesh();
            mesh.Vertices.Add(plane.Origin);
            mesh.TextureCoordinates.Add(0.0, 0.0);
            var previous = new List<int> { 0 };
            for (var k = 1; k <= rings; k++)
            {
                var count = k == rings ? n : Math.Max(3, (int)Math.Round((double)n * k / rings));
                var weight = (double)k / rings;
                var ring = new List<int>();
                for (var j = 0; j < count; j++)
                {
                    var angle = 2 * Math.PI * j / count;
                    ring.Add(mesh.Vertices.Add(plane.PointAt(radius * weight * Math.Cos(angle), radius * weight * Math.Sin(angle))));
                    mesh.TextureCoordinates.Add(weight, weight);
                }
                StitchRings(mesh, previous, ring);
                previous = ring;
            }
            mesh.Normals.ComputeNormals();
            return mesh;
        }

        // Ring of quads between two circles: radii in geometric progression so each quad is about as long around as
        // across, numberOfFaces quads around.
        public static Mesh CreateHollowDiskWithQuads(Plane plane, double radius1, double radius2, int numberOfFaces)
        {
            var n = Math.Max(3, numberOfFaces);
            var step = 2 * Math.PI / n;
            var rings = Math.Max(1, (int)Math.Round(Math.Abs(Math.Log(radius2 / radius1)) / step));
            var mesh = new Mesh();
            for (var k = 0; k <= rings; k++)
            {
                var r = radius1 * Math.Pow(radius2 / radius1, (double)k / rings);
                for (var j = 0; j < n; j++)
                {
                    mesh.Vertices.Add(plane.PointAt(r * Math.Cos(j * step), r * Math.Sin(j * step)));
                }
            }
            for (var k = 0; k < rings; k++)
            {
                for (var j = 0; j < n; j++)
                {
                    mesh.Faces.AddFace(k * n + j, (k + 1) * n + j, (k + 1) * n + (j + 1) % n, k * n + (j + 1) % n);
                }
            }
            if (radius2 < radius1)
            {
                mesh.Flip(false, false, true);
            }
            mesh.Normals.ComputeNormals();
            return mesh;
        }

        // Closed torus of quads in the world XY plane: nr1 divisions around the main radius r1, nr2 around the tube
        // of radius r2. The tube's divisions turn `twists` full turns along the torus, and the tube radius carries
        // `bumps` waves of relative height `bump` that follow that turning.
        public static Mesh TwistedTorusMesh(double r1, int nr1, double r2, int nr2, int twists, double bump, int bumps)
        {
            var mesh = new Mesh();
            for (var i = 0; i < nr1; i++)
            {
                for (var j = 0; j < nr2; j++)
                {
                    mesh.Vertices.Add(TorusPoint(r1, r2, 2 * Math.PI * i / nr1, 2 * Math.PI * j / nr2, twists, bump, bumps));
                }
            }
            for (var i = 0; i < nr1; i++)
            {
                for (var j = 0; j < nr2; j++)
                {
                    var i1 = (i + 1) % nr1;
                    var j1 = (j + 1) % nr2;
                    mesh.Faces.AddFace(i * nr2 + j, i1 * nr2 + j, i1 * nr2 + j1, i * nr2 + j1);
                }
            }
            mesh.Normals.ComputeNormals();
            return mesh;
        }

        // Same torus with a seam of doubled vertices, so that texture coordinates run from 0 to 1 along and around.
        public static Mesh TwistedTorusMeshWithUV(double r1, int nr1, double r2, int nr2, int twists, double bump, int bumps)
        {
            var mesh = new Mesh();
            for (var i = 0; i <= nr1; i++)
            {
                for (var j = 0; j <= nr2; j++)
                {
                    mesh.Vertices.Add(TorusPoint(r1, r2, 2 * Math.PI * i / nr1, 2 * Math.PI * j / nr2, twists, bump, bumps));
                    mesh.TextureCoordinates.Add((double)i / nr1, (double)j / nr2);
                }
            }
            for (var i = 0; i < nr1; i++)
            {
                for (var j = 0; j < nr2; j++)
                {
                    var a = i * (nr2 + 1) + j;
                    mesh.Faces.AddFace(a, a + nr2 + 1, a + nr2 + 2, a + 1);
                }
            }
            mesh.Normals.ComputeNormals();
            return mesh;
        }

        private static Point3d TorusPoint(double r1, double r2, double theta, double phi, int twists, double bump, int bumps)
        {
            var angle = phi + twists * theta;
            var r = r2 * (1 + bump * Math.Cos(bumps * angle));
            var d = r1 + r * Math.Cos(angle);
            return new Point3d(d * Math.Cos(theta), d * Math.Sin(theta), r * Math.Sin(angle));
        }

        // Triangles between two closed rings (the inner one may be a single point), walking both by angle.
        private static void StitchRings(Mesh mesh, List<int> inner, List<int> outer)
        {
            int i = inner.Count == 1 ? 1 : 0, j = 0;
            while (i < inner.Count || j < outer.Count)
            {
                var a = inner[i % inner.Count];
                var b = outer[j % outer.Count];
                if (j < outer.Count && (i >= inner.Count || (j + 0.5) / outer.Count <= (i + 0.5) / inner.Count))
                {
                    mesh.Faces.AddFace(a, b, outer[(j + 1) % outer.Count]);
                    j++;
                }
                else
                {
                    mesh.Faces.AddFace(a, b, inner[(i + 1) % inner.Count]);
                    i++;
                }
            }
        }

        private static (List<Vector3d>, List<int[]>) Icosahedron()
        {
            var t = (1 + Math.Sqrt(5)) / 2;
            var points = new List<Vector3d>
            {
                new Vector3d(-1, t, 0), new Vector3d(1, t, 0), new Vector3d(-1, -t, 0), new Vector3d(1, -t, 0),
                new Vector3d(0, -1, t), new Vector3d(0, 1, t), new Vector3d(0, -1, -t), new Vector3d(0, 1, -t),
                new Vector3d(t, 0, -1), new Vector3d(t, 0, 1), new Vector3d(-t, 0, -1), new Vector3d(-t, 0, 1),
            };
            for (var i = 0; i < points.Count; i++)
            {
                var p = points[i];
                p.Unitize();
                points[i] = p;
            }
            var faces = new List<int[]>
            {
                new[] { 0, 11, 5 }, new[] { 0, 5, 1 }, new[] { 0, 1, 7 }, new[] { 0, 7, 10 }, new[] { 0, 10, 11 },
                new[] { 1, 5, 9 }, new[] { 5, 11, 4 }, new[] { 11, 10, 2 }, new[] { 10, 7, 6 }, new[] { 7, 1, 8 },
                new[] { 3, 9, 4 }, new[] { 3, 4, 2 }, new[] { 3, 2, 6 }, new[] { 3, 6, 8 }, new[] { 3, 8, 9 },
                new[] { 4, 9, 5 }, new[] { 2, 4, 11 }, new[] { 6, 2, 10 }, new[] { 8, 6, 7 }, new[] { 9, 8, 1 },
            };
            return (points, faces);
        }

        // Each triangle in four; the midpoints, shared by the two triangles of an edge, go onto the unit sphere.
        private static List<int[]> SplitOnSphere(List<Vector3d> points, List<int[]> faces)
        {
            var middles = new Dictionary<(int, int), int>();
            int Middle(int a, int b)
            {
                var key = a < b ? (a, b) : (b, a);
                if (!middles.TryGetValue(key, out var index))
                {
                    var m = points[a] + points[b];
                    m.Unitize();
                    index = points.Count;
                    points.Add(m);
                    middles[key] = index;
                }
                return index;
            }
            var result = new List<int[]>(faces.Count * 4);
            foreach (var f in faces)
            {
                int ab = Middle(f[0], f[1]), bc = Middle(f[1], f[2]), ca = Middle(f[2], f[0]);
                result.Add(new[] { f[0], ab, ca });
                result.Add(new[] { f[1], bc, ab });
                result.Add(new[] { f[2], ca, bc });
                result.Add(new[] { ab, bc, ca });
            }
            return result;
        }

        private static Mesh SphereMesh(Plane plane, double radius, List<Vector3d> points, List<int[]> faces)
        {
            var mesh = new Mesh();
            foreach (var p in points)
            {
                mesh.Vertices.Add(plane.PointAt(radius * p.X, radius * p.Y, radius * p.Z));
                mesh.Normals.Add(p.X * plane.XAxis + p.Y * plane.YAxis + p.Z * plane.ZAxis);
            }
            foreach (var f in faces)
            {
                mesh.Faces.AddFace(f[0], f[1], f[2]);
            }
            return mesh;
        }
    }
}
