/*
 * Runs the mesh-calculation components of Nautilus through small Grasshopper definitions and
 * checks their per-vertex, per-edge and per-mesh outputs. Run writes three OBJ meshes (a flat 3 x
 * 3 grid, the same grid with its middle raised into a pyramid, and a unit cube), reads them as
 * components f, p and c, then adds each test's own lines, which refer to them as f.0, p.0 and c.0.
 * Numbers turns an output's flattened items into doubles. The expected values are worked out from
 * the vertex coordinates in the read order given below.
 */
using System;
using System.IO;
using System.Linq;
using Grasshopper.Kernel;
using Xunit;

namespace Nautilus.Tests
{
    public class MeshCalcTests
    {
        // 3 x 3 vertices on z = 0 (the pyramid lifts the middle one to z = 1) and a unit cube. Read OBJ orders the vertices
        // as the faces first use them: (0,0) (1,0) (1,1) (0,1) (2,0) (2,1) (1,2) (0,2) (2,2).
        private const string Grid = "v 0 0 0\nv 1 0 0\nv 2 0 0\nv 0 1 0\nv 1 1 {0}\nv 2 1 0\nv 0 2 0\nv 1 2 0\nv 2 2 0\nf 1 2 5 4\nf 2 3 6 5\nf 4 5 8 7\nf 5 6 9 8\n";
        /// <summary>
        /// Eight vertices and six quads; it is the only mesh read with Cure=true, and Thickness
        /// tests it from inside.
        /// </summary>
        private const string Cube = "v 0 0 0\nv 1 0 0\nv 1 1 0\nv 0 1 0\nv 0 0 1\nv 1 0 1\nv 1 1 1\nv 0 1 1\nf 1 4 3 2\nf 5 6 7 8\nf 1 2 6 5\nf 2 3 7 6\nf 3 4 8 7\nf 4 1 5 8\n";

        private static NautilusHost.Definition Run(params string[] lines)
        {
            // A single shared folder; Directory.CreateDirectory does nothing if the folder already
            // exists, and File.WriteAllText overwrites the files on every run.
            var folder = Path.Combine(Path.GetTempPath(), "nautilus-meshcalc");
            Directory.CreateDirectory(folder);
            // Writes one OBJ file and returns a ReadOBJ line whose component name is the file
            // name's first letter, so the three files must start with different letters.
            string Read(string name, string text)
            {
                File.WriteAllText(Path.Combine(folder, name), text);
                return name[0] + " = ReadOBJ FlipYZ=false Cure=" + (name[0] == 'c' ? "true" : "false") + " FileName=\"" + Path.Combine(folder, name) + "\"";
            }
            // The one placeholder in Grid is the middle vertex's z: 0 gives the flat grid and 1
            // the pyramid apex at (1,1,1). These three reads come first in the array, before the
            // test's lines.
            var meshes = new[] { Read("flat.obj", string.Format(Grid, 0)), Read("pyramid.obj", string.Format(Grid, 1)), Read("cube.obj", Cube) };
            return Host.Run(meshes.Concat(lines).ToArray());
        }

        private static double[] Numbers(NautilusHost.Definition definition, string name, int output = 0)
        {
            // Reads the text of every item on one output, which is output 0 unless another is
            // given; any item that is not a number makes double.Parse throw.
            return definition.Items(name, output).Select(double.Parse).ToArray();
        }

        [Fact]
        public void WeightsComeFromNearPointsCurvesAndKernels()
        {
            var definition = Run(
                "w = \"Weights On Mesh From Points\" M=f.0 P=[{0,0,0}, {2,2,0.05}] W=[5, 7] R=0.1",
                "c = WeightsOnMesh M=f.0 C=[polyline({0,0,0},{2,0,0})] W=[3] R=0.1",
                "k = \"Kernel Weights\" mP=f.0 P=[{0,0,0}, {2,0,0}] R=[2] K=3 Add=false",
                "a = \"Kernel Weights\" mP=f.0 P=[{0,0,0}, {2,0,0}] R=[2] K=2");
            // Index 8 is (2,2,0), 0.05 from the second point and so within R = 0.1; the first
            // point sits on vertex 0. Every other vertex gets 0 and a false flag.
            Assert.Equal(new double[] { 5, 0, 0, 0, 0, 0, 0, 0, 7 }, Numbers(definition, "w"));
            Assert.Equal("True False False False False False False False True", string.Join(" ", definition.Items("w", 1)));
            // The segment along y = 0 passes through vertices 0, 1 and 4, at (0,0), (1,0) and
            // (2,0).
            Assert.Equal(new double[] { 3, 3, 0, 0, 3, 0, 0, 0, 0 }, Numbers(definition, "c"));
            // Epanechnikov 1 - (d/2)², the larger of the two; triangles 1 - d/2 added
            Assert.Equal(new[] { 1, 0.75, 0.5, 0.75, 1, 0.75, 0, 0, 0 }, Numbers(definition, "k"));
            // Default adding, triangle kernel: vertex 1 at (1,0) is 1 from both points, 0.5 + 0.5
            // = 1; vertex 2 at (1,1) is √2 from both, 2 (1 - √2/2) = 2 - √2; vertex 3 at (0,1)
            // reaches only the first point, giving 0.5.
            Assert.Equal(new[] { 1, 1, 2 - Math.Sqrt(2), 0.5, 1, 0.5, 0, 0, 0 }.Select(x => Math.Round(x, 9)), Numbers(definition, "a").Select(x => Math.Round(x, 9)));
        }

