using System;
using System.Drawing;
using System.IO;
using System.Linq;
using Grasshopper.Kernel;
using NautilusHost;
using Rhino.Geometry;
using Xunit;

using static Nautilus.Tests.Host;

namespace Nautilus.Tests
{
    public class PopulateMoreTests
    {
        /// <summary>
        /// Two unit quads side by side on a 3 x 2 vertex grid, sharing the edge of OBJ vertices 2
        /// and 5; OBJ indices are 1-based.
        /// </summary>
        private const string Quads = "v 0 0 0\nv 1 0 0\nv 2 0 0\nv 0 1 0\nv 1 1 0\nv 2 1 0\nf 1 2 5 4\nf 2 3 6 5\n";
        /// <summary>
        /// Two triangles sharing the edge of OBJ vertices 2 and 3; vertex 4 is raised to z = 1 so
        /// the mesh is not flat.
        /// </summary>
        private const string Triangles = "v 0 0 0\nv 2 0 0\nv 0 2 0\nv 2 2 1\nf 1 2 3\nf 2 4 3\n";

        // A grey PNG of the given size, brightness from the pixel (x, y).
        private static string Png(string name, int width, int height, Func<int, int, int> grey)
        {
            // The file name depends only on the name, so tests that ask for the same name
            // overwrite one file with the same picture.
            var path = Path.Combine(Path.GetTempPath(), "populate-more-" + name + ".png");
            using (var bitmap = new Bitmap(width, height))
            {
                for (var x = 0; x < width; x++)
                {
                    for (var y = 0; y < height; y++)
                    {
                        // Color.FromArgb throws for a channel outside 0..255, so grey must stay in
                        // that range for every pixel.
                        bitmap.SetPixel(x, y, Color.FromArgb(grey(x, y), grey(x, y), grey(x, y)));
                    }
                }
                bitmap.Save(path);
            }
            // Quoted so it can be pasted straight in as a string value on a Host.Run line.
            return "\"" + path + "\"";
        }

        [Fact]
        public void LoopSubdivisionSplitsTrianglesAndWeights()
        {
            var d = Host.Run("t = " + Obj("tris", Triangles), "q = " + Obj("quads", Quads),
                "l = SubdivideMeshAndWeightsLoopComponent Mesh=t.0 Weights=[0, 1, 2, 3]", "s = SubdivideMeshAndWeightsLoopComponent Mesh=t.0 Weights=[0, 1, 2, 3] Interpolation=false",
                "q2 = SubdivideMeshAndWeightsLoopComponent Mesh=q.0 Level=2", "e = SubdivideMeshAndWeightsLoopComponent Mesh=t.0 Weights=[0, 1]");
            // The 4 vertex weights are followed by one per edge, each the mean of its two ends:
            // 0-1 gives 0.5, 1-2 gives 1.5, 2-0 gives 1, 1-3 gives 2, 3-2 gives 2.5.
            Assert.Equal(new[] { 0, 1, 2, 3, 0.5, 1.5, 1, 2, 2.5 }, Get<double>(d, "l", 1));
            // Each triangle is split in 4.
            Assert.Equal(8, Get<Mesh>(d, "l")[0].Faces.Count);
            Assert.Equal(212, Get<Mesh>(d, "l")[0].VertexColors[8].R);
            // naked vertex 0: 3/4 of itself and 1/8 of its two naked neighbours; inner edge 1-2: 3/8 3/8 1/8 1/8 of 1, 2, 0, 3
            Assert.Equal(new[] { 0.375, 1.125, 1.5 }, Get<double>(d, "s", 1).Where((w, i) => i < 2 || i == 5).ToArray());
            // Vertex 0 after smoothing: 3/4 of (0,0,0) plus 1/8 of (2,0,0) and 1/8 of (0,2,0)
            // gives (0.25, 0.25, 0).
            Assert.Equal(new Point3d(0.25, 0.25, 0), (Point3d)Get<Mesh>(d, "s")[0].Vertices[0]);
            // 64 = 2 quads x 2 triangles x 4 x 4, so each quad counts as two triangles and each
            // level splits a triangle in 4.
            Assert.Equal(64, Get<Mesh>(d, "q2")[0].Faces.Count);
            // Two weights for a four-vertex mesh must be rejected with an error.
            Assert.Contains("Not enough weights compared to the number of vertices 2 vs 4", d.Messages("e", GH_RuntimeMessageLevel.Error));
        }

