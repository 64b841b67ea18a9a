/*
 * Checks two mesh flow components and the GTSM star component on 5 by 5 vertex grids read from OBJ
 * files through Host. Flow curves must reach the grid edge with the expected length, whether or
 * not they start on a vertex. Star rays must leave their point at equal angle steps. Each test
 * runs one definition and reads the curves back by component name.
 */
using System;
using System.Linq;
using Rhino.Geometry;
using Xunit;

namespace Nautilus.Tests
{
    public class FlowFixTests
    {
        // A 4 x 4 grid of unit quads at height z(x), read through Read OBJ.
        private static string Grid(string name, Func<int, double> z) =>
            Host.Obj(name, string.Concat(Enumerable.Range(0, 25).Select(i => FormattableString.Invariant($"v {i % 5} {i / 5} {z(i % 5)}\n")))
                + string.Concat(Enumerable.Range(0, 16).Select(q => q / 4 * 5 + q % 4 + 1).Select(a => $"f {a} {a + 1} {a + 6} {a + 5}\n")));

        [Fact]
        public void FlowCurvesGoOnThroughMeshVertices()
        {
            // Twenty-five copies of {0,-1,0}, one vector per vertex of the 5 by 5 grid, so the
            // flat grid flows toward y = 0.
            var down = "[" + string.Join(",", Enumerable.Repeat("{0,-1,0}", 25)) + "]";
            // The slope grid has z = 0.5 x, so each unit of x costs sqrt(1 + 0.25) of length; a
            // start at x = 4 gives 4 sqrt(1.25), about 4.4721.
            var d = Host.Run("f = " + Grid("flow-flat4", x => 0), "s = " + Grid("flow-slope4", x => 0.5 * x),
                "g = MeshFlowGradientComponent Mesh=s.0 Points=[{4,2,2},{4,2.3,2},{3,3,1.5}]",
                "v = MeshFlowAlongVectorComponent Mesh=f.0 Vectors=" + down + " Points=[{2,4,0},{2.5,4,0},{1,3,0}]");
            // Down the slope to x = 0 (length x * sqrt(1.25)), down the flat grid to y = 0, starting on a vertex or not.
            Assert.Equal(new[] { 4, 4, 3 }.Select(x => Math.Round(x * Math.Sqrt(1.25), 6)), Host.Get<Curve>(d, "g").Select(c => Math.Round(c.GetLength(), 6)));
            // On the flat grid the curves run straight down y, so a start at y = 4 gives length 4.
            // The 4.0 makes the array double so it matches the rounded lengths.
            Assert.Equal(new[] { 4.0, 4, 3 }, Host.Get<Curve>(d, "v").Select(c => Math.Round(c.GetLength(), 6)));
        }

        [Fact]
        public void StarRaysLeaveAtEvenAngles()
        {
            // Ray set s starts on the grid vertex {2,2,0} with five rays; t starts at the quad
            // centre {1.5,2.5,0} with three.
            var d = Host.Run("f = " + Grid("flow-flat4", x => 0), "s = GTSM Mesh=f.0 Points=[{2,2,0}] nRot=5 D=1 Seed=3", "t = GTSM Mesh=f.0 Points=[{1.5,2.5,0}] nRot=3 D=1");
            foreach (var (name, n) in new[] { ("s", 5), ("t", 3) })
            {
                // The direction of each ray comes from its chord, start to end, and the angles are
                // sorted within (-π, π].
                var angles = Host.Get<Curve>(d, name).Select(c => c.PointAtEnd - c.PointAtStart).Select(v => Math.Atan2(v.Y, v.X)).OrderBy(a => a).ToList();
                Assert.Equal(n, angles.Count);
                // Each gap is the next angle minus this one, and the last one wraps to the first
                // plus 2π. For n = 5 every gap must equal 2π/5, about 1.256637, to six places.
                Assert.All(angles.Select((a, i) => (i + 1 < n ? angles[i + 1] : angles[0] + 2 * Math.PI) - a), gap => Assert.Equal(2 * Math.PI / n, gap, 6));
            }
        }
    }
}