        [Fact]
        public void EquationsAndScalarFieldsGiveWeightsThatEvaluateAtPoints()
        {
            var definition = Run(
                "e = EquationOnMesh M=f.0 Eq=\"10*x + y\"",
                "b = EquationOnMesh M=f.0 Eq=\"x*\"",
                "s = SFFromEquation Equation=\"x*x + 2*y - z\"",
                "m = SFonMesh Mesh=p.0 SF=s.0",
                "t = SFonMesh Mesh=p.0 SF=\"x\"",
                "v = WeightEval M=f.0 Wv=e.1 P=[{0.5,0.5,1}, {1.5,0,0}]");
            // 10x + y in read order: (1,1) gives 11, (2,1) gives 21, (1,2) gives 12.
            Assert.Equal(new double[] { 0, 10, 11, 1, 20, 21, 12, 2, 22 }, Numbers(definition, "e", 1));
            Assert.Contains("could not be read", definition.Messages("b", GH_RuntimeMessageLevel.Error));
            // x² + 2y - z on the pyramid: the apex (1,1,1) gives 1 + 2 - 1 = 2, and (1,2,0) gives
            // 1 + 4 = 5.
            Assert.Equal(new double[] { 0, 1, 2, 2, 4, 6, 5, 4, 8 }, Numbers(definition, "m", 1));
            // A plain text "x" is not a scalar field object, so only a warning comes out.
            Assert.Contains("Not possible to transform", definition.Messages("t", GH_RuntimeMessageLevel.Warning));
            // The first point lies 1 above the flat mesh yet gives 10 · 0.5 + 0.5 = 5.5; (1.5,0)
            // gives 15.
            Assert.Equal(new[] { 5.5, 15 }, Numbers(definition, "v"));
        }

        [Fact]
        public void GradientFollowsTheLengthAlongTheClosestCurve()
        {
            var definition = Run("g = GradMesh M=f.0 C=[polyline({0,0,0},{2,0,0})]", "d = GradMesh M=f.0");
            // Each vertex takes the normalised position along the segment of its closest point,
            // here x / 2.
            Assert.Equal(new[] { 0, 0.5, 0.5, 0, 1, 1, 0.5, 0, 1 }, Numbers(definition, "g", 1));
            // With no curve the values come out as (x + y) / 4, running from 0 at (0,0) to 1 at
            // (2,2).
            Assert.Equal(new[] { 0, 0.25, 0.5, 0.25, 0.5, 0.75, 0.75, 0.5, 1 }, Numbers(definition, "d", 1));
        }