        [Fact]
        public void ValleyEdgesGetZeroWeightsOnTheirMiddles()
        {
            // The two-quad mesh has 7 topology edges, and only edge 2 is marked.
            var edges = "UseEdge=[false, false, true, false, false, false, false]";
            var d = Host.Run("q = " + Obj("quads", Quads), "v0 = ColorMeshValleyOnEdges Mesh=q.0 " + edges,
                "v1 = ColorMeshValleyOnEdges Mesh=q.0 Method=1 Negate=true " + edges, "v2 = ColorMeshValleyOnEdges Mesh=q.0 Method=2 " + edges,
                "e = ColorMeshValleyOnEdges Mesh=q.0 UseEdge=[true]");
            var mesh = Get<Mesh>(d, "q")[0];
            // The midpoint of the marked edge is the one vertex expected to get weight zero.
            var edge = mesh.TopologyEdges.EdgeLine(2).PointAt(0.5);
            var m0 = Get<Mesh>(d, "v0")[0];
            var w0 = Get<double>(d, "v0", 1);
            // 15 vertices = 6 corners + 7 edge midpoints + 2 face centres.
            Assert.Equal((8, 15), (m0.Faces.Count, w0.Length));
            Assert.Equal(new[] { edge }, m0.Vertices.Select(p => (Point3d)p).Where((p, i) => w0[i] == 0).ToArray());
            Assert.Equal(0, m0.VertexColors[Array.IndexOf(w0, 0.0)].R);
            var w1 = Get<double>(d, "v1", 1);
            Assert.Equal((16, 15, 8), (Get<Mesh>(d, "v1")[0].Faces.Count, w1.Length, w1.Count(w => w == 0)));
            Assert.Equal((16, 1), (Get<Mesh>(d, "v2")[0].Faces.Count, Get<double>(d, "v2", 1).Count(w => w == 0)));
            // A single UseEdge value for a seven-edge mesh only warns.
            Assert.Contains("there must be 7 values", d.Messages("e", GH_RuntimeMessageLevel.Warning));
        }

        [Fact]
        public void CurveBecomesOutlineOfPixelsInside()
        {
            // The outline is a staircase of axis-aligned steps around a convex shape, so its
            // length is the perimeter of the bounding square: 4 x 10 = 40, whatever the pixel
            // size.
            var d = Host.Run("r = C2R Curves=circle({0,0,0}, 5) Size=1", "m = C2R Curves=circle({0,0,0}, 5) Size=0.01 Max=100");
            var outline = Get<Curve>(d, "r")[0];
            Assert.True(outline.TryGetPolyline(out var polyline));
            Assert.Equal(40, outline.GetLength(), 6);
            // Every step runs along x or along y.
            Assert.All(polyline.Skip(1).Select((p, i) => p - polyline[i]), v => Assert.True(v.X == 0 || v.Y == 0));
            Assert.Equal(40, Get<Curve>(d, "m")[0].GetLength(), 3);
        }

