/*
 * Covers mesh analysis and fabrication components (vector fields, valleys and ridges, tours,
 * blending, iso lines, mazes, ray traces, screens and X-rays) through Host.Run. Grid writes an OBJ
 * grid to a temp file and returns a ReadOBJ line, and its out arrays list the vertices in the
 * order ReadOBJ will number them, so per-vertex outputs can be matched by index. Values flattens
 * one output and unwraps each item as GH_Goo<T>.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;
using Xunit;

namespace Nautilus.Tests
{
    public class RestTests
    {
        // An n x n grid of unit quads, height z(x), through Read OBJ; vertices in the order the faces first use them.
        private static string Grid(string name, int n, Func<int, double> z, out double[] xs, out Point3d[] points)
        {
            // Maps each grid node to its 1-based OBJ index, assigned the first time a face uses
            // the node, so the next index is order.Count + 1.
            var order = new System.Collections.Generic.Dictionary<(int, int), int>();
            string text = "", faces = "";
            for (var j = 0; j < n; j++)
            {
                for (var i = 0; i < n; i++)
                {
                    faces += "f";
                    // Lists each quad's corners counterclockwise as seen from +z.
                    foreach (var c in new[] { (i, j), (i + 1, j), (i + 1, j + 1), (i, j + 1) })
                    {
                        if (!order.ContainsKey(c))
                        {
                            order[c] = order.Count + 1;
                            // InvariantCulture keeps the decimal point in heights such as 0.5.
                            text += string.Format(CultureInfo.InvariantCulture, "v {0} {1} {2}\n", c.Item1, c.Item2, z(c.Item1));
                        }
                        faces += " " + order[c];
                    }
                    faces += "\n";
                }
            }
            // Rebuilds the vertices sorted by index, so that points[i] matches vertex i of the
            // read mesh.
            points = order.OrderBy(o => o.Value).Select(o => new Point3d(o.Key.Item1, o.Key.Item2, z(o.Key.Item1))).ToArray();
            xs = points.Select(p => p.X).ToArray();
            // Calls with the same name write to the same temp file.
            var file = Path.Combine(Path.GetTempPath(), "nautilus-rest-" + name);
            File.WriteAllText(file, text + faces);
            return "ReadOBJ FileName=\"" + file + "\" FlipYZ=false";
        }

        /// <summary>
        /// Formats values as a bracketed list in invariant culture, for inputs such as Wv and
        /// Weights.
        /// </summary>
        private static string List(double[] values) => "[" + string.Join(",", values.Select(v => v.ToString(CultureInfo.InvariantCulture))) + "]";

        private static T[] Values<T>(NautilusHost.Definition definition, string name, int output = 0)
        {
            // Unwraps each item's Value; an item of another type makes the cast throw.
            return definition.Components[name].Params.Output[output].VolatileData.FlattenData().Select(g => ((GH_Goo<T>)g).Value).ToArray();
        }

        [Fact]
        public void VectorsOnMeshFollowTheClosestCurve()
        {
            // A flat 3 x 3 grid has 16 vertices. Each is checked against the nearer of a
            // horizontal line and a diagonal.
            var definition = Host.Run("m = " + Grid("flat3.obj", 3, x => 0, out _, out var points),
                "e = VectorOnMeshEdgeComponent Mesh=m.0 Curves=[polyline({0,0.5,0},{3,0.5,0}), polyline({0,3,0},{3,0,0})]",
                "v = VectorOnMeshVertexComponent Mesh=m.0 Curves=[polyline({0,0.5,0},{3,0.5,0}), polyline({0,3,0},{3,0,0})]");
            var vectors = Values<Vector3d>(definition, "v");
            var distances = Values<double>(definition, "v", 1);
            for (var i = 0; i < points.Length; i++)
            {
                var p = points[i];
                // These are the distances to the line y = 0.5 and to x + y = 3. For example,
                // vertex (0,0) gives 0.5 against 3/√2 ≈ 2.12, so the line wins.
                double toLine = Math.Abs(p.Y - 0.5), toDiagonal = Math.Abs(p.X + p.Y - 3) / Math.Sqrt(2);
                Assert.Equal(Math.Min(toLine, toDiagonal), distances[i], 9);
                // A tie goes to the horizontal line. The diagonal's direction runs from (0,3)
                // towards (3,0).
                var expected = toLine <= toDiagonal ? Vector3d.XAxis : new Vector3d(1, -1, 0) / Math.Sqrt(2);
                Assert.True((vectors[i] - expected).Length < 1e-9, vectors[i].ToString());
            }
            // Edges along x or y: the angle to a vector along x or along the diagonal is 0, Pi/4 or Pi/2.
            Assert.Equal(24, Values<Vector3d>(definition, "e").Length);
            Assert.All(Values<double>(definition, "e", 1), a => Assert.Contains(Math.Round(a / (Math.PI / 4), 9), new[] { 0.0, 1, 2 }));
        }

        [Fact]
        public void ValleysAndRidgesOfAGutter()
        {
            // The gutter z = (x − 2)²/2 is lowest along x = 2. Run b's weights are the negated
            // parabola, so the same line moves to output 1; run c gives only two weights.
            var definition = Host.Run("m = " + Grid("gutter.obj", 4, x => (x - 2) * (x - 2) / 2.0, out var xs, out _),
                "a = ValleysRidges Mesh=m.0",
                "b = ValleysRidges Mesh=m.0 Weights=" + List(xs.Select(x => -(x - 2) * (x - 2)).ToArray()),
                "c = ValleysRidges Mesh=m.0 Weights=[1, 2]");
            foreach (var (name, output) in new[] { ("a", 0), ("b", 1), ("c", 0) })
            {
                var lines = Values<Line>(definition, name, output);
                Assert.Equal(4, lines.Length);
                // Each line is a unit edge lying on x = 2; the 4 x 4 grid has four of them.
                Assert.All(lines, l => Assert.True(l.From.X == 2 && l.To.X == 2 && l.Length == 1, l.ToString()));
                Assert.Empty(Values<Line>(definition, name, 1 - output));
            }
        }

        [Fact]
        public void ToursGoAlongTheEdgesWithoutCrossing()
        {
            // Three squares share edges and the triangle lies apart, so TopoCells' outputs c.0 to
            // c.5 describe both pieces.
            var definition = Host.Run("m = " + Grid("flat3.obj", 3, x => 0, out _, out _), "g = " + Grid("gutter.obj", 4, x => (x - 2) * (x - 2) / 2.0, out _, out _),
                "a = TspMesh Mesh=m.0", "b = TspMesh Mesh=g.0 A=3 E=5",
                "c = TopoCells Cells=[polyline({0,0,0},{1,0,0},{1,1,0},{0,1,0},{0,0,0}), polyline({1,0,0},{2,0,0},{2,1,0},{1,1,0},{1,0,0}), polyline({0,1,0},{1,1,0},{1,2,0},{0,2,0},{0,1,0}), polyline({5,5,0},{6,5,0},{6,6,0},{5,5,0})]",
                "s = TspFromTopologyComponent Points=c.0 FP=c.1 Edges=c.2 EP=c.3 FE=c.4 EF=c.5",
                "x = TspFromTopologyExtComponent Points=c.0 FP=c.1 Edges=c.2 EP=c.3 FE=c.4 EF=c.5 Seed=3");
            // 16 points of a 4 x 4 grid: a Hamiltonian cycle of unit steps on the edges.
            Assert.Equal(16, Values<Point3d>(definition, "a", 1).Distinct().Count());
            // The tour's length is 16, one unit step for each of the 16 points.
            Assert.Equal(16, Values<Curve>(definition, "a")[0].GetLength(), 9);
            // No entry of output 3 is −1.
            Assert.DoesNotContain(-1, Values<int>(definition, "a", 3));
            // 5 x 5 points (odd): at best one is left out.
            Assert.Single(Values<int>(definition, "b", 4));
            Assert.Equal(24, Values<int>(definition, "b", 2).Distinct().Count());
            // Three joined squares in one tour, the triangle apart left out; the extended one tours it too.
            Assert.Equal(8, Values<Curve>(definition, "s")[0].GetLength(), 9);
            Assert.Equal(new[] { 8, 9, 10 }, Values<int>(definition, "s", 3));
            // Lengths are rounded to 9 places and sorted before comparing: 8 for the squares and 2
            // + √2 for the triangle.
            Assert.Equal(new[] { 8, Math.Round(2 + Math.Sqrt(2), 9) }, Values<Curve>(definition, "x").Select(c => Math.Round(c.GetLength(), 9)).OrderByDescending(l => l));
            Assert.Empty(Values<int>(definition, "x", 3));
        }

        [Fact]
        public void BlendingMovesCornersTowardTheCenters()
        {
            var file = Path.Combine(Path.GetTempPath(), "nautilus-rest-fan.obj");
            // A 2 x 2 square with a centre vertex at (1,1), split into four triangles that meet at
            // it.
            File.WriteAllText(file, "v 0 0 0\nv 2 0 0\nv 1 1 0\nv 2 2 0\nv 0 2 0\nf 1 2 3\nf 2 4 3\nf 4 5 3\nf 5 1 3\n");
            var definition = Host.Run("m = ReadOBJ FileName=\"" + file + "\" FlipYZ=false",
                "a = CrochetLine Mesh=m.0 Wv=[1, 1, 0] C=0",
                "b = CrochetLine Mesh=m.0 Wv=[0.5] 4=1 3=false 2=false");
            // Weight 1 on (0,0) and (2,0): both go to the circumcenter (1,0) of their triangle; (1,1) stays.
            Assert.Equal("Line {1, 0, 0} to {1, 1, 0}", definition.Items("a")[1]);
            // Centroid (1, 1/3): the first triangle shrunk by half toward it; 4 inner edges x 2 ends, direct lines.
            Assert.Equal(new Point3d(0.5, 1 / 6.0, 0), Values<Line>(definition, "b")[0].From);
            // Output 1 holds 8 lines, two for each of the 4 inner edges.
            Assert.Equal(8, Values<Line>(definition, "b", 1).Length);
            Assert.Contains("partial results", definition.Messages("b", GH_RuntimeMessageLevel.Warning));
        }

        [Fact]
        public void IsoLinesCrossTheSplitQuads()
        {
            // Passing the x-coordinates as Wv makes each vertex's weight equal its x, so the iso
            // values 1.25 and 0.75 give vertical lines.
            var definition = Host.Run("m = " + Grid("flat3.obj", 3, x => 0, out var xs, out _),
                "a = MeshIsoSplitLinesExt Mesh=m.0 Wv=" + List(xs) + " I=[1.25, 0.75]",
                "b = MeshIsoSplitLinesExt Mesh=m.0 Wv=[1, 2]");
            var tree = definition.Components["a"].Params.Output[0].VolatileData;
            // Each iso value gets its own branch.
            Assert.Equal(2, tree.PathCount);
            // Each quad is cut in 4 triangles: the line x = 1.25 crosses 3 of them in each of the 3 quads of its column.
            var lines = Values<Line>(definition, "a");
            Assert.Equal(18, lines.Length);
            Assert.Equal(9, lines.Count(l => Math.Abs(l.From.X - 1.25) < 1e-5 && Math.Abs(l.To.X - 1.25) < 1e-5));
            // The pieces at x = 1.25 add up to 3, the full height of the grid.
            Assert.Equal(3, lines.Where(l => Math.Abs(l.From.X - 1.25) < 1e-5).Sum(l => l.Length), 5);
            // Two weights do not match the grid's 16 vertices.
            Assert.Contains("not the same as the number of vertice", definition.Messages("b", GH_RuntimeMessageLevel.Error));
        }

        [Fact]
        public void MazesFollowTheDirections()
        {
            // Rewrites gutter.obj with z = 0, giving a flat 4 x 4 grid of cells.
            var definition = Host.Run("m = " + Grid("gutter.obj", 4, x => 0, out _, out _),
                "a = MazeAdvancedComponent Mesh=m.0 Df=1 Dr=1 B=true",
                "b = MazeAdvancedComponentObsolete Mesh=m.0 Df=1 Dr=1 Di=[{0,1,0}] B=true",
                "c = MazeAdvancedComponent Mesh=m.0 Dr=0 S=3");
            // 16 cells joined by 15 ways; along x first: 4 rows of 3 ways plus 3 between rows.
            var a = Values<Line>(definition, "a");
            Assert.Equal(15, a.Length);
            // Lines with no y component run along x.
            Assert.Equal(12, a.Count(l => Math.Abs(l.Direction.Y) < 1e-9));
            Assert.Equal(12, Values<Line>(definition, "b").Count(l => Math.Abs(l.Direction.X) < 1e-9));
            Assert.Equal(25, Values<Line>(definition, "c", 1).Length);
            // Of the 25 lines on output 1, 15 are flagged true: one for each join between the 16
            // cells.
            Assert.Equal(15, Values<bool>(definition, "c", 2).Count(b => b));
            Assert.Equal("Mesh (200 vertices, 150 faces)", definition.Items("a", 3)[0]);
            Assert.Empty(definition.Items("c", 3));
            Assert.Contains("partial results", definition.Messages("c", GH_RuntimeMessageLevel.Error));
        }

        [Fact]
        public void GilbertRaysStopOnEarlierTraces()
        {
            var definition = Host.Run("m = " + Grid("flat8.obj", 8, x => 0, out _, out _),
                "f = GTFM Mesh=m.0 Points=[{2,4,0},{6,4,0}] V=[{1,0,0},{-1,0,0}] nRot=[3] D=5",
                "s = GTSM Mesh=m.0 Points=[{2,4,0},{6,4,0}] nRot=4 D=5",
                "g = GT3D Curves=[polyline({0,0,0},{1,0,0}), polyline({3,-2,0},{3,2,0})] V=[1, 0.5] R=2");
            // Fans of 3 at -90, 0 and 90 degrees: the two middle rays meet head on at x = 4, the others reach the border.
            Assert.Equal(new[] { 4.0, 2, 4, 4, 2, 4 }, Values<Curve>(definition, "f").Select(c => Math.Round(c.GetLength(), 9)));
            var stars = Values<Curve>(definition, "s");
            // Each of the 2 points casts 4 rays, so there are 8 curves.
            Assert.Equal(8, stars.Length);
            // Every ray stops short of its length D = 5.
            Assert.All(stars, c => Assert.True(c.GetLength() < 5 - 1e-6, c.ToString()));
            // Extensions of 2 x 5 at both ends: the horizontal one stops on the vertical curve, which runs free.
            Assert.Equal(new[] { 13.0, 24 }, Values<Curve>(definition, "g").Select(c => Math.Round(c.GetLength(), 9)));
            Assert.Contains("partial results", definition.Messages("s", GH_RuntimeMessageLevel.Error));
        }

        [Fact]
        public void ScreensFrameACubeAndXRaysMeasureIt()
        {
            var file = Path.Combine(Path.GetTempPath(), "nautilus-rest-cube.obj");
            // A closed cube of side 2 from the origin, with the same face layout as a 4 x 4 x 4
            // cube.
            File.WriteAllText(file, "v 0 0 0\nv 2 0 0\nv 2 2 0\nv 0 2 0\nv 0 0 2\nv 2 0 2\nv 2 2 2\nv 0 2 2\nf 1 4 3 2\nf 5 6 7 8\nf 1 2 6 5\nf 2 3 7 6\nf 3 4 8 7\nf 4 1 5 8\n");
            var definition = Host.Run("m = ReadOBJ FileName=\"" + file + "\" FlipYZ=false",
                "s = ScreenFromObjectsComponent Objects=m.0 V={0,0,0} W=5 H=3",
                "a = ScreenFromObjectsAnglesComponent Objects=m.0 xyDeg=90 zDeg=0 W=4 H=4 All=false",
                "x = XrayComponent Objects=m.0 Mscr=s.0 M=1", "t = XrayComponent Objects=m.0 Mscr=s.0 M=0",
                "c = XRayAroundComponent Objects=m.0 Mscr=s.1 M=3 Th=0.5", "f = XRayAroundComponent Objects=m.0 Mscr=s.1 M=2");
            // View along x (the zero vector's stand-in): pixels 1 apart to hold the 2 x 2 side in 5 x 3, y from 3 to -1.
            var front = Values<Mesh>(definition, "s")[0];
            // Vertex 0 of the front screen sits at (0,3,0) and vertex 14 at (0,−1,2).
            Assert.Equal(new Point3d(0, 3, 0), (Point3d)front.Vertices[0]);
            Assert.Equal(new Point3d(0, -1, 2), (Point3d)front.Vertices[14]);
            // Vertex 0 of the second screen output lies on the cube's far side, x = 2.
            Assert.Equal(2, ((Point3d)Values<Mesh>(definition, "s", 1)[0].Vertices[0]).X);
            // Along y, filled: 4 x 4 pixels 2/3 apart on the cube's side.
            var side = Values<Mesh>(definition, "a")[0];
            Assert.True(((Point3d)side.Vertices[0]).DistanceTo(Point3d.Origin) < 1e-9 && ((Point3d)side.Vertices[15]).DistanceTo(new Point3d(2, 0, 2)) < 1e-6);
            // Thickness 2 through the cube, 0 beside it (licence level 0: the first 8 of 15 pixels); 2 hits x 0.5.
            var expected = new[] { 0.0, 2, 2, 2, 0, 0, 2, 2 };
            // The same thicknesses come out of XrayComponent with M = 1 and M = 0, and of
            // XRayAroundComponent with M = 2.
            Assert.Equal(expected, Values<double>(definition, "x", 1).Select(v => Math.Round(v, 9)));
            Assert.Equal(expected, Values<double>(definition, "t", 1).Select(v => Math.Round(v, 9)));
            Assert.Equal(expected, Values<double>(definition, "f", 1).Select(v => Math.Round(v, 9)));
            Assert.Equal(expected.Select(e => e / 2), Values<double>(definition, "c", 1).Select(v => Math.Round(v, 9)));
            // The X-ray mesh colours all 15 pixels, though only 8 thickness values come back.
            Assert.Equal(15, Values<Mesh>(definition, "x")[0].VertexColors.Count);
            Assert.Contains("partial results", definition.Messages("x", GH_RuntimeMessageLevel.Error));
        }
    }
}