        [Fact]
        public void SmoothingTakesTheMeanOfTheNeighbours()
        {
            var definition = Run(
                "u = Smooth1 M=f.0 Wv=[0,0,9,0,0,0,0,0,0] A=2 B=false N=1",
                "b = Smooth1 M=f.0 Wv=[1,0,9,0,0,0,0,0,0] N=1",
                "p = Smooth2 M=f.0 W=[0,0,9,0,0,0,0,0,0] A=false B=false N=1",
                "v = SmoothVectors M=f.0 Vv=[{1,0,0},{1,0,0},{0,1,1},{1,0,0},{1,0,0},{1,0,0},{1,0,0},{1,0,0},{1,0,0}] A=2 B=false U=false N=1",
                "n = SmoothVectors M=f.0 Vv=[{0,2,2},{1,0,0},{0,1,1},{1,0,0},{1,0,0},{1,0,0},{1,0,0},{1,0,0},{1,0,0}] U=true N=1");
            // Each vertex takes the mean of its neighbours without itself. The 9 on the middle
            // vertex becomes 9 / 3 = 3 on each of its four neighbours, which have three neighbours
            // each, and the middle falls to 0.
            Assert.Equal(new double[] { 0, 3, 0, 3, 0, 3, 3, 0, 0 }, Numbers(definition, "u", 1));
            // Without B=false the border weights do not change, so the corner keeps its 1. Only
            // the middle moves, to the mean 0 of its neighbours.
            Assert.Equal(new double[] { 1, 0, 0, 0, 0, 0, 0, 0, 0 }, Numbers(definition, "b", 1));
            Assert.Equal(new double[] { 0, 3, 0, 3, 0, 3, 3, 0, 0 }, Numbers(definition, "p", 1));
            // Vertex 1 at (1,0) averages {1,0,0}, {1,0,0} and {0,1,1} to (2/3, 1/3, 1/3); with
            // U=false the result is not unitized.
            Assert.Equal("{0.6666666667, 0.3333333333, 0.3333333333}", definition.Items("v", 1)[1]);
            // tangent to the mesh and unitized, the free middle vertex the mean of its neighbours
            Assert.Equal("{0, 1, 0} {1, 0, 0} {1, 0, 0}", string.Join(" ", definition.Items("n", 1).Take(3)));
        }

        [Fact]
        public void PyramidMeasures()
        {
            var definition = Run(
                "s = ShellFactor M=p.0",
                "c = CurvatureEdge M=p.0 U=false",
                "d = \"Mesh Measure Deformation\" mFrom=p.0 mTo=f.0",
                "v = PerpVectors M=f.0");
            // Index 2 is the apex and index 0 a corner of the pyramid.
            Assert.Equal(Math.Sqrt(1.5), Numbers(definition, "s")[2], 9);
            Assert.Equal(1, Numbers(definition, "s")[0], 9);
            // the edges leaving the apex bend between the faces on their sides (normals at acos(2/3), centres 1 apart)
            Assert.Equal(Math.Acos(2 / 3.0), Numbers(definition, "c", 1)[1], 9);
            Assert.Equal(0, Numbers(definition, "c", 1)[0]);
            Assert.Equal(1 / Math.Sqrt(2), Numbers(definition, "d", 0)[1], 9);
            Assert.Equal(1 - 1 / Math.Sqrt(2), -Numbers(definition, "d", 2)[1], 9);
            Assert.Equal(4 / (2 * Math.Sqrt(2) + 1 + Math.Sqrt(3)), Numbers(definition, "d", 4).Single(), 9);
            // Border vertices get a unit vector in the plane pointing into the grid: the diagonal
            // at corner (0,0) and +y at (1,0). The middle vertex gets zero, flagged False.
            Assert.Equal(new[] { "{0.7071067812, 0.7071067812, 0}", "{0, 1, 0}", "{0, 0, 0}" }, definition.Items("v").Take(3));
            Assert.Equal("True True False", string.Join(" ", definition.Items("v", 1).Take(3)));
        }

        [Fact]
        public void AmbientOcclusionCountsTheRaysThatGetOut()
        {
            var definition = Run(
                "h = AO_Hemi Ms=[p.0, f.0] N=50 S=0 C=true",
                "s = AO_Sph Ms=c.0 N=400 S=0 C=true",
                "u = AO_Sun Ms=p.0 V={1,0,0.2} A=10 N=20 S=0 C=true",
                "n = AO_Hemi Ms=p.0");
            var tree = definition.Components["h"].Params.Output[1].VolatileData;
            // Two input meshes give one branch each, in input order.
            Assert.Equal("{0;0} {0;1}", string.Join(" ", tree.Paths));
            // Item 2 is the pyramid's apex; item 11 is index 2 of the second branch, the flat
            // grid's middle vertex.
            Assert.Equal(new[] { "1", "0" }, new[] { definition.Items("h", 1)[2], definition.Items("h", 1)[11] });
            Assert.All(Numbers(definition, "s", 1), ao => Assert.Equal(7 / 8.0, ao, 1));
            Assert.Equal(new double[] { 0, 1, 1, 0 }, Numbers(definition, "u", 1).Take(4));
            Assert.Empty(definition.Items("n", 1));
        }