        [Fact]
        public void ImageIsPopulatedWithCirclesByBrightness()
        {
            // Left half black, right half white.
            var image = Png("half", 20, 10, (x, y) => x < 10 ? 0 : 255);
            var d = Host.Run("o = OverPopImg Image=" + image + " nRadiusBlack=0.05 nRadiusWhite=0.2 Division=1 Max=20",
                "p = PopImg Image=" + image + " nRadiusBlack=0.05 nRadiusWhite=0.2 Division=2 Max=20 SortCircles=-1",
                "c = OverPopImg Image=" + Png("grey", 4, 4, (x, y) => x < 2 ? 100 : 150) + " MaxContrast=true nRadiusBlack=0.25 nRadiusWhite=0.5",
                "e = PopImg Image=\"/nowhere.png\"");
            var circles = Get<Circle>(d, "o", 1);
            // The radii scale with the image width of 20: 0.05 x 20 = 1 and 0.2 x 20 = 4.
            Assert.Equal((1, 4), (Get<double>(d, "o", 2)[0], Get<double>(d, "o", 3)[0]));
            Assert.All(circles, c => Assert.Equal(c.Center.X < 9.5 ? 1 : 4, c.Radius));
            // No two circles come closer than the smaller of their two radii.
            Assert.All(circles, c => Assert.True(circles.All(o => o.Equals(c) || o.Center.DistanceTo(c.Center) >= Math.Min(o.Radius, c.Radius))));
            Assert.True(circles.Count(c => c.Radius == 1) > 4 * circles.Count(c => c.Radius == 4));
            // One mesh vertex per pixel: 20 x 10 = 200.
            Assert.Equal(200, Get<Mesh>(d, "o")[0].Vertices.Count);
            var sorted = Get<Circle>(d, "p", 2);
            Assert.Equal(Get<Circle>(d, "p", 1).Length, sorted.Length);
            // SortCircles=-1 orders the sorted output by falling radius.
            Assert.Equal(sorted.Select(c => c.Radius).OrderByDescending(r => r), sorted.Select(c => c.Radius));
            // With MaxContrast the two greys are stretched to the two ends: 0.25 x 4 = 1 and 0.5 x
            // 4 = 2.
            Assert.Equal(new[] { 1.0, 2.0 }, Get<Circle>(d, "c", 1).Select(c => c.Radius).Distinct().OrderBy(r => r));
            Assert.Contains("does not exist", d.Messages("e", GH_RuntimeMessageLevel.Error));
        }
        [Fact]
        public void StipplingPutsEqualShareOfDarknessToEachPoint()
        {
            var d = Host.Run("s = Stippling Image=" + Png("half", 20, 10, (x, y) => x < 10 ? 0 : 255) + " nPoints=50",
                "g = Stippling Image=" + Png("ramp", 400, 20, (x, y) => x * 255 / 399) + " nPoints=400 maxPixels=200",
                "w = Stippling Image=" + Png("white", 4, 4, (x, y) => 255) + " nPoints=10", "e = Stippling Image=3");
            var p = Get<Point3d>(d, "s", 1);
            Assert.Equal(50, p.Length);
            // Points fall only on the black half, within the pixel centres' extent plus half a
            // pixel.
            Assert.All(p, q => Assert.True(q.X < 9.5 && q.Y > -0.5 && q.Y < 9.5));
            Assert.True(p.SelectMany((a, i) => p.Skip(i + 1).Select(b => a.DistanceTo(b))).Min() > 0.6);
            var g = Get<Point3d>(d, "g", 1);
            // With maxPixels=200 the 400-pixel ramp gives coordinates below 200, and the darker
            // half gets more than 2.5 times the points.
            Assert.True(g.All(q => q.X < 200) && g.Count(q => q.X < 100) > 2.5 * g.Count(q => q.X >= 100));
            // An all-white image holds no darkness to share, so no points come out.
            Assert.Empty(Get<Point3d>(d, "w", 1));
            Assert.Contains("not an image", d.Messages("e", GH_RuntimeMessageLevel.Error));
        }
        // A grid of n x n unit quads as OBJ text.
        private static string Grid(int n)
        {
            // Vertex i sits at (i mod (n + 1), i div (n + 1)).
            var v = Enumerable.Range(0, (n + 1) * (n + 1)).Select(i => "v " + i % (n + 1) + " " + i / (n + 1) + " 0");
            // The 1-based lower-left corner of face i; for n = 10, face 0 is "f 1 2 13 12".
            var f = Enumerable.Range(0, n * n).Select(i => i / n * (n + 1) + i % n + 1).Select(a => "f " + a + " " + (a + 1) + " " + (a + n + 2) + " " + (a + n + 1));
            return string.Join("\n", v.Concat(f)) + "\n";
        }

