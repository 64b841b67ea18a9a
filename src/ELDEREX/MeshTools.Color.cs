/*
 * Turns per-vertex weights, gradients, seeded random draws or X position into one Color per
 * vertex, which each colouring method hands to WithVertexColors along with the mesh. Channel turns
 * a weight into a clamped 0..255 channel value. ColorDualMeshKeepQuads builds one cell per
 * topology vertex: a ring of points ordered by angle in a plane whose normal sums FaceNormal over
 * the vertex's faces. AddColoredPolygon then appends each cell with its own vertices.
 * IGH_geometryToMeshes converts Grasshopper geometry to meshes, one kind at a time.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Grasshopper.GUI.Gradient;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;

namespace ELDEREX
{
    public static partial class MeshTools
    {
        /// <summary>
        /// Clamps first, then scales and rounds half to even: 0.5 gives 127.5, which rounds to 128;
        /// -0.2 gives 0 and 1.3 gives 255.
        /// </summary>
        private static int Channel(double weight) => (int)Math.Round(255 * Math.Max(0, Math.Min(1, weight)));

        // Weights in [0, 1] (clamped) for red, green and blue of each vertex.
        public static Mesh ColorMeshList(Mesh mesh, List<double> red, List<double> green, List<double> blue)
        {
            // Each list is indexed by vertex index, so a list shorter than the vertex count
            // throws.
            return WithVertexColors(mesh, Enumerable.Range(0, mesh.Vertices.Count).Select(i => Color.FromArgb(Channel(red[i]), Channel(green[i]), Channel(blue[i]))));
        }

        // Weights remapped from their [min, max] to [0, 1], then coloured by the gradient (all 0 when the weights are equal).
        public static Mesh ColorMeshListGradientAutoScale(Mesh mesh, List<double> weights, GH_Gradient gradient)
        {
            var min = weights.Min();
            var range = weights.Max() - min;
            // Example: weights 2, 4, 6 give min 2 and range 4, so 4 maps to 0.5. Equal weights
            // give range 0, and the guard avoids dividing by zero.
            return WithVertexColors(mesh, weights.Select(w => gradient.ColourAt(range > 0 ? (w - min) / range : 0)));
        }

        public static Mesh ColorMeshListGradientAutoScale(Mesh mesh, double[] weights, GH_Gradient gradient) => ColorMeshListGradientAutoScale(mesh, weights.ToList(), gradient);

        public static Mesh ColorMeshListGradientAutoScale(Mesh mesh, List<int> weights, GH_Gradient gradient) => ColorMeshListGradientAutoScale(mesh, weights.Select(w => (double)w).ToList(), gradient);

        // Random colours; with unit the channels share 255 (R + G + B = 255).
        public static Mesh ColorMeshVertexRandom(Mesh mesh, bool unit, int seed)
        {
            // A fixed seed repeats the same colours on each call.
            var random = new Random(seed);
            var colors = new List<Color>();
            for (var i = 0; i < mesh.Vertices.Count; i++)
            {
                if (unit)
                {
                    double r = random.NextDouble(), g = random.NextDouble(), b = random.NextDouble();
                    // The floor on the sum keeps the division finite if all three draws are 0.
                    var sum = Math.Max(r + g + b, 1e-9);
                    var red = (int)Math.Round(255 * r / sum);
                    // Green is capped so that blue stays non-negative after rounding. Example: r
                    // 0.2, g 0.3, b 0.5 give red 51, green 76 (76.5 rounds to even) and blue 128.
                    var green = Math.Min(255 - red, (int)Math.Round(255 * g / sum));
                    colors.Add(Color.FromArgb(red, green, 255 - red - green));
                }
                else
                {
                    colors.Add(Color.FromArgb(random.Next(256), random.Next(256), random.Next(256)));
                }
            }
            return WithVertexColors(mesh, colors);
        }

        // Initial state of a reaction diffusion: red is the concentration of A (1 everywhere), green the one of B,
        // 1 on the vertices whose random draw is under the limit, 0 elsewhere.
        public static Mesh ColorMeshVertexForReactionDiffusion(Mesh mesh, double limit, int seed)
        {
            var random = new Random(seed);
            // Red is always 255 and blue 0. A limit of 0 or less seeds no B, and a limit of 1 or
            // more seeds B everywhere, since NextDouble is below 1.
            return WithVertexColors(mesh, Enumerable.Range(0, mesh.Vertices.Count).Select(i => Color.FromArgb(255, random.NextDouble() < limit ? 255 : 0, 0)));
        }

        // Black to white along X of the bounding box, repeated in n stripes.
        public static Mesh ColorMeshvertexGradiant(Mesh mesh, int n)
        {
            var box = mesh.GetBoundingBox(true);
            var dx = box.Max.X - box.Min.X;
            // Clamped so that n = 0 or a negative n still gives one full stripe.
            n = Math.Max(1, n);
            return WithVertexColors(mesh, mesh.Vertices.Select(p =>
            {
                var t = dx > 0 ? (p.X - box.Min.X) / dx * n : 0;
                // Only the fractional part repeats per stripe, but a point at the far end stays
                // white instead of wrapping to black. Example: n 2, dx 10, offset 7.5 give t 1.5
                // and grey 128; offset 5 gives t 1 and black.
                var f = t >= n ? 1 : t - Math.Floor(t);
                return Color.FromArgb(Channel(f), Channel(f), Channel(f));
            }));
        }

        // Dual mesh whose faces (one per vertex, through the centres of the faces around it, the middles of its naked
        // edges and the naked vertex itself) take the colour of their vertex. Four corners stay a quad, three a
        // triangle, more are a fan around their centre.
        public static Mesh ColorDualMeshKeepQuads(Mesh mesh, List<Color> colors)
        {
            var dual = new Mesh();
            var topology = mesh.TopologyVertices;
            for (var tv = 0; tv < topology.Count; tv++)
            {
                var center = (Point3d)topology[tv];
                var faces = topology.ConnectedFaces(tv);
                // Topology vertices without faces get no cell.
                if (faces.Length == 0)
                {
                    continue;
                }
                var normal = Vector3d.Zero;
                var corners = new List<(Point3d P, bool Naked)>();
                foreach (var f in faces)
                {
                    corners.Add((mesh.Faces.GetFaceCenter(f), false));
                    // The face normals are summed so the sorting plane follows the surface around
                    // the vertex.
                    normal += FaceNormal(mesh, f);
                }
                foreach (var e in topology.ConnectedEdges(tv))
                {
                    if (mesh.TopologyEdges.GetConnectedFaces(e).Length == 1)
                    {
                        var line = mesh.TopologyEdges.EdgeLine(e);
                        corners.Add((line.PointAt(0.5), true));
                    }
                }
                // Z is the fallback when the normals cancel, since a zero vector cannot define the
                // plane.
                var plane = new Plane(center, normal.IsZero ? Vector3d.ZAxis : normal);
                corners.Sort((a, b) => Angle(plane, a.P).CompareTo(Angle(plane, b.P)));
                var ring = corners.Select(c => c.P).ToList();
                // Only vertices with exactly two naked edges receive themselves as an extra
                // corner. Inserting at i + 1 after the last corner appends, which still closes the
                // ring.
                for (var i = 0; i < corners.Count && corners.Count(c => c.Naked) == 2; i++)
                {
                    // the naked vertex goes in the gap between its two naked edges
                    if (corners[i].Naked && corners[(i + 1) % corners.Count].Naked)
                    {
                        ring.Insert(i + 1, center);
                        break;
                    }
                }
                // The colour list is indexed by the topology vertex's first mesh vertex, so it
                // must cover every mesh vertex index.
                var color = colors[topology.MeshVertexIndices(tv)[0]];
                AddColoredPolygon(dual, ring, color);
            }
            dual.Normals.ComputeNormals();
            return dual;
        }

        private static Vector3d FaceNormal(Mesh mesh, int face)
        {
            var f = mesh.Faces[face];
            Point3d a = mesh.Vertices[f.A], b = mesh.Vertices[f.B], c = mesh.Vertices[f.C], d = mesh.Vertices[f.D];
            // Crossing the diagonals gives a quad's normal. For a triangle D equals C, so this is
            // the cross of C - A and C - B, which is still the triangle's normal.
            var n = Vector3d.CrossProduct(c - a, d - b);
            n.Unitize();
            return n;
        }

        private static double Angle(Plane plane, Point3d p)
        {
            plane.ClosestParameter(p, out var u, out var v);
            // Atan2 of the plane coordinates orders points counterclockwise around the plane
            // normal, in (-π, π].
            return Math.Atan2(v, u);
        }

        private static void AddColoredPolygon(Mesh mesh, List<Point3d> ring, Color color)
        {
            // Every polygon gets fresh vertices that are never shared with neighbouring cells, so
            // each cell keeps a flat colour.
            var start = mesh.Vertices.Count;
            if (ring.Count == 3 || ring.Count == 4)
            {
                foreach (var p in ring)
                {
                    mesh.Vertices.Add(p);
                    mesh.VertexColors.Add(color);
                }
                // For three points, the last index repeats start + 2, which adds the face as a
                // triangle.
                mesh.Faces.AddFace(start, start + 1, start + 2, start + ring.Count - 1);
                return;
            }
            if (ring.Count < 3)
            {
                return;
            }
            // Rings of five or more points become a fan around their average point. Example: five
            // points add six vertices and five triangles.
            var center = new Point3d(ring.Average(p => p.X), ring.Average(p => p.Y), ring.Average(p => p.Z));
            mesh.Vertices.Add(center);
            mesh.VertexColors.Add(color);
            foreach (var p in ring)
            {
                mesh.Vertices.Add(p);
                mesh.VertexColors.Add(color);
            }
            for (var i = 0; i < ring.Count; i++)
            {
                mesh.Faces.AddFace(start, start + 1 + i, start + 1 + (i + 1) % ring.Count);
            }
        }

        // Each object as meshes: meshes as they are, breps and surfaces meshed, curves piped and points as spheres
        // of the radius.
        public static List<Mesh> IGH_geometryToMeshes(List<IGH_GeometricGoo> goos, double radius)
        {
            var meshes = new List<Mesh>();
            // Null entries are skipped, and objects matching no branch add nothing, so the result
            // can be shorter than the input.
            foreach (var goo in goos.Where(g => g != null))
            {
                var value = goo.ScriptVariable();
                if (value is Mesh mesh)
                {
                    // Meshes are tested first and duplicated, so the input geometry is not
                    // returned.
                    meshes.Add(mesh.DuplicateMesh());
                }
                else if (value is Box box)
                {
                    meshes.Add(Mesh.CreateFromBox(box, 1, 1, 1));
                }
                else if (goo.CastTo(out Brep brep) && brep != null)
                {
                    var joined = new Mesh();
                    joined.Append(Mesh.CreateFromBrep(brep, MeshingParameters.Default));
                    meshes.Add(joined);
                }
                else if (goo.CastTo(out Curve curve) && curve != null)
                {
                    var pipe = new Mesh();
                    // A null pipe result falls back to an empty array, which still adds an empty
                    // mesh for that curve.
                    foreach (var b in Brep.CreatePipe(curve, radius, false, PipeCapMode.Round, true, 0.001, 0.01) ?? new Brep[0])
                    {
                        pipe.Append(Mesh.CreateFromBrep(b, MeshingParameters.Default));
                    }
                    meshes.Add(pipe);
                }
                else if (goo.CastTo(out Point3d point))
                {
                    meshes.Add(Mesh.CreateIcoSphere(new Sphere(point, radius), 2));
                }
            }
            return meshes;
        }
    }
}
