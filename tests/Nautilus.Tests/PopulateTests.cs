/*
 * Runs small definitions through Host.Run and checks what population and packing components
 * produce. Each definition line has the form "name = Component Input=value", and "name.index"
 * feeds in an earlier component's output. Results come back through Get, Items and Messages, read
 * by component name and output index. Mesh inputs are OBJ text passed through Obj. Where points
 * are scattered, the assertions check counts, bounds, spacing and messages instead of exact
 * positions.
 */
using System;
using System.IO;
using System.Linq;
using Grasshopper.Kernel;
using NautilusHost;
using Rhino.Geometry;
using Xunit;

using static Nautilus.Tests.Host;

namespace Nautilus.Tests
{
    public class PopulateTests
    {
        /// <summary>
        /// OBJ text for a closed cube from (0,0,0) to (4,4,4): eight vertices and six quad faces
        /// using 1-based indices, so every face lies on a plane at 0 or 4.
        /// </summary>
        private const string Cube = "v 0 0 0\nv 4 0 0\nv 4 4 0\nv 0 4 0\nv 0 0 4\nv 4 0 4\nv 4 4 4\nv 0 4 4\nf 1 4 3 2\nf 5 6 7 8\nf 1 2 6 5\nf 2 3 7 6\nf 3 4 8 7\nf 4 1 5 8\n";

        /// <summary>
        /// Tests the closed box from the origin to (x, y, z), so points on the boundary count as
        /// inside. A zero extent, such as z = 0, demands a point that lies exactly in that plane.
        /// </summary>
        private static bool In(Point3d p, double x, double y, double z) => p.X >= 0 && p.X <= x && p.Y >= 0 && p.Y <= y && p.Z >= 0 && p.Z <= z;

        /// <summary>
        /// Measures each unordered pair once, because Skip(i + 1) pairs a point only with the later
        /// ones, and keeps the smallest distance. The cost is quadratic, and Min throws when there
        /// are fewer than two points.
        /// </summary>
        private static double MinDistance(Point3d[] p) => p.SelectMany((a, i) => p.Skip(i + 1).Select(b => a.DistanceTo(b))).Min();

        [Fact]
        public void BoxGetsRandomPointsInsideIt()
        {
            var d = Host.Run("b = PopBox B=[polyline({0,0,0},{10,5,2}), polyline({0,0,0},{1,1,1})] N=[50, 3]");
            var p = Get<Point3d>(d, "b");
            Assert.Equal(53, p.Length);
            // Points follow the order of B and N: the first 50 fill the 10 x 5 x 2 box and the
            // last 3 fill the unit box.
            Assert.All(p.Take(50), q => Assert.True(In(q, 10, 5, 2)));
            Assert.All(p.Skip(50), q => Assert.True(In(q, 1, 1, 1)));
        }

        [Fact]
        public void BoxGetsCubicCentredOrangeAndHexagonalGrids()
        {
            // The four T values give four grids from one component, each in its own branch. The
            // second run is checked only by its count.
            var d = Host.Run("u = PopBoxU B=polyline({0,0,0},{2,2,2}) S=1 T=[0, 1, 2, 3]", "l = PopBoxU B=polyline({0,0,0},{10,10,10}) L=100");
            var u = d.Components["u"].Params.Output[0].VolatileData;
            // Cubic grid with S = 1 on a 2-unit box: coordinates 0, 1 and 2 on each axis give 3³ =
            // 27 points. The other three grids give 35, 22 and 21.
            Assert.Equal(new[] { 27, 35, 22, 21 }, u.Paths.Select(path => u[path].Count).ToArray());
            // Item 9 of the second grid sits half a step off the cubic lattice, at the box's
            // centre.
            Assert.Equal(new Point3d(0.5, 0.5, 0.5), (Point3d)u[u.Paths[1]][9].ScriptVariable());
            // Item 9 of the third grid has Z = √0.5 ≈ 0.7071, so its layers are not one unit
            // apart. The value is compared to 9 decimals.
            Assert.Equal(Math.Sqrt(0.5), ((Point3d)u[u.Paths[2]][9].ScriptVariable()).Z, 9);
            // In the fourth grid, the closest pair of points is exactly S = 1 apart.
            Assert.Equal(1, MinDistance(u[u.Paths[3]].Select(g => (Point3d)g.ScriptVariable()).ToArray()), 9);
            Assert.Equal(64, Get<Point3d>(d, "l").Length);
        }