        [Fact]
        public void CyclicAutomatonAdvancesCellsWithEnoughNextStateNeighbours()
        {
            var d = Host.Run("g = " + Obj("grid", Grid(10)), "v = ReactionAutomatonV Mesh=g.0 States=3 Th=1 N=4 nR=4 C=true t=1",
                "f = ReactionAutomatonFs Mesh=g.0 States=3 Th=2 N=4 nR=4 C=true t=1", "w = ReactionAutomatonFs Mesh=g.0 N=500 nR=2 C=true",
                "o = ReactionAutomatonV Mesh=g.0", "z = ReactionAutomatonFs Mesh=g.0 N=4 nR=0 C=true");
            var mesh = Get<Mesh>(d, "g")[0];
            void Check(string name, int threshold, Func<int, int[]> neighbours)
            {
                var tree = d.Components[name].Params.Output[1].VolatileData;
                Assert.Equal(4, tree.PathCount);
                var records = tree.Paths.Select(p => tree[p].Select(g => (int)(double)g.ScriptVariable()).ToArray()).ToArray();
                for (var r = 0; r + 1 < records.Length; r++)
                {
                    var (now, next) = (records[r], records[r + 1]);
                    // A cell moves to state (s + 1) mod 3 when at least threshold neighbours
                    // already hold that state; otherwise it keeps s.
                    Assert.All(Enumerable.Range(0, now.Length), c => Assert.Equal(neighbours(c).Count(n => now[n] == (now[c] + 1) % 3) >= threshold ? (now[c] + 1) % 3 : now[c], next[c]));
                }
            }
            Check("v", 1, mesh.TopologyVertices.ConnectedTopologyVertices);
            Check("f", 2, mesh.Faces.AdjacentFaces);
            // With nR=0 only the starting record is kept.
            Assert.Equal(1, d.Components["z"].Params.Output[1].VolatileData.PathCount);
            var colored = Get<Mesh>(d, "v")[0];
            Assert.Equal(mesh.Vertices.Count, colored.VertexColors.Count);
            var parts = Get<Mesh>(d, "f");
            Assert.Equal(100, parts.Sum(p => p.Faces.Count));
            // One mesh per state, coloured 0, 128 and 255.
            Assert.Equal(new[] { 0, 128, 255 }, parts.Select(p => (int)p.VertexColors[0].R));
            Assert.Equal(2, d.Components["w"].Params.Output[1].VolatileData.PathCount);
            // A record count this large is only warned about.
            Assert.Contains("Number of records will be more than", d.Messages("w", GH_RuntimeMessageLevel.Warning));
            Assert.Empty(Get<Mesh>(d, "o"));
        }
        [Fact]
        public void FurGrowsBentTwistedRibbonsAlongSpines()
        {
            var d = Host.Run("f = FurGen Points=[{0,0,0}, {5,0,0}] DirVF={1,0,0} W=0.5 Wf=1 Lf=8 N=4 7={0,0,-1}", "t = FurGen Points=[{0,0,0}] Lf=2 N=2 T=0.5 W=1 Wf=1");
            var spines = Get<Curve>(d, "f", 1);
            Assert.True(spines[0].TryGetPolyline(out var spine));
            // N=4 segments give 5 points, each segment 8 / 4 = 2 long.
            Assert.Equal(5, spine.Count);
            Assert.Equal(8, spine.Length, 9);
            // The second spine is the first one moved to its own start point (5,0,0).
            Assert.Equal(new Point3d(5, 0, 0) + (spine[4] - spine[0]), spines[1].PointAtEnd);
            var first = spine[1] - spine[0];
            // The first segment already drops a quarter of its length along the bend vector
            // (0,0,-1).
            Assert.Equal(-0.25, first.Z / first.X, 9);
            Assert.True(spine[4].Z < spine[3].Z && spine[3].Z < spine[2].Z);
            // 2 spines x 5 points x 2 ribbon edges.
            Assert.Equal(20, Get<Mesh>(d, "f")[0].Vertices.Count);
            var ribbon = Get<Mesh>(d, "t")[0].Vertices.Select(p => (Point3d)p).ToArray();
            var expected = new[] { new Point3d(-0.5, 0, 0), new Point3d(0.5, 0, 0), new Point3d(0, -0.5, 1), new Point3d(0, 0.5, 1), new Point3d(0.5, 0, 2), new Point3d(-0.5, 0, 2) };
            // The width axis turns a quarter turn per segment: along x, then y, then -x.
            Assert.All(expected.Zip(ribbon, (a, b) => a.DistanceTo(b)), e => Assert.True(e < 1e-6));
        }
        // Boxes on XY that overlap with a positive area, or that leave the 10 x 10 sheet.
        private static bool Overlapping(BoundingBox[] boxes) => boxes.Any(b => b.Min.X < -1e-9 || b.Min.Y < -1e-9 || b.Max.X > 10 + 1e-9 || b.Max.Y > 10 + 1e-9)
            || boxes.SelectMany((a, i) => boxes.Skip(i + 1).Select(b => Math.Min(a.Max.X, b.Max.X) - Math.Max(a.Min.X, b.Min.X) > 1e-9 && Math.Min(a.Max.Y, b.Max.Y) - Math.Max(a.Min.Y, b.Min.Y) > 1e-9)).Any(o => o);

