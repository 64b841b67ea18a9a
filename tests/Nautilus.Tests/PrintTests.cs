/*
 * Runs print-path components (swept envelopes, offsets, line pairing and single-line fills)
 * through Host.Run and checks the curves and meshes they output. The Curves helper flattens one
 * output of a named component into an array of curves, so the tests can check lengths, closure and
 * end points. Messages are checked where a component changes an input it was given.
 */
using System.Linq;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;
using Xunit;

namespace Nautilus.Tests
{
    public class PrintTests
    {
        /// <summary>
        /// A closed 20 x 10 rectangle from the origin.
        /// </summary>
        private const string Rectangle = "polyline({0,0,0},{20,0,0},{20,10,0},{0,10,0},{0,0,0})";
        /// <summary>
        /// Two curves: a closed 10 x 10 square at x 30–40 and a 4 x 4 square hole inside it.
        /// </summary>
        private const string Ring = "polyline({30,0,0},{40,0,0},{40,10,0},{30,10,0},{30,0,0}), polyline({33,3,0},{37,3,0},{37,7,0},{33,7,0},{33,3,0})";

        private static Curve[] Curves(NautilusHost.Definition definition, string name, int output)
        {
            // Flattens every branch of the output. The cast to GH_Curve throws if the output holds
            // other kinds of item.
            return definition.Components[name].Params.Output[output].VolatileData.FlattenData().Select(g => ((GH_Curve)g).Value).ToArray();
        }

        [Fact]
        public void EnvelopLinesSweepsAProfileWithCaps()
        {
            // lp and pp are trees built from index lists. They are fed in as LinePoints and
            // PointPoints alongside the three points.
            var definition = Host.Run(
                "lp = CreateTree Objects=[0, 1, 1, 2] Indexes=[0, 0, 1, 1]",
                "pp = CreateTree Objects=[1, 0, 2, 1] Indexes=[0, 1, 1, 2]",
                "e = EnvelopLines Points=[{0,0,0}, {10,0,0}, {20,10,0}] LinePoints=lp.0 PointPoints=pp.0 Widths=[2, 2, 4] SectionsNumber=3",
                "f = EnvelopLines Points=[{0,0,0}, {10,0,0}, {20,10,0}] LinePoints=lp.0 PointPoints=pp.0 Widths=[2] SectionsNumber=1 zBool=false");
            var meshes = definition.Components["e"].Params.Output[0].VolatileData.FlattenData().Select(g => ((GH_Mesh)g).Value).ToArray();
            Assert.Equal(new[] { "Mesh (22 vertices, 16 faces)", "Mesh (22 vertices, 16 faces)" }, definition.Items("e"));
            var box = meshes[1].GetBoundingBox(true);
            // Width 4 means a half-width of 2. The last segment runs at 45°, so the mesh reaches x
            // = 20 + 2/√2 ≈ 21.414.
            Assert.Equal(20 + 2 / System.Math.Sqrt(2), box.Max.X, 3);
            // The profile's top is 2·sin(0.6π) ≈ 1.902, below the full half-width of 2, so the
            // profile is sampled rather than smooth.
            Assert.Equal(2 * System.Math.Sin(0.6 * System.Math.PI), box.Max.Z, 3);
            // The first mesh reaches half its width, 1, below the line y = 0.
            Assert.Equal(-1, meshes[0].GetBoundingBox(true).Min.Y, 3);
            var flat = definition.Components["f"].Params.Output[0].VolatileData.FlattenData().Select(g => ((GH_Mesh)g).Value.GetBoundingBox(true)).ToArray();
            // With zBool=false the mesh stays flat at z = 0.
            Assert.Equal(0, flat[0].Max.Z, 6);
            Assert.Equal(-1, flat[0].Min.X, 3);
            // A single width is reported by a remark rather than an error.
            Assert.Contains("default = 2", definition.Messages("f", GH_RuntimeMessageLevel.Remark));
        }