        [Fact]
        public void MeshGetsRandomPointsOnItsFaces()
        {
            // m.0 is the first output of the mesh read from the cube text. The range 100–120
            // accepts both 100 and the sum 110, so it does not fix how the list N is applied.
            var d = Host.Run("m = " + Obj("cube", Cube), "p = FastPopRnd M=m.0 N=[10, 100]");
            var p = Get<Point3d>(d, "p");
            Assert.InRange(p.Length, 100, 120);
            // A point on a face has some coordinate exactly 0 or 4. An exact comparison works here
            // because every face is axis-aligned at those values.
            Assert.All(p, q => Assert.True(In(q, 4, 4, 4) && new[] { q.X, q.Y, q.Z }.Any(c => c == 0 || c == 4)));
        }

        [Fact]
        public void ClosedMeshGetsPointsInsideApartByTheRadius()
        {
            // The cube is closed. The square is one open face, so PointVolume on it is expected to
            // fail.
            var d = Host.Run("m = " + Obj("cube", Cube), "r = " + Obj("square", "v 0 0 0\nv 2 0 0\nv 2 1 0\nv 0 1 0\nf 1 2 3 4\n"),
                "v = PointVolume G=m.0 R=1", "o = PointVolume G=r.0");
            var p = Get<Point3d>(d, "v");
            Assert.InRange(p.Length, 20, 100);
            // No two points lie closer than R = 1.
            Assert.True(MinDistance(p) >= 1);
            Assert.All(p, q => Assert.True(In(q, 4, 4, 4)));
            Assert.Contains("Mesh is not closed", d.Messages("o", GH_RuntimeMessageLevel.Error));
        }

        [Fact]
        public void FieldSetsTheRadiusBetweenPointsOnAndInAMesh()
        {
            var d = Host.Run("m = " + Obj("cube", Cube), "r = " + Obj("square", "v 0 0 0\nv 2 0 0\nv 2 1 0\nv 0 1 0\nf 1 2 3 4\n"),
                "s = PointField G=m.0 SF=\"x/4\" Rint=\"0.3 To 1\"", "v = PointField G=m.0 SF=1 Rint=\"0.5 To 0.5\" onSrf=false",
                "o = PointField G=r.0 SF=1 Rint=\"0.2 To 0.2\" onSrf=false");
            var p = Get<Point3d>(d, "s");
            var radius = Get<double>(d, "s", 2);
            // Each radius comes from SF = x/4 mapped onto the Rint range 0.3 to 1. For example, x
            // = 2 gives 0.3 + 0.7 × 0.5 = 0.65.
            Assert.All(p.Select((q, i) => (q, i)), t => Assert.Equal(0.3 + 0.7 * t.q.X / 4, radius[t.i], 9));
            // Each point is at least its own radius, less 1e-9, from every later point.
            Assert.All(p.Select((q, i) => (q, i)), t => Assert.All(p.Skip(t.i + 1), b => Assert.True(t.q.DistanceTo(b) >= radius[t.i] - 1e-9)));
            // Picks the first point strictly inside the top face; its normal, on output 1, must
            // point straight up.
            Assert.Equal(new Vector3d(0, 0, 1), Get<Vector3d>(d, "s", 1)[Array.FindIndex(p, q => q.Z == 4 && q.X > 0 && q.X < 4 && q.Y > 0 && q.Y < 4)]);
            Assert.True(MinDistance(Get<Point3d>(d, "v")) >= 0.5);
            Assert.All(Get<Point3d>(d, "o"), q => Assert.True(In(q, 2, 1, 0)));
            // For PointField the open square gives a warning rather than an error, and the points
            // stay within the flat square.
            Assert.Contains("Mesh is not closed", d.Messages("o", GH_RuntimeMessageLevel.Warning));
        }

        [Fact]
        public void BranchesArePackedOnGridCells()
        {
            // Indexes group the objects into three branches: 0 holds an L-shaped polyline, 1 holds
            // a polyline and a point, 2 holds a 4-unit line.
            var d = Host.Run("t = CreateTree Objects=[polyline({0,0,0},{2,0,0},{2,1,0}), polyline({5,5,0},{6,8,0}), {1,1,1}, polyline({0,0,0},{4,0,0})] Indexes=[0, 1, 1, 2]",
                "g = PackOnGrid2Component G=t.0 O=0.5", "c = PackOnGridComponentObsolete G=t.0 C=false R=3",
                "s = SizedGridPack G=t.0 GridSize=4 O=0.5 Sort=false", "u = GridUnitPack G=t.0");
            // Cells 6 x 8 (largest box 5 x 7 and the offset), 2 columns: box centres go to cell centres.
            Assert.Equal(new[] { "2", "2" }, new[] { d.Items("g", 3)[0], d.Items("g", 4)[0] });
            // Reads the translation of each branch's transform from the matrix's last column (M03,
            // M13, M23).
            Assert.Equal(new[] { new Vector3d(2, 3.5, 0), new Vector3d(5.5, -0.5, 0), new Vector3d(1, 12, 0) },
                Get<Transform>(d, "g", 2).Select(x => new Vector3d(x.M03, x.M13, x.M23)));
            Assert.Equal(new Point3d(5, 0, 1), Get<object>(d, "c")[2]);
            // Cells 4 x 4, each branch scaled to 3 (4 less the offsets) at most.
            var s = Get<Transform>(d, "s", 2);
            // Each scale is 3 over the branch's largest extent. Branch 0: 3/2 = 1.5. Branch 1: its
            // box runs from (1,1) to (6,8), so 3/7. Branch 2: 3/4.
            Assert.Equal(new[] { 1.5, 3.0 / 7, 0.75 }, s.Select(x => x.M00));
            // The first branch's box centre (1, 0.5) maps to (2, 2), the centre of the first 4 x 4
            // cell.
            Assert.Equal(new Point3d(2, 2, 0), s[0] * new Point3d(1, 0.5, 0));
            // Sorted by height, the first branch goes to the second cell, scaled to 1.
            Assert.Equal(new Point3d(2, 0.75, 0), ((Curve)Get<object>(d, "u")[0]).PointAtEnd);
        }

