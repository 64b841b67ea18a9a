/*
 * Unit tests that build small meshes as OBJ text in the temp folder and run Grasshopper component
 * scripts through Host.Run, one script line per component in the form "name = Component
 * key=value". Each test looks up a component's output by its script name and checks counts, areas,
 * signed volumes, bounding boxes or rounded heights. Read supplies the line that loads a mesh as
 * component m. The geometry helpers measure whatever Meshes pulls from an output.
 */
using System;
using System.IO;
using System.Linq;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;
using Xunit;

namespace Nautilus.Tests
{
    public class MeshLastTests
    {
        // A 2 x 2 grid of unit quads facing up; the second face starts from another corner (its A-B side runs along y).
        private static readonly string Grid = Read("last-grid.obj", "v 0 0 0\nv 1 0 0\nv 2 0 0\nv 0 1 0\nv 1 1 0\nv 2 1 0\nv 0 2 0\nv 1 2 0\nv 2 2 0\nf 1 2 5 4\nf 3 6 5 2\nf 4 5 8 7\nf 5 6 9 8\n");

        /// <summary>
        /// Writes the text to a file of that name in the temp folder, overwriting any earlier file.
        /// Returns a ReadOBJ line bound to the name m, with FlipYZ=false so the coordinates stay as
        /// written.
        /// </summary>
        private static string Read(string name, string text)
        {
            var path = Path.Combine(Path.GetTempPath(), name);
            File.WriteAllText(path, text);
            return "m = ReadOBJ FlipYZ=false FileName=\"" + path + "\"";
        }

        /// <summary>
        /// Flattens the chosen output's data tree and casts each item to GH_Mesh. An empty output
        /// gives an empty array.
        /// </summary>
        private static Mesh[] Meshes(NautilusHost.Definition d, string name, int output = 0) =>
            d.Components[name].Params.Output[output].VolatileData.FlattenData().Cast<GH_Mesh>().Select(g => g.Value).ToArray();

        /// <summary>
        /// Cross product of the edges a→b and a→c; its length is twice the triangle's area. For
        /// (0,0,0), (1,0,0), (1,1,0) it is (0,0,1), so a positive Z means counter-clockwise winding
        /// seen from above.
        /// </summary>
        private static Vector3d Cross(Mesh m, int a, int b, int c) => Vector3d.CrossProduct(m.Vertices[b] - m.Vertices[a], m.Vertices[c] - m.Vertices[a]);

        /// <summary>
        /// A quad is split along its A–C diagonal, so a unit quad counts 0.5 + 0.5 and the whole
        /// grid counts 4.
        /// </summary>
        private static double Area(Mesh m) => m.Faces.Sum(f => Cross(m, f.A, f.B, f.C).Length / 2 + (f.IsQuad ? Cross(m, f.A, f.C, f.D).Length / 2 : 0));

        /// <summary>
        /// Sums the signed tetrahedra from the origin, a·(b×c)/6 (RhinoCommon's vector * is the dot
        /// product), with quads split as in Area. The result is positive for a closed mesh whose
        /// faces wind outward.
        /// </summary>
        private static double Volume(Mesh m) => m.Faces.Sum(f => (f.IsQuad ? new[] { (f.A, f.B, f.C), (f.A, f.C, f.D) } : new[] { (f.A, f.B, f.C) })
            .Sum(t => (Vector3d)(Point3d)m.Vertices[t.Item1] * Vector3d.CrossProduct((Vector3d)(Point3d)m.Vertices[t.Item2], (Vector3d)(Point3d)m.Vertices[t.Item3]) / 6));

        /// <summary>
        /// Rounding to 4 places lets float vertex heights be compared exactly, as in z == 0 or
        /// Equal(0.3, z).
        /// </summary>
        private static double[] Zs(Mesh m) => m.Vertices.Select(v => Math.Round((double)v.Z, 4)).ToArray();

