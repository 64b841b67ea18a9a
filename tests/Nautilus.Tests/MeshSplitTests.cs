/*
 * Tests region meshing, iso-splitting, mesh mapping, subdivision and valley components on small
 * inputs. The shared Grid is read as "m". X gives one weight per vertex equal to that vertex's x,
 * so any weight carried through a component can be checked against geometry. AllEdges marks each
 * of the grid's 12 edges. Square is a 10 x 10 outline with a 2 x 2 hole. Area, Volume and Cross
 * reduce the output meshes to the numbers the assertions compare.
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
    public class MeshSplitTests
    {
        // A 2 x 2 grid of unit quads; read from OBJ, its vertices come in the order met, so their x is 0 1 1 0 2 2 1 0 2.
        private static readonly string Grid = Read("split-grid.obj", "v 0 0 0\nv 1 0 0\nv 2 0 0\nv 0 1 0\nv 1 1 0\nv 2 1 0\nv 0 2 0\nv 1 2 0\nv 2 2 0\nf 1 2 5 4\nf 2 3 6 5\nf 4 5 8 7\nf 5 6 9 8\n");
        /// <summary>
        /// One entry for each of the 9 vertices, in the order listed above.
        /// </summary>
        private const string X = "[0, 1, 1, 0, 2, 2, 1, 0, 2]";
        /// <summary>
        /// The 2 x 2 grid has 3 × 2 edges along x and 2 × 3 along y: 12 in all.
        /// </summary>
        private const string AllEdges = "[true, true, true, true, true, true, true, true, true, true, true, true]";
        /// <summary>
        /// The outer square minus the hole leaves 100 - 4 = 96.
        /// </summary>
        private const string Square = "polyline({0,0,0},{10,0,0},{10,10,0},{0,10,0},{0,0,0}), polyline({2,2,0},{4,2,0},{4,4,0},{2,4,0},{2,2,0})";

        private static string Read(string name, string text)
        {
            var path = Path.Combine(Path.GetTempPath(), name);
            File.WriteAllText(path, text);
            return "m = ReadOBJ FlipYZ=false FileName=\"" + path + "\"";
        }

        /// <summary>
        /// Flattens one output of the named component into meshes; Cast throws on any non-mesh
        /// item.
        /// </summary>
        private static Mesh[] Meshes(NautilusHost.Definition d, string name, int output = 0) =>
            d.Components[name].Params.Output[output].VolatileData.FlattenData().Cast<GH_Mesh>().Select(g => g.Value).ToArray();

        /// <summary>
        /// Splits quads along A–C; each triangle adds half its cross length.
        /// </summary>
        private static double Area(Mesh m) => m.Faces.Sum(f => Cross(m, f.A, f.B, f.C).Length / 2 + (f.IsQuad ? Cross(m, f.A, f.C, f.D).Length / 2 : 0));

        private static Vector3d Cross(Mesh m, int a, int b, int c) => Vector3d.CrossProduct(m.Vertices[b] - m.Vertices[a], m.Vertices[c] - m.Vertices[a]);

        /// <summary>
        /// Signed volume from the origin's tetrahedra, positive for a closed mesh facing outwards.
        /// </summary>
        private static double Volume(Mesh m) => m.Faces.Sum(f => (f.IsQuad ? new[] { (f.A, f.B, f.C), (f.A, f.C, f.D) } : new[] { (f.A, f.B, f.C) })
            .Sum(t => (Vector3d)(Point3d)m.Vertices[t.Item1] * Vector3d.CrossProduct((Vector3d)(Point3d)m.Vertices[t.Item2], (Vector3d)(Point3d)m.Vertices[t.Item3]) / 6));

        [Fact]
        public void RegionsAreTriangulatedAndThickened()
        {
            // The extra triangle at z 5 has legs of 4 and 3, so its area is 6.
            var d = Host.Run($"r = MeshRegion Curves=[{Square}, polyline({{20,0,5}},{{24,0,5}},{{20,3,5}},{{20,0,5}})]", $"t = RegionThicknenComponent Curves=[{Square}] Thickness=2");
            var regions = Meshes(d, "r");
            Assert.Equal(new[] { 96.0, 6.0 }, regions.Select(m => Math.Round(Area(m), 6)));
            // The region's triangles all face +Z.
            Assert.All(regions[0].Faces, f => Assert.True(Cross(regions[0], f.A, f.B, f.C).Z > 0));
            var solid = Meshes(d, "t").Single();
            Assert.Equal(24, solid.Faces.Count);
            // The area of 96 times a thickness of 2 gives 192.
            Assert.Equal(192, Volume(solid), 6);
        }

        [Fact]
        public void IsoSplittingCutsBandsOfTheWeights()
        {
            // The iso values may come in any order; "e" gives 2 weights for 9 vertices.
            var d = Host.Run(Grid, $"s = MeshIsoSplit Mesh=m.0 Wv={X} I=[1.5, 0.5]", $"x = MeshIsoSplitExt Mesh=m.0 Wv={X} I=[0.5, 1.5] P=0", "e = MeshIsoSplit Mesh=m.0 Wv=[0, 1]");
            // The cuts at x 0.5 and 1.5 give bands 0.5, 1 and 0.5 wide over a height of 2.
            Assert.Equal(new[] { 1.0, 2.0, 1.0 }, Meshes(d, "s").Select(m => Math.Round(Area(m), 5)));
            Assert.Equal(new[] { 1.0, 2.0, 1.0 }, Meshes(d, "x").Select(m => Math.Round(Area(m), 5)));
            Assert.Equal(new[] { 6, 12, 6 }, Meshes(d, "s").Select(m => m.Faces.Count));
            // The middle band's outer vertices lie exactly on the cut lines.
            Assert.Equal(new[] { 0.5, 1.5 }, Meshes(d, "x")[1].Vertices.Select(v => Math.Round((double)v.X, 4)).Where(x => x < 0.6 || x > 1.4).Distinct().OrderBy(x => x));
            Assert.Contains("not the same as the number of vertice", d.Messages("e", GH_RuntimeMessageLevel.Error));
        }

        [Fact]
        public void MeshMapKeepsBarycentricCoordinatesAndHeight()
        {
            // The grid scaled by 2, with its far corner raised to z 4.
            var other = Read("split-grid2.obj", "v 0 0 0\nv 2 0 0\nv 4 0 0\nv 0 2 0\nv 2 2 0\nv 4 2 0\nv 0 4 0\nv 2 4 0\nv 4 4 4\nf 1 2 5 4\nf 2 3 6 5\nf 4 5 8 7\nf 5 6 9 8\n").Replace("m = ", "n = ");
            var d = Host.Run(Grid, other, "a = MeshMap3d Mfrom=m.0 Mto=n.0 PtFrom=[{1.5,1.5,0}, {30,0,0}] D=10", "p = MeshMap3d Mfrom=m.0 Mto=n.0 PtFrom=[{0.5,0.5,1}] P=true",
                "c = IcoMesh Radius=1 N=20", "e = MeshMap3d Mfrom=m.0 Mto=c.0 PtFrom=[{0,0,0}]");
            Assert.Equal("{3, 3, 2}", d.Items("a")[0]);
            // The point at x 30 is farther than D=10 from m; its result holds double.MaxValue
            // coordinates and a remark is raised.
            Assert.Contains("E+308", d.Items("a")[1]);
            Assert.Contains("too far", d.Messages("a", GH_RuntimeMessageLevel.Remark));
            // With P=true the height of 1 above m is dropped.
            Assert.Equal(new[] { "{1, 1, 0}" }, d.Items("p"));
            // Mapping onto an icosphere, whose topology differs from the grid's, fails.
            Assert.Contains("same topology", d.Messages("e", GH_RuntimeMessageLevel.Error));
        }

        [Fact]
        public void CatmullClarkAndLoopCarryTheWeights()
        {
            var d = Host.Run(Grid, $"c = Subdivide Mesh=m.0 Wv={X} L=1", "ce = Subdivide Mesh=m.0 Wv=[0, 1]",
                $"l = SubdivideLoopMeshAndWeightsComponent Mesh=m.0 L=1 Opt=1 Wv={X} Wo=0", $"i = SubdivideLoopMeshAndWeightsComponent Mesh=m.0 L=1 Opt=0 Wv={X} Wo=2 P=2", "le = SubdivideLoopMeshAndWeightsComponent Mesh=m.0 Wv=[0, 1]");
            // Catmull-Clark turns 4 quads into 16; Loop gives 32 triangles. Both have 25 vertices.
            foreach (var (name, faces) in new[] { ("c", 16), ("l", 32) })
            {
                var mesh = Meshes(d, name).Single();
                var weights = d.Items(name, 1).Select(double.Parse).ToArray();
                Assert.Equal((25, faces), (mesh.Vertices.Count, mesh.Faces.Count));
                // Each new vertex's weight equals its own x, so the weights are interpolated in
                // step with the positions.
                Assert.Equal(mesh.Vertices.Select(v => Math.Round(v.X, 5)), weights.Select(w => Math.Round(w, 5)));
            }
            Assert.Equal(16, d.Items("c", 2).Count(b => b == "True"));
            // the middle of edge (0,0)-(1,0): its ends at 0.5 and the opposite corner (1,1) at 1.118, factors 1/d^2
            Assert.Equal(4.8 / 8.8, double.Parse(d.Items("i", 1)[9]), 6);
            // A short weight list is an error for Catmull-Clark but only a warning for Loop.
            Assert.Contains("Not enough weights compared to the number of vertices 2 vs 9", d.Messages("ce", GH_RuntimeMessageLevel.Error));
            Assert.Contains("Not enough weights", d.Messages("le", GH_RuntimeMessageLevel.Warning));
        }

        [Fact]
        public void SubdivisionWithMaterialsKeepsPartsAtLicenceZero()
        {
            // Mf sets one material per face: the lower row of quads gets 0 and the upper row gets
            // 1.
            var d = Host.Run(Grid, "s = SubdivideMeshMat Mesh=m.0 Mf=[0, 0, 1, 1] Ls=1 F=1 Fb=true");
            Assert.Equal(new[] { 8 }, Meshes(d, "s").Select(m => m.Faces.Count));
            Assert.Equal(8, Meshes(d, "s", 1).Single().Faces.Count);
            // Subdivision still produces meshes while it warns about the licence.
            Assert.Contains("Licence < 1", d.Messages("s", GH_RuntimeMessageLevel.Warning));
        }

        [Fact]
        public void ValleysOpenAlongTheChosenEdges()
        {
            // "x" passes only two edge flags for 12 edges.
            var d = Host.Run(Grid, $"s = MeshSplitOnEdgeComponent Mesh=m.0 BE={AllEdges} R=0.5", $"v = MeshSplitOnEdgeValleyComponent Mesh=m.0 Be={AllEdges} D=-0.5 R=0.95 BR=0.9 S=true",
                $"r = MeshValleyRound Mesh=m.0 Be={AllEdges} D=-0.5 R=0.3 BR=0.85 I=0.5 Rd=1.2", "x = MeshSplitOnEdgeValleyComponent Mesh=m.0 Be=[true, false]");
            // Splitting every edge with R=0.5 lowers the area from 4 to 2.5.
            Assert.Equal(2.5, Area(Meshes(d, "s").Single()), 5);
            foreach (var name in new[] { "v", "r" })
            {
                var mesh = Meshes(d, name).Single();
                // The valleys reach exactly D = -0.5.
                Assert.Equal(-0.5, mesh.Vertices.Min(p => p.Z), 5);
                Assert.Equal(new[] { "0", "1", "2" }, d.Items(name, 1).Distinct().OrderBy(s => s));
                // Output 1 gives each face a label from 0 to 2.
                Assert.Equal(mesh.Faces.Count, d.Items(name, 1).Length);
            }
            // With too few edge flags, x yields nothing.
            Assert.Empty(d.Items("x"));
        }

        [Fact]
        public void SteppedBumpLiftsCellsToLevels()
        {
            var d = Host.Run(Grid, $"b = StepBump Mesh=m.0 Wv={X} Min=0 Max=1 N=2", "e = StepBump Mesh=m.0 Wv=[0, 1, 1] N=2");
            // N=2 levels between 0 and 1 lift the cells to four distinct heights.
            Assert.Equal(new[] { -0.5, 0, 0.5, 1 }, Meshes(d, "b").Single().Vertices.Select(v => Math.Round((double)v.Z, 5)).Distinct().OrderBy(z => z));
            // "e" gives 3 weights for 9 vertices; the warning says the missing ones become 0.
            Assert.Contains("0 will be added", d.Messages("e", GH_RuntimeMessageLevel.Warning));
        }
    }
}