        [Fact]
        public void RectanglesArePackedWithoutOverlapWithinTheBin()
        {
            // The same four rectangles go to three runs: no width, Width=2, and Width=1.5.
            var objects = "Objects=[polyline({0,0,0},{2,1,0}), polyline({5,5,0},{6,8,0}), polyline({0,0,0},{1,1,0}), polyline({1,1,0},{3,2,0})] Pixels=10";
            var d = Host.Run("r = RectPackComponent1 " + objects, "w = RectPackComponent1 " + objects + " Width=2 1=1", "x = RectPackComponent1 " + objects + " Width=1.5");
            // Gives each run's expected bin width and height for the bound check.
            foreach (var (name, width, height) in new[] { ("r", 3.0, 3.0), ("w", 2.0, 6.0) })
            {
                var r = Get<Rectangle3d>(d, name);
                // The widths equal the objects' own x-extents, so none is turned on its side.
                Assert.Equal(new[] { 2.0, 1, 1, 2 }, r.Select(q => q.Width));
                // Transform 1 carries the second object's corner (5,5,0) onto corner 0 of its
                // packed rectangle.
                Assert.Equal(r[1].Corner(0), Get<Transform>(d, name, 1)[1] * new Point3d(5, 5, 0));
                var b = r.Select(q => q.BoundingBox).ToArray();
                Assert.All(b, q => Assert.True(q.Min.X >= 0 && q.Min.Y >= 0 && q.Max.X <= width + 1e-9 && q.Max.Y <= height + 1e-9));
                // Two boxes overlap only if they overlap by more than 1e-9 on both axes, so
                // rectangles that merely touch edges pass.
                Assert.All(b.SelectMany((p, i) => b.Skip(i + 1).Select(q => (p, q))), t => Assert.False(Math.Min(t.p.Max.X, t.q.Max.X) - Math.Max(t.p.Min.X, t.q.Min.X) > 1e-9 && Math.Min(t.p.Max.Y, t.q.Max.Y) - Math.Max(t.p.Min.Y, t.q.Min.Y) > 1e-9));
            }
            // Width 1.5 is narrower than the 2-wide rectangle, so the component reports an error.
            Assert.Contains("larger than the maximum bounds", d.Messages("x", GH_RuntimeMessageLevel.Error));
        }

        [Fact]
        public void RegionsGetPointsApartByTheRadiusAwayFromBordersAndHoles()
        {
            // The 10 x 10 square with a 2 x 2 hole and the triangle at x 20–24 are separate
            // regions. The second run sets B=true on a 4 x 4 square.
            var d = Host.Run("p = PoissonDiskComponent R=1 C=[polyline({0,0,0},{10,0,0},{10,10,0},{0,10,0},{0,0,0}), polyline({4,4,0},{6,4,0},{6,6,0},{4,6,0},{4,4,0}), polyline({20,0,0},{24,0,0},{24,4,0},{20,0,0})]",
                "b = PoissonDiskComponent R=1 B=true C=polyline({0,0,0},{4,0,0},{4,4,0},{0,4,0},{0,0,0})");
            var tree = d.Components["p"].Params.Output[3].VolatileData;
            // The square with its hole forms one branch and the triangle another, so there are 2
            // paths.
            Assert.Equal(2, tree.PathCount);
            var square = tree[tree.Paths[0]].Select(g => (Point3d)g.ScriptVariable()).ToArray();
            Assert.InRange(square.Length, 30, 80);
            Assert.True(MinDistance(square) >= 1);
            // Points keep at least half the radius, 0.5, from the outer border and from the hole.
            Assert.All(square, q => Assert.True(q.X >= 0.5 && q.X <= 9.5 && q.Y >= 0.5 && q.Y <= 9.5 && (q.X < 3.5 || q.X > 6.5 || q.Y < 3.5 || q.Y > 6.5)));
            Assert.All(tree[tree.Paths[1]], g => Assert.True(((Point3d)g.ScriptVariable()).X > 20));
            // With B=true, at least one point comes within 0.5 of the border.
            Assert.Contains(Get<Point3d>(d, "b", 3), q => q.X < 0.5 || q.Y < 0.5 || q.X > 3.5 || q.Y > 3.5);
        }