        [Fact]
        public void OffsetsJoinIntoOneLinePerRegion()
        {
            // Tolerance 5 is replaced by 0.1, as the message checked below shows.
            var definition = Host.Run($"o = SingleLineOffset Curves=[{Rectangle}, {Ring}] Tolerance=5");
            // The rectangle gives one offset; the ring gives two, its outer square and its hole.
            Assert.Equal(new[] { 1, 2 }, definition.Components["o"].Params.Output[0].VolatileData.Branches.Select(b => b.Count));
            var lines = Curves(definition, "o", 2);
            Assert.Equal(2, lines.Length);
            Assert.All(lines, l => Assert.True(l.IsClosed));
            Assert.InRange(lines[0].GetLength(), 190, 210);
            Assert.InRange(lines[1].GetLength(), 70, 90);
            Assert.Contains("Tolerance too big => set to :0.1", definition.Messages("o", GH_RuntimeMessageLevel.Blank));
        }

        [Fact]
        public void LinesPairIntoLoopsBridgedIntoOne()
        {
            var definition = Host.Run(
                $"l = SinglePathLines Curves=[{Rectangle}] P=false",
                $"d = SinglePathLines Curves=[{Rectangle}, polyline({{0,0,0}},{{1,1,0}})] Bo=false");
            var pieces = Curves(definition, "l", 3);
            // Eight pieces, each 17 long, the first starting at x = 1.5. For example, a line from
            // x = 1.5 to 18.5 across the 20-wide rectangle.
            Assert.Equal(8, pieces.Length);
            Assert.All(pieces, p => Assert.Equal(17, p.GetLength(), 6));
            Assert.Equal(1.5, pieces[0].PointAtStart.X, 6);
            Assert.Equal(5, Curves(definition, "l", 2).Length);
            var single = Curves(definition, "l", 5);
            Assert.Single(single);
            Assert.True(single[0].IsClosed);
            var diagonal = Curves(definition, "d", 3);
            // On the second run every piece has Δx = Δy, so all of them follow the 45° direction
            // of the added diagonal.
            Assert.All(diagonal, p => Assert.Equal(p.PointAtEnd.X - p.PointAtStart.X, p.PointAtEnd.Y - p.PointAtStart.Y, 3));
        }

        [Fact]
        public void WavesAndSpiralFillEachRegionWithOneLine()
        {
            var definition = Host.Run(
                "z = SingleLineZigzag Curves=[circle({0,0,0}, 8), circle({30,0,0}, 5)]",
                "s = SingleLineSinus Curves=[circle({0,0,0}, 8), circle({0,0,10}, 5)] Tolerance=0.001",
                "p = SingleLineSpiral Curves=[circle({0,0,0}, 8), polyline({20,0,0},{30,0,0},{30,6,0},{20,6,0},{20,0,0})]");
            foreach (var name in new[] { "z", "s", "p" })
            {
                // Output 5 holds exactly one curve per region in every run.
                Assert.Equal(new[] { 1, 1 }, definition.Components[name].Params.Output[5].VolatileData.Branches.Select(b => b.Count));
            }
            var zigzag = Curves(definition, "z", 3)[1];
            Assert.True(zigzag.TryGetPolyline(out var teeth));
            // The zigzag's teeth span about 1 unit in y.
            Assert.InRange(teeth.Max(q => q.Y) - teeth.Min(q => q.Y), 0.99, 1.01);
            // The circle at z = 10 keeps its height in the sinus fill.
            Assert.Equal(10, Curves(definition, "s", 5)[1].PointAtStart.Z, 6);
            Assert.Contains("Tolerance too small => set to :0.01", definition.Messages("s", GH_RuntimeMessageLevel.Blank));
            var spiral = Curves(definition, "p", 5);
            Assert.False(spiral[0].IsClosed);
            // The spiral starts 7.5 from the centre, 0.5 inside the radius-8 circle, and ends
            // within 1.5 of the centre.
            Assert.Equal(7.5, spiral[0].PointAtStart.DistanceTo(Point3d.Origin), 2);
            Assert.True(spiral[0].PointAtEnd.DistanceTo(Point3d.Origin) < 1.5);
        }
    }
}
