/*
 * Exercises the mesh-flow, vector-on-mesh, ring, loop, geodesic, maze and iso-line components on
 * small quad grids built on the fly. Grid writes an OBJ file for an n by n grid of unit quads and
 * returns a ReadOBJ line. Each test passes that line to Host.Run together with one line per
 * component, and wires components by name and output index, such as g.0. Values reads a named
 * component's output back as typed values, and Ends checks a curve's end points and length. The
 * grids are flat (z = 0), sloped (z = 0.5x) or a roof peaking at x = 2, so the expected values can
 * be worked out by hand.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;
using Xunit;

namespace Nautilus.Tests
{
    public class CurveOnMeshTests
    {
        // A grid of n x n unit quads, height z(x, y), read back through Read OBJ; vertices listed in the order the faces
        // first use them, so that they keep their order in the mesh. Xs: the x of each vertex, in that order.
        private static string Grid(string name, int n, Func<int, int, double> z, out List<double> xs)
        {
            // Maps each grid corner (i, j) to its 1-based OBJ vertex index; for n = 4 it ends with
            // 25 entries for 16 faces.
            var order = new Dictionary<(int, int), int>();
            var text = "";
            var faces = "";
            xs = new List<double>();
            for (var j = 0; j < n; j++)
            {
                for (var i = 0; i < n; i++)
                {
                    faces += "f";
                    foreach (var c in new[] { (i, j), (i + 1, j), (i + 1, j + 1), (i, j + 1) })
                    {
                        if (!order.ContainsKey(c))
                        {
                            // OBJ indices start at 1, so the next index is the count before
                            // insertion plus one: the first quad writes f 1 2 3 4, and the second,
                            // at i = 1, reuses 2 and 3 and adds 5 and 6, giving f 2 5 6 3.
                            order[c] = order.Count + 1;
                            // Invariant culture keeps the decimal point a dot whatever the
                            // machine's locale, as in z = 1.5 for x = 3 on the slope.
                            text += string.Format(CultureInfo.InvariantCulture, "v {0} {1} {2}\n", c.Item1, c.Item2, z(c.Item1, c.Item2));
                            // Xs stays aligned with the v lines, so xs[k] is the x of OBJ vertex k
                            // + 1 and can serve as a per-vertex weight list.
                            xs.Add(c.Item1);
                        }
                        faces += " " + order[c];
                    }
                    faces += "\n";
                }
            }
            // Tests reuse names such as slope.obj and flat.obj, but always with the same height
            // function, so rewriting a file leaves the same text.
            var folder = Path.Combine(Path.GetTempPath(), "nautilus-curveonmesh");
            Directory.CreateDirectory(folder);
            var file = Path.Combine(folder, name);
            File.WriteAllText(file, text + faces);
            // FlipYZ=false keeps y and z as written, so the height function stays on z.
            return "ReadOBJ FileName=\"" + file + "\" FlipYZ=false";
        }

        /// <summary>
        /// Formats numbers as a bracketed, comma-separated list in invariant culture, e.g.
        /// [0,1,1,0,...] for a grid's xs, the list syntax the script lines use for several values.
        /// </summary>
        private static string List(IEnumerable<double> values) => "[" + string.Join(",", values.Select(v => v.ToString(CultureInfo.InvariantCulture))) + "]";

        private static T[] Values<T>(NautilusHost.Definition definition, string name, int output = 0)
        {
            // Flattens every branch of the chosen output in tree order; empty items become
            // default(T), and an item that is not a GH_Goo<T> makes the cast throw, which fails
            // the test.
            return definition.Components[name].Params.Output[output].VolatileData.FlattenData().Select(g => g == null ? default : ((GH_Goo<T>)g).Value).ToArray();
        }

        private static void Ends(Curve curve, Point3d start, Point3d end, double length)
        {
            // Both end points must lie within 1e-6 of the expected ones, so a reversed curve
            // fails; the length is compared after rounding both values to six decimals.
            Assert.True(curve.PointAtStart.DistanceTo(start) < 1e-6, curve.PointAtStart.ToString());
            Assert.True(curve.PointAtEnd.DistanceTo(end) < 1e-6, curve.PointAtEnd.ToString());
            Assert.Equal(length, curve.GetLength(), 6);
        }

        [Fact]
        public void VectorsOnVerticesComeFromTheSlopeTheWeightsAndAField()
        {
            var definition = Host.Run(
                "g = " + Grid("slope.obj", 4, (x, y) => 0.5 * x, out var xs), "f = " + Grid("flat.obj", 4, (x, y) => 0, out _),
                "d = VectorOnMeshVerticesFromScalarWeightsComponentObsolete Mesh=g.0",
                "s = VectorOnMeshVerticesFromSlopeComponent Mesh=g.0", "a = VectorOnMeshVerticesFromSlopeComponent Mesh=g.0 Angle=0.45",
                "w = VectorOnMeshVerticesFromScalarWeightsVariableAngleComponent Mesh=f.0 Weights=" + List(xs) + " Av=[1.5707963267949]",
                "r = VectorsOnMeshRotateComponent Mesh=f.0 Vectors=w.0 Angle=-1.5707963267949",
                "e = FieldFromEquation Ex=\"1\" Ey=\"2\" Ez=\"3\"", "p = VectorOnMeshFromFieldComponent Mesh=g.0 Field=e.0",
                "x = VectorsOnMeshRotateComponent Mesh=f.0 Vectors=[{1,0,0}]",
                "ex = FieldFromEquation Ex=\"x\" Ey=\"0\" Ez=\"0\"", "vx = VectorOnMeshFromFieldComponent Mesh=f.0 Field=ex.0",
                "ev = EvaluateVectorOnMeshComponent Mesh=f.0 Vectors=vx.0 Points=[{1.5,2.25,1},{3.2,0.4,0}]",
                "far = EvaluateVectorOnMeshComponent Mesh=f.0 Vectors=vx.0 Points=[{100,0,0}]",
                "wf = WeightEval Mesh=f.0 Wv=" + List(xs) + " Points=[{1.5,2,0},{100,0,0}]");
            // On the plane z = 0.5x the surface rises along (1, 0, 0.5), which is (2, 0, 1) halved
            // and has length sqrt(5) before halving; downhill is its negative, normalised.
            var down = new Vector3d(-2, 0, -1) / Math.Sqrt(5);
            Assert.All(Values<Vector3d>(definition, "d"), v => Assert.True((v - down).Length < 1e-9, v.ToString()));
            // Zero slope: the level lines, either way.
            Assert.All(Values<Vector3d>(definition, "s", 0), v => Assert.True((v - new Vector3d(0, -1, 0)).Length < 1e-9, v.ToString()));
            Assert.All(Values<Vector3d>(definition, "s", 1), v => Assert.True((v - new Vector3d(0, 1, 0)).Length < 1e-9, v.ToString()));
            // 0.45 of the slope's atan(0.5): turned from the drain until they go down at that angle.
            Assert.All(Values<Vector3d>(definition, "a", 0), v => Assert.Equal(-Math.Sin(0.45), v.Z / v.Length, 9));
            // Weights equal to x rise along +x on the flat grid; with Av a quarter turn, the
            // expected vectors run along -y, square to that rise.
            Assert.All(Values<Vector3d>(definition, "w"), v => Assert.True((v - new Vector3d(0, -1, 0)).Length < 1e-6, v.ToString()));
            // Turning w's (0, -1, 0) by -pi/2 about the flat grid's +Z normal maps (x, y) to (y,
            // -x), which gives (-1, 0).
            Assert.All(Values<Vector3d>(definition, "r"), v => Assert.True((v - new Vector3d(-1, 0, 0)).Length < 1e-6, v.ToString()));
            // (1, 2, 3) less its part along the normal (-1, 0, 2)/sqrt(5).
            Assert.All(Values<Vector3d>(definition, "p"), v => Assert.True((v - new Vector3d(2, 2, 1)).Length < 1e-6, v.ToString()));
            // Only the range of the third output is checked: each angle lies between 0 and a right
            // angle.
            Assert.All(Values<double>(definition, "p", 2), a => Assert.True(a >= 0 && a <= Math.PI / 2));
            // One vector against the grid's 25 vertices must raise this error.
            Assert.Contains("number of vectors must be equal", definition.Messages("x", GH_RuntimeMessageLevel.Error));
            // Vectors (x, 0, 0) on the vertices, interpolated at the closest mesh points; normal Z; cross product.
            Assert.Equal(new[] { new Vector3d(1.5, 0, 0), new Vector3d(3.2, 0, 0) }, Values<Vector3d>(definition, "ev").Select(v => new Vector3d(Math.Round(v.X, 9), v.Y, v.Z)));
            Assert.All(Values<Vector3d>(definition, "ev", 1), n => Assert.Equal(Vector3d.ZAxis, n));
            // For the second point, (3.2, 0, 0) x (0, 0, 1) = (0, -3.2, 0), so the third output is
            // the vector crossed with the normal, in that order.
            Assert.Equal(-3.2, Values<Vector3d>(definition, "ev", 2)[1].Y, 9);
            // Farther than the mesh's diagonal: a zero vector, and a NaN weight.
            Assert.Equal(Vector3d.Zero, Values<Vector3d>(definition, "far").Single());
            // At (1.5, 2, 0) the weights, which equal x, interpolate to 1.5.
            Assert.Equal(new[] { 1.5, double.NaN }, Values<double>(definition, "wf"));
        }

        [Fact]
        public void CurvesFlowDownTheSlopeAndAlongTheVectors()
        {
            var definition = Host.Run(
                "g = " + Grid("slope.obj", 4, (x, y) => 0.5 * x, out var xs), "f = " + Grid("flat.obj", 4, (x, y) => 0, out _),
                "fg = MeshFlowGradientComponent Mesh=g.0 Points=[{3.5,1.5,1.75},{2.2,3.1,1.1}]",
                "fo = MeshFlowGradientComponentObsolete Mesh=g.0 Points=[{3.5,1.5,1.75}] Reverse=true",
                "w = VectorOnMeshVerticesFromScalarWeightsVariableAngleComponent Mesh=f.0 Weights=" + List(xs) + " Av=[1.5707963267949]",
                "v = MeshFlowAlongVectorComponent Mesh=f.0 Vectors=w.0 Points=[{0.5,3.5,0},{2.2,3.1,0}] Direction=2",
                "ve = MeshFlowAlongVectorExtComponent Mesh=f.0 Vectors=w.0 Points=[{0.5,3.5,0},{2.2,3.1,0}] Direction=1",
                "vo = MeshFlowVectorsComponentObsolete Mesh=f.0 Vectors=w.0 Points=[{2.2,3.1,0}]",
                "t = MeshFlowAlongVectorTime Mesh=f.0 Vectors=w.0 Points=[{0.5,3.5,0},{2.2,3.1,0}] Time=1.5",
                "e = FieldFromEquation Ex=\"0\" Ey=\"-1\" Ez=\"0\"",
                "l = MeshFlowFieldLineComponent Mesh=f.0 Field=e.0 Points=[{2.2,3.1,0}]",
                "lo = MeshFlowFieldLineComponentObsolete Mesh=f.0 Field=e.0 Points=[{2.2,3.1,0}]",
                "x = MeshFlowAlongVectorComponent Mesh=f.0 Vectors=[{1,0,0}] Points=[{0.5,0.5,0}]");
            // Down the slope z = 0.5x a drop runs straight along -x to the low edge x = 0 at its
            // own y, so each length is the hypotenuse of the run in x and the fall of 0.5x: for x
            // = 3.5 it is sqrt(3.5² + 1.75²) ≈ 3.91.
            var fg = Values<Curve>(definition, "fg");
            Ends(fg[0], new Point3d(3.5, 1.5, 1.75), new Point3d(0, 1.5, 0), Math.Sqrt(3.5 * 3.5 + 1.75 * 1.75));
            Ends(fg[1], new Point3d(2.2, 3.1, 1.1), new Point3d(0, 3.1, 0), Math.Sqrt(2.2 * 2.2 + 1.1 * 1.1));
            // With Reverse, the expected curve spans the whole slope through the point, from the
            // top edge at (4, 1.5, 2) down to x = 0, with length sqrt(16 + 4).
            Ends(Values<Curve>(definition, "fo")[0], new Point3d(4, 1.5, 2), new Point3d(0, 1.5, 0), Math.Sqrt(20));
            // Direction=2 expects both ways along w's (0, -1, 0) vectors, so each curve crosses
            // the grid from y = 4 to y = 0, length 4, whatever the starting y.
            var v = Values<Curve>(definition, "v");
            Ends(v[0], new Point3d(0.5, 4, 0), new Point3d(0.5, 0, 0), 4);
            Ends(v[1], new Point3d(2.2, 4, 0), new Point3d(2.2, 0, 0), 4);
            // Licence level 0: the first point only.
            Ends(Values<Curve>(definition, "ve").Single(), new Point3d(0.5, 3.5, 0), new Point3d(0.5, 4, 0), 0.5);
            // The obsolete component follows the vectors forward only, from y = 3.1 down to the
            // edge, so the length is 3.1.
            Ends(Values<Curve>(definition, "vo")[0], new Point3d(2.2, 3.1, 0), new Point3d(2.2, 0, 0), 3.1);
            // With unit vectors, Time=1.5 stops 1.5 along -y, at y = 2; only one curve is
            // expected, though two points are given.
            Ends(Values<Curve>(definition, "t").Single(), new Point3d(0.5, 3.5, 0), new Point3d(0.5, 2, 0), 1.5);
            // The field (0, -1, 0) matches w's vectors, so both field-line components end like vo.
            Ends(Values<Curve>(definition, "l")[0], new Point3d(2.2, 3.1, 0), new Point3d(2.2, 0, 0), 3.1);
            Ends(Values<Curve>(definition, "lo")[0], new Point3d(2.2, 3.1, 0), new Point3d(2.2, 0, 0), 3.1);
            // As in the vector test, one vector for 25 vertices is an error.
            Assert.Contains("number of vectors must be equal", definition.Messages("x", GH_RuntimeMessageLevel.Error));
        }

        [Fact]
        public void RingsAndLoopsWalkTheQuads()
        {
            var definition = Host.Run(
                "f = " + Grid("flat.obj", 4, (x, y) => 0, out _),
                "r = EdgeRingComponent Mesh=f.0 EdgeIndex=0",
                "l = FaceLoopComponent Mesh=f.0 EdgeIndex=1",
                "fr = FaceRingsFromVerticesIndexesComponent Mesh=f.0 Iv=[0]",
                "fp = FaceRingsFromVerticesIndexesComponent Mesh=f.0 Iv=[{2,2,0}] L=1",
                "e = EdgeLoopAngleComponent Mesh=f.0 EdgeIndex=1",
                "q = EdgeLoopAngleComponent Mesh=f.0 EdgeIndex=1 A=0");
            // Edge 0 runs along x at y = 0: its ring is the five edges above it.
            Assert.Equal(new[] { 0.0, 1, 2, 3, 4 }, Values<Line>(definition, "r").Select(line => line.From.Y).ToArray());
            // Every ring edge is a unit grid edge.
            Assert.All(Values<Line>(definition, "r"), line => Assert.Equal(1, line.Length, 9));
            // The loop through edge 1 is expected to be the bottom row's faces, which Grid writes
            // first as indices 0 to 3, listed from 3 down.
            Assert.Equal(new[] { 3, 2, 1, 0 }, Values<int>(definition, "l"));
            // A strip of four quads has 2 x 5 = 10 vertices.
            Assert.Equal("Mesh (10 vertices, 4 faces)", definition.Items("l", 1)[0]);
            var rings = definition.Components["fr"].Params.Output[0].VolatileData;
            // Around corner vertex 0, ring k holds the faces whose larger grid index is k, so it
            // has 2k + 1 of them; rings of 1, 3, 5 and 7 fill the 4 x 4 grid.
            Assert.Equal(new[] { 1, 3, 5, 7 }, rings.Paths.Select(p => rings[p].Count).ToArray());
            // The third output's first values follow those sizes: one 0, then three 1s.
            Assert.Equal(new[] { 0.0, 1, 1, 1 }, Values<double>(definition, "fr", 2).Take(4).ToArray());
            // The point (2, 2, 0) is the centre vertex, and the four quads around it make the
            // expected four items and four-face mesh.
            Assert.Equal(4, Values<int>(definition, "fp").Length);
            Assert.Equal(4, Values<Mesh>(definition, "fp", 1)[0].Faces.Count);
            foreach (var name in new[] { "e", "q" })
            {
                // Both angle settings expect the same open loop of four unit edges, and so five
                // vertex indices.
                Assert.Equal(4, Values<Curve>(definition, name)[0].GetLength(), 9);
                Assert.Equal(4, Values<int>(definition, name, 1).Length);
                Assert.Equal(5, Values<int>(definition, name, 2).Length);
            }
        }

        [Fact]
        public void GeodesicsGoStraightOverTheRidge()
        {
            var definition = Host.Run(
                "f = " + Grid("flat.obj", 4, (x, y) => 0, out _), "r = " + Grid("roof.obj", 4, (x, y) => 1 - Math.Abs(x - 2) * 0.5, out _),
                "a = GeodesicFromPointComponent Mesh=f.0 Point={0.5,0.5,0} Direction={1,1,0} Length=2",
                "b = GeodesicFromPoint2Component Mesh=r.0 Point={0.5,1.5,0.25} Direction={1,0,0} Length=10 SmoothMesh=false",
                "c = GeodesicFromPoint2Component Mesh=r.0 Point={0.5,1.5,0.25} Direction={1,0.3,0} Length=10 E=false",
                "p = GeodesicPointToPointComponent Mesh=f.0 Pfrom={0.5,0.5,0} Pto={3.2,2.9,0}",
                "q = GeodesicsPointToPointComponent Mesh=r.0 Pfrom={0.5,0.5,0.25} Pto={3.5,3.5,0.25} S=false");
            // h = 1/sqrt(2): a length of 2 along (1, 1) moves sqrt(2) in each of x and y.
            var h = Math.Sqrt(0.5);
            Ends(Values<Curve>(definition, "a")[0], new Point3d(0.5, 0.5, 0), new Point3d(0.5 + 2 * h, 0.5 + 2 * h, 0), 2);
            // Over the ridge and down to the naked edge, or on and off the naked edges for the whole length.
            Ends(Values<Curve>(definition, "b")[0], new Point3d(0.5, 1.5, 0.25), new Point3d(4, 1.5, 0), 3.5 * Math.Sqrt(1.25));
            // With E=false the expected length is the full 10, not cut short at the edge.
            Assert.Equal(10, Values<Curve>(definition, "c")[0].GetLength(), 6);
            // On the flat grid the geodesic is the straight segment: 2.7 across and 2.4 up.
            Assert.Equal(Math.Sqrt(2.7 * 2.7 + 2.4 * 2.4), Values<double>(definition, "p", 1)[0], 6);
            // Unfolded, the roof is a plane: 3 across at slope 0.5 and 3 along.
            Assert.Equal(Math.Sqrt(9 * 1.25 + 9), Values<double>(definition, "q", 1)[0], 2);
            Assert.True(Values<Curve>(definition, "q")[0].PointAtEnd.DistanceTo(new Point3d(3.5, 3.5, 0.25)) <= 0.01);
        }

        [Fact]
        public void KruskalMazeJoinsEveryCellOnce()
        {
            var definition = Host.Run("f = " + Grid("flat.obj", 4, (x, y) => 0, out _),
                "m = MazeComponent Mesh=f.0 Seed=3", "o = MazeComponentObsolete Mesh=f.0 Seed=3", "n = MazeComponent Mesh=f.0 Seed=4");
            // 16 cells joined by a spanning tree of 15 paths, each through a unit edge; the other 25 of the 40 edges are walls.
            var paths = Values<Line>(definition, "m");
            Assert.Equal(15, paths.Length);
            Assert.All(paths, line => Assert.Equal(1, line.Length, 9));
            // 16 distinct end points for 15 lines is what a tree over the 16 cells has.
            Assert.Equal(15, paths.SelectMany(line => new[] { line.From, line.To }).Distinct().Count() - 1);
            // The other 25 of the 40 grid edges (5 x 4 in each direction) are walls.
            Assert.Equal(25, Values<Line>(definition, "m", 1).Length);
            // The third output flags the 15 crossed edges as true.
            Assert.Equal(15, Values<bool>(definition, "m", 2).Count(b => b));
            // The same seed gives the same maze from the current and the obsolete component;
            // another seed must change it.
            Assert.Equal(definition.Items("m"), definition.Items("o"));
            Assert.NotEqual(definition.Items("m"), definition.Items("n"));
        }

        [Fact]
        public void IsoLinesAndEdgeValuesComeFromVertexWeights()
        {
            var definition = Host.Run("f = " + Grid("flat.obj", 4, (x, y) => 0, out var xs),
                "i = MeshIsoLinesComponent Mesh=f.0 Wv=" + List(xs) + " I=[0.5,3.25]", "m = MeshIsoLinesComponent Mesh=f.0 Wv=" + List(xs) + " P=false",
                "x = MeshIsoLinesComponent Mesh=f.0 Wv=[1,2]", "e = MeshValueOnVertexToEdgeComponent Mesh=f.0 Wv=" + List(xs));
            // Weight x: the iso lines are the lines x = value across the grid (one segment per triangle); the median is 2 (lifted by the tolerance).
            var tree = definition.Components["i"].Params.Output[0].VolatileData;
            // One branch per value in I.
            Assert.Equal(2, tree.PathCount);
            foreach (var (path, x) in new[] { (0, 0.5), (1, 3.25) })
            {
                var lines = tree[new Grasshopper.Kernel.Data.GH_Path(path)].Cast<GH_Line>().Select(g => g.Value).ToList();
                Assert.All(lines, line => Assert.True(Math.Abs(line.From.X - x) < 1e-9 && Math.Abs(line.To.X - x) < 1e-9));
                // Each iso line crosses the whole grid in y, so its segments sum to 4.
                Assert.Equal(4, lines.Sum(line => line.Length), 9);
            }
            Assert.All(Values<Line>(definition, "m"), line => Assert.Equal(2, line.From.X, 5));
            // Two weights for 25 vertices.
            Assert.Contains("number of weights is not the same", definition.Messages("x", GH_RuntimeMessageLevel.Error));
            // Edge means of x remapped from [0, 4] (edges along x: 0.5 ... 3.5; along y: 0 ... 4).
            var edges = Values<double>(definition, "e");
            Assert.Equal(40, edges.Length);
            // Dividing by 4 maps the means into [0, 1]: 1.5 on an x edge becomes 0.375 and 3 on a
            // y edge 0.75, and the two sets interleave into nine distinct values.
            Assert.Equal(new[] { 0, 0.125, 0.25, 0.375, 0.5, 0.625, 0.75, 0.875, 1 }, edges.Distinct().OrderBy(w => w).ToArray());
        }
    }
}