        [Fact]
        public void GroovesFollowTheStrips()
        {
            var d = Host.Run(Grid, "g = Groove Mesh=m.0 N=2 D=1", "s = Groove Mesh=m.0 N=2 D=0.5 S=false", "f = Groove Mesh=m.0 N=2 Fast=true", "h = Groove2 Mesh=m.0 N=2 Dv=[1, 2]");
            var g = Meshes(d, "g").Single();
            Assert.Equal(25, g.Vertices.Count);
            // The vertices raised to D = 1 lie only on y 0.5 and 1.5, the middle lines of the two
            // rows of faces.
            Assert.Equal(new[] { 0.5, 1.5 }, g.Vertices.Where(v => Math.Abs(v.Z - 1) < 1e-4).Select(v => (double)v.Y).Distinct().OrderBy(y => y));
            Assert.Equal(15, Zs(g).Count(z => z == 0));
            var s = Meshes(d, "s").Single();
            // With S=false, the vertices at D = 0.5 sit on the row borders y 0, 1 and 2 instead.
            Assert.Equal(new[] { 0.0, 1.0, 2.0 }, s.Vertices.Where(v => Math.Abs(v.Z - 0.5) < 1e-4).Select(v => (double)v.Y).Distinct().OrderBy(y => y));
            Assert.Equal(36, Meshes(d, "f").Single().Vertices.Count);
            var h = Meshes(d, "h").Single();
            Assert.Equal(27, h.Vertices.Count);
            // Dv=[1, 2] gives the strips different depths, and the deeper one reaches 2.
            Assert.Equal(2, Zs(h).Max());
        }