        [Fact]
        public void NoisesOnTheVertices()
        {
            var definition = Run(
                "o = NoiseOnMeshComponent M=f.0 S=0.5",
                "b = NoiseOnMeshComponentObsolete M=f.0 S=0.5",
                "n = MeshFastNoiseLite Mesh=f.0 1=1 3=0.5",
                "i = MeshFastNoiseLite Mesh=f.0 1=1 3=0.5 13=true",
                "w = MeshFastNoiseLiteWarp Mesh=f.0 1=1 3=0.5",
                "x = MeshFastNoiseLiteWarp Mesh=f.0 1=1 3=0.5 16=1 18=2");
            var blender = Numbers(definition, "o", 1);
            Assert.Equal(0.5, blender[0]);
            Assert.True(blender.Distinct().Count() > 5 && blender.All(v => v >= 0 && v <= 1));
            Assert.Equal(blender, Numbers(definition, "b", 1));
            var noise = Numbers(definition, "n", 1);
            Assert.True(noise.Distinct().Count() > 5);
            Assert.Equal(noise.Select(v => -v), Numbers(definition, "i", 1));
            Assert.Equal(noise, Numbers(definition, "w", 1));
            Assert.NotEqual(noise, Numbers(definition, "x", 1));
        }

        [Fact]
        public void ThicknessOfACubeAlongItsDiagonals()
        {
            var definition = Run("r = Thickness Mesh=c.0 Type=1", "t = Thickness Mesh=c.0 Type=0 maxTh=2");
            // Each corner's ray across the unit cube runs along a space diagonal, √3 long.
            Assert.All(Numbers(definition, "r", 1), t => Assert.Equal(Math.Sqrt(3), t, 6));
            Assert.All(Numbers(definition, "t", 1), t => Assert.Equal(Math.Sqrt(3), t, 6));
            // The circle sits at the cube's centre with half the diagonal, √3/2, as its radius.
            Assert.Equal("Circle C{0.5, 0.5, 0.5} R=0.8660254038", definition.Items("r", 2)[0]);
        }

        [Fact]
        public void SpinodoidWaveIsDampedAwayFromTheAxis()
        {
            // Wavelength 4, radius 10: (1,0) gives sin(π/2) = 1, (1,1) gives 1 - 0.01 = 0.99,
            // (1,2) gives 1 - 0.04 = 0.96, and x = 0 or 2 gives sin 0 or sin π = 0.
            var definition = Run("s = Spinodoids mP=f.0 Wl=[4] R=[10] P=1");
            // sin(2π x / 4) · (1 - (y / 10)²), remapped from [0, 1]
            Assert.Equal(new[] { 0, 1, 0.99, 0, 0, 0, 0.96, 0, 0 }, Numbers(definition, "s", 1).Select(w => Math.Round(w, 9)));
        }

        [Fact]
        public void ReactionsOnTheVertices()
        {
            var definition = Run(
                "d = ReactionDiffusion Mesh=f.0 N=20",
                "e = ReactionDiffusionExt Mesh=f.0 N=40",
                "r = ReactionDiffusionExtRec Mesh=f.0 N=40 nR=4 C=true t=0.5", "z = ReactionDiffusionExtRec Mesh=f.0 N=40 nR=0 C=true",
                "b = RB Mesh=f.0 N=5",
                "s = SnowFlake Mesh=f.0 P=[{1,1,0}] N=30 G=0.01");
            var a = Numbers(definition, "d", 1);
            var b = Numbers(definition, "d", 2);
            // Both concentrations stay within [0, 1], and both have moved away from the ends of
            // that range.
            Assert.True(a.Min() < 0.9 && b.Max() > 0.1 && a.Concat(b).All(v => v >= 0 && v <= 1));
            Assert.Contains("partial results", definition.Messages("e", GH_RuntimeMessageLevel.Error));
            Assert.Equal(1, Numbers(definition, "e", 4).Max());
            // four records, the last one the state after the 20 iterations run at licence level 0
            var records = definition.Components["r"].Params.Output[1].VolatileData;
            Assert.Equal(4, records.PathCount);
            Assert.Equal(Numbers(definition, "e", 1), records[records.Paths[3]].ConvertAll(g => double.Parse(g.ToString())));
            // no record asked for: the end state alone
            Assert.Equal(1, definition.Components["z"].Params.Output[1].VolatileData.PathCount);
            var rb = Enumerable.Range(1, 3).Select(o => Numbers(definition, "b", o)).ToArray();
            // At each of the nine vertices the three outputs sum to 1.
            Assert.All(Enumerable.Range(0, 9), i => Assert.Equal(1, rb[0][i] + rb[1][i] + rb[2][i], 6));
            // Vertex 2 is (1,1,0), the seed point given in P.
            Assert.Equal(1.3, Numbers(definition, "s", 2)[2], 9);
            Assert.Equal(0, Numbers(definition, "s", 4)[2]);
        }
    }
}