        [Fact]
        public void HexagonalGridCoversTheMeshSeenAlongTheVector()
        {
            var d = Host.Run("r = " + Obj("rectangle", "v 0 0 0\nv 2 0 0\nv 2 1 0\nv 0 1 0\nf 1 2 3 4\n"), "m = " + Obj("cube", Cube),
                "h = HexGrid G=r.0 S=0.25", "c = HexGrid G=m.0 V={1,0,0} R=0 J=0.5", "e = HexGrid G=\"x\"",
                "t = HexGrid G=m.0 V={1,1,0} R=1");
            var h = Get<Point3d>(d, "h");
            // The 2 x 1 rectangle with S = 0.25 holds 13 points. Their closest spacing is 0.5,
            // twice S.
            Assert.Equal(13, h.Length);
            Assert.Equal(0.5, MinDistance(h), 9);
            Assert.All(h, q => Assert.True(In(q, 2, 1, 0)));
            // Item 6 lies at the rectangle's centre.
            Assert.Equal(new Point3d(1, 0.5, 0), h[6]);
            Assert.Equal(0.25, Get<Circle>(d, "h", 1)[0].Radius);
            // Seen along x, every point lands on the plane x = 0, within the cube's 4 x 4 side.
            Assert.All(Get<Point3d>(d, "c"), q => Assert.True(q.X == 0 && In(q, 0, 4, 4)));
            // Along (1, 1, 0) the cube reaches x + y = 8, at its far edge.
            Assert.All(Get<Point3d>(d, "t"), q => Assert.Equal(8, q.X + q.Y, 9));
            // Checks that the list is not empty, because Assert.All above also passes on an empty
            // list.
            Assert.NotEmpty(Get<Point3d>(d, "t"));
            // The string "x" is not a mesh, so the component reports a conversion error.
            Assert.Contains("could not be converted to a mesh", d.Messages("e", GH_RuntimeMessageLevel.Error));
        }

        [Fact]
        public void CurvatureOfAParaboloidAtItsTop()
        {
            // z = (x² + 2y²) / 2 on a 9 x 9 grid from -1 to 1, normals up: it bends towards them, k1 = -1, k2 = -2.
            var grid = Enumerable.Range(0, 81).Select(k => (X: -1 + 0.25 * (k % 9), Y: -1 + 0.25 * (k / 9)));
            // Vertex k sits in column k % 9 and row k / 9. FormattableString.Invariant keeps
            // decimal points regardless of culture.
            var obj = string.Concat(grid.Select(q => FormattableString.Invariant($"v {q.X} {q.Y} {(q.X * q.X + 2 * q.Y * q.Y) / 2}\n")))
                + string.Concat(Enumerable.Range(0, 64).Select(k => k / 8 * 9 + k % 8 + 1).Select(a => $"f {a} {a + 1} {a + 10} {a + 9}\n"));
            // The two runs use different neighbourhoods: a radius of 0.6, or the 8 nearest points.
            var d = Host.Run("m = " + Obj("paraboloid", obj), "c = MeshCurvatureComponent M=m.0 Radius=0.6", "n = MeshCurvatureComponent M=m.0 UseRadius=false NPoints=8");
            foreach (var name in new[] { "c", "n" })
            {
                // Index 40 is the central vertex, at (0, 0). Output 1 is −1.5, the mean of k1 and
                // k2; output 2 is 2, their product.
                Assert.Equal(-1.5, Get<double>(d, name, 1)[40], 6);
                Assert.Equal(2, Get<double>(d, name, 2)[40], 6);
                Assert.Equal(-1, Get<double>(d, name, 3)[40], 6);
                Assert.Equal(-2, Get<double>(d, name, 4)[40], 6);
                // Each principal direction is compared by absolute value, because its sign may
                // come out either way.
                Assert.Equal(1, Math.Abs(Get<Vector3d>(d, name, 5)[40].X), 6);
                Assert.Equal(1, Math.Abs(Get<Vector3d>(d, name, 6)[40].Y), 6);
            }
            // The item strings at the central vertex read 7 for the radius run and 8 for the
            // nearest-points run.
            Assert.Equal(new[] { "7", "8" }, new[] { d.Items("c")[40], d.Items("n")[40] });
            Assert.Contains("Radius is surely too large", d.Messages("c", GH_RuntimeMessageLevel.Warning));
        }
    }
}