        [Fact]
        public void BlendGoesFromTheMeshToItsDual()
        {
            var d = Host.Run(Grid, "a = CrochetMesh Mesh=m.0", "z = CrochetMesh Mesh=m.0 Wv=0", "o = CrochetMesh Mesh=m.0 Wv=1 C=1", "n = CrochetMesh Mesh=m.0 Wv=1 C=1 E=false",
                "p = CrochetMesh Mesh=m.0 Wv=[0.5, 0.2] H=[1, 0] 4=false");
            var a = Meshes(d, "a").Single();
            // The default blend keeps the grid's area of 4. Every triangle faces up, even the face
            // whose A–B side runs along y.
            Assert.Equal(4, Area(a), 6);
            Assert.All(a.Faces, f => Assert.True(Cross(a, f.A, f.B, f.C).Z > -1e-9));
            // Wv=0 gives back the input's 9 vertices and 4 faces.
            Assert.Equal((9, 4), (Meshes(d, "z")[0].Vertices.Count, Meshes(d, "z")[0].Faces.Count));
            Assert.Equal((25, 32), (Meshes(d, "o")[0].Vertices.Count, Meshes(d, "o")[0].Faces.Count));
            // E=false halves the area of the Wv=1 C=1 result to 2.
            Assert.Equal(2, Area(Meshes(d, "n")[0]), 6);
            Assert.Equal(1, Zs(Meshes(d, "p")[0]).Max());
        }
        [Fact]
        public void EllipsoidsSitOnTheMesh()
        {
            // A closed 4 x 2 rectangle centred on the origin.
            var rectangle = "polyline({-2,-1,0},{2,-1,0},{2,1,0},{-2,1,0},{-2,-1,0})";
            // The Replace renames the fold mesh's component to n, so both meshes can be loaded in
            // one run.
            var d = Host.Run(Read("last-flat.obj", "v -9 -9 3\nv 9 -9 3\nv 9 9 3\nv -9 9 3\nf 1 2 3 4\n"), Read("last-fold.obj", "v -9 -9 0\nv 1 -9 0\nv 1 9 0\nv -9 9 0\nv 9 -9 8\nv 9 9 8\nf 1 2 3 4\nf 2 5 6 3\n").Replace("m = ", "n = "),
                $"a = Ellipsoid C=[{rectangle}, polyline({{10,0,0}},{{12,0,0}},{{11,1,0}},{{10,0,0}})]", $"b = Ellipsoid C=[{rectangle}] M=m.0 R=0.5 S=2", $"c = Ellipsoid C=[{rectangle}] M=n.0 D=true");
            string Box(Mesh mesh) => string.Join(" ", new[] { mesh.GetBoundingBox(true).Min, mesh.GetBoundingBox(true).Max }.SelectMany(p => new[] { p.X, p.Y, p.Z }).Select(x => Math.Round(x, 3)));
            Assert.Equal(2, Meshes(d, "a").Length);
            // 2.828 ≈ 2√2 and 1.414 ≈ √2. The ellipse through the rectangle's corners satisfies
            // (2/2.828)² + (1/1.414)² = 0.5 + 0.5 = 1, and the height takes the smaller half-axis.
            Assert.Equal("-2.828 -1.414 -1.414 2.828 1.414 1.414", Box(Meshes(d, "a")[0]));
            // S=2 doubles the half-axes to 5.657 and 2.828. R=0.5 halves the height to 1.414,
            // which is centred on the flat mesh at z 3: 3 ± 1.414 gives 1.586 and 4.414.
            Assert.Equal("-5.657 -2.828 1.586 5.657 2.828 4.414", Box(Meshes(d, "b")[0]));
            // The vertex picked has the largest X, and the smallest |Y| among equal X values.
            Assert.Equal(1.828, Math.Round((double)Meshes(d, "c")[0].Vertices.OrderBy(v => -v.X).ThenBy(v => Math.Abs(v.Y)).First().Z, 3));
            Assert.Contains("Licence < 1", d.Messages("c", GH_RuntimeMessageLevel.Error));
        }
        [Fact]
        public void CagesAreExtrudedOnTheSurface()
        {
            var d = Host.Run("s = Egg1Component H=4 B=1 N=2", "a = MeshCage P=polyline({0,0,0},{2,0,0},{2,1,0},{1,1,0},{1,2,0},{0,2,0},{0,0,0})",
                "b = MeshCage P=polyline({-0.5,-0.5,10},{0.5,-0.5,10},{0.5,0.5,10},{-0.5,0.5,10},{-0.5,-0.5,10}) S=s.0 R=0.5",
                "c = MeshCage P=polyline({0,0,0},{2,0,0},{2,1,0},{1,1,0},{1,2,0},{0,2,0},{0,0,0}) B=false");
            // The L (area 3) rises half its mean side (8/6), or 0.5 as an offset; the square on the sphere of radius 2 goes out by 0.5 along its normals.
            var a = Meshes(d, "a").Single();
            Assert.True(a.IsClosed);
            // 3 × 8/6 / 2 = 2 for the default height, and 3 × 0.5 = 1.5 below for B=false.
            Assert.Equal(2, Volume(a), 6);
            Assert.Equal(1.5, Volume(Meshes(d, "c").Single()), 6);
            var b = Meshes(d, "b").Single();
            // All vertices lie at distance 2 (on the surface) or 2.5 (offset 0.5) from the centre
            // (0,0,2).
            Assert.Equal(new[] { 2.0, 2.5 }, b.Vertices.Select(v => Math.Round(((Point3d)v).DistanceTo(new Point3d(0, 0, 2)), 4)).Distinct().OrderBy(x => x));
            Assert.True(Volume(b) > 0);
        }
        [Fact]
        public void LakesFillThePitsUpToTheirRim()
        {
            // A 4 x 4 grid at height 0 with pits of depth 2 at (1,1) and 1 at (3,3), split by a bump of 1 at (2,2).
            var pits = Read("last-pits.obj", string.Concat(Enumerable.Range(0, 25).Select(k => $"v {k % 5} {k / 5} {(k == 6 ? -2 : k == 18 ? -1 : k == 12 ? 1 : 0)}\n"))
                + string.Concat(Enumerable.Range(0, 16).Select(k => 5 * (k / 4) + k % 4 + 1).Select(a => $"f {a} {a + 1} {a + 6} {a + 5}\n")));
            // The read mesh's heights, negated and in vertex order, used below as weights for w.
            var z = Host.Run(pits).Components["m"].Params.Output[0].VolatileData.FlattenData().Cast<GH_Mesh>().Single().Value.Vertices.Select(v => -v.Z);
            var d = Host.Run(pits, "a = Lake Mesh=m.0", "b = Lake Mesh=m.0 Bh=0.5", $"w = Lake Mesh=m.0 Wv=[{string.Join(", ", z)}]");
            var tops = Meshes(d, "a");
            Assert.Equal(2, tops.Length);
            Assert.All(tops, t => Assert.All(Zs(t), h => Assert.Equal(0, h)));
            // Output 1 holds one bottom per pit, at the pit depths -2 and -1.
            Assert.Equal(new[] { -2.0, -1.0 }, Meshes(d, "a", 1).Select(m => Zs(m).Min()));
            // The largest U in each top is 1 and 0.5, in the same ratio as the pit depths 2 and 1.
            Assert.Equal(new[] { 1.0, 0.5 }, tops.Select(t => Math.Round((double)t.TextureCoordinates.Max(c => c.X), 4)));
            Assert.Equal(new[] { "2" }, d.Items("a", 3));
            // Without a border height no walls are made.
            Assert.Empty(Meshes(d, "a", 2));
            // A border at 0.5 floods the whole grid below it, closed on the border by walls 0.5 high.
            Assert.Equal(new[] { "2.5" }, d.Items("b", 3));
            // The walls run around the grid's perimeter of 16 and are 0.5 high: 16 × 0.5 = 8.
            Assert.Equal(8, Area(Meshes(d, "b", 2).Single()), 6);
            // Weights -z: only the bump holds water, 1 deep.
            Assert.Single(Meshes(d, "w"));
            Assert.Equal(new[] { "1" }, d.Items("w", 3));
        }
        [Fact]
        public void StripsRunAlongTheRowsOfQuads()
        {
            // A wall two quads high along (0,0) (1,0) (2,0) (2,1): a right angle between its second and third columns.
            var wall = Read("last-wall.obj", string.Concat(Enumerable.Range(0, 12).Select(k => $"v {Math.Min(k % 4, 2)} {(k % 4 == 3 ? 1 : 0)} {k / 4}\n"))
                + string.Concat(Enumerable.Range(0, 6).Select(k => 4 * (k / 3) + k % 3 + 1).Select(a => $"f {a} {a + 1} {a + 5} {a + 4}\n")));
            // A=1.7 is above the corner's right angle of about 1.571.
            var d = Host.Run(wall, "a = Strip Mesh=m.0", "z = Strip Mesh=m.0 A=1.7", "o = Strip Mesh=m.0 A=1.7 I=1", "l = Strip Mesh=m.0 A=1.7 LF=2 LS=3");
            // By default the corner splits each row of three quads into strips of 2 and 1 faces.
            Assert.Equal(new[] { 2, 1, 2, 1 }, Meshes(d, "a").Select(m => m.Faces.Count));
            Assert.Equal(new[] { 2, 1, 2 }, Meshes(d, "l").Select(m => m.Faces.Count));
            string Starts(string name) => string.Join(" ", Meshes(d, name).Select(m => m.Faces.GetFaceCenter(0)).Select(c => $"{c.X},{c.Y},{c.Z}"));
            Assert.Equal("2,0.5,0.5 0.5,0,1.5", Starts("z"));
            // With I=1 both strips start in the column after the corner.
            Assert.Equal("2,0.5,0.5 2,0.5,1.5", Starts("o"));
            Assert.Equal(3, Meshes(d, "z")[1].Faces.Count);
            // The strip carries a single vertex colour.
            Assert.Single(Meshes(d, "z")[0].VertexColors.Distinct());
        }
        [Fact]
        public void GrowthMovesAlongTheFieldAndSplitsLongEdges()
        {
            // A constant field of (0,0,1); only runs with Calc=true are expected to produce output
            // 2.
            var d = Host.Run(Grid, "f = FieldFromEquation Ex=\"0\" Ey=\"0\" Ez=\"1\"", "a = DiffGrowth Mesh=m.0 F=f.0 Step=0.1 fR=0 N=3 Calc=true",
                "b = DiffGrowth Mesh=m.0 F=f.0 Step=0.1 N=4 M=false Calc=true", "c = DiffGrowth Mesh=m.0 F=f.0", "e = DiffGrowth Mesh=m.0 Calc=true");
            // Without repulsion every vertex rises by step x field each time; edges above 0.5 are cut in two each step.
            Assert.Equal(new[] { 13, 25, 41 }, Meshes(d, "a").Select(m => m.Vertices.Count));
            var a = Meshes(d, "a", 2).Single();
            // Three steps of 0.1 in a unit field lift every vertex to 0.3.
            Assert.All(Zs(a), z => Assert.Equal(0.3, z));
            // With fR=0 the width stays at the grid's 2.
            Assert.Equal(2, a.GetBoundingBox(true).Diagonal.X, 6);
            Assert.All(a.TextureCoordinates, t => Assert.Equal(1, t.X));
            // Repulsion pushes the border out.
            Assert.True(Meshes(d, "b", 2).Single().GetBoundingBox(true).Diagonal.X > 2.1);
            Assert.Empty(Meshes(d, "c", 2));
            // Without a field F, run e only warns.
            Assert.Contains("failed to collect data", d.Messages("e", GH_RuntimeMessageLevel.Warning));
        }
    }
}