        [Fact]
        public void WordlesPlaceObjectsWithoutOverlapOnTheSheet()
        {
            // A 10 x 10 sheet, a 2 x 1 rectangle, a unit square, and a ramp whose height rises
            // with y.
            var d = Host.Run("s = " + Obj("sheet", "v 0 0 0\nv 10 0 0\nv 10 10 0\nv 0 10 0\nf 1 2 3 4\n"), "r = " + Obj("rect", "v 0 0 0\nv 2 0 0\nv 2 1 0\nv 0 1 0\nf 1 2 3 4\n"),
                "q = " + Obj("square", "v 0 0 0\nv 1 0 0\nv 1 1 0\nv 0 1 0\nf 1 2 3 4\n"), "h = " + Obj("ramp", "v 0 0 0\nv 10 0 0\nv 10 10 5\nv 0 10 5\nf 1 2 3 4\n"),
                "f = FieldFromEquation Ex=\"0\" Ey=\"1\" Ez=\"0\"", "w = Wordle Objects=[r.0, q.0] Sheet=s.0 Trys=2000 nDiv=20",
                "o = Wordle Objects=[r.0, q.0] Sheet=s.0 RndPlace=false RndObj=false nDiv=20",
                "fr = WordleFieldRotate Objects=[r.0] nRot=4 Sheet=s.0 Field=f.0 Trys=2000 nDiv=20 Calc=true",
                "hm = WordleMap Objects=[r.0, q.0] Sheet=s.0 Mesh=h.0 Trys=2000 nDiv=20 Calc=true",
                "f2 = WordleField2Component Objects=[q.0, r.0] Sheet=s.0 Field=f.0 Trys=2000 nDiv=20 Calc=true",
                "ep = WordleField Objects=[{0,0,0}] Sheet=s.0 Field=f.0", "es = WordleFieldRotateNo Objects=[r.0] Sheet={1,2,3} Field=f.0");
            var size = new[] { new Vector3d(2, 1, 0), new Vector3d(1, 1, 0) };
            // Output 0 is the object index into [rectangle, square], output 1 the placed lower
            // corner; size follows that order.
            BoundingBox[] Boxes(string name) => Get<int>(d, name).Zip(Get<Point3d>(d, name, 1), (i, p) => new BoundingBox(p, p + size[i])).ToArray();
            Assert.True(Boxes("w").Length > 12 && !Overlapping(Boxes("w")));
            // Without randomness, placement goes left to right along the bottom row.
            Assert.Equal(new[] { new Point3d(0, 0, 0), new Point3d(2.5, 0, 0), new Point3d(4, 0, 0) }, Get<Point3d>(d, "o", 1).Take(3));
            Assert.Equal(24, Boxes("o").Length);
            var turned = Get<Transform>(d, "fr", 2);
            // Each transform carries (2,0,0) to 2 along y from its translation, so the rectangle's
            // long side lies along the field's y direction.
            Assert.All(turned, t => Assert.True(new Point3d(t.M03, t.M13 + 2, 0).DistanceTo(t * new Point3d(2, 0, 0)) < 1e-9));
            Assert.False(Overlapping(Get<Mesh>(d, "fr", 3).Select(m => m.GetBoundingBox(true)).ToArray()));
            // Only the first object, the square, is placed.
            Assert.True(Get<int>(d, "f2", 1).All(i => i == 0) && !Overlapping(Get<Mesh>(d, "f2", 3).Select(m => m.GetBoundingBox(true)).ToArray()));
            var placed = Get<Mesh>(d, "hm", 3).Select(m => m.GetBoundingBox(true)).ToArray();
            Assert.False(Overlapping(placed));
            // Placements high on the ramp get the second object and the rest the first, split at y
            // = 5.
            Assert.Equal(placed.Select(b => b.Min.Y + 0.25 > 5 ? 1 : 0), Get<int>(d, "hm", 1));
            Assert.Contains("not possible to convert geometry to mesh in branch n°0 and index=0", d.Messages("ep", GH_RuntimeMessageLevel.Error));
            // A point cannot serve as a sheet.
            Assert.Contains("not possible to convert sheet in mesh", d.Messages("es", GH_RuntimeMessageLevel.Error));
        }
    }
}
