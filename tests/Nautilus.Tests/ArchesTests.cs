/*
 * Runs CurveToArches on a 10 by 10 square and checks three things: the arcs standing on its sides,
 * the closed four-curve loops on outputs 1 and 2, and the remark for an out-of-range Tahr.
 */
using System;
using System.Linq;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Xunit;

namespace Nautilus.Tests
{
    public class ArchesTests
    {
        [Fact]
        public void ArchesStandOnASquareRingByRing()
        {
            // Angle inputs are not set to degrees (as Grasshopper's default), so they take radians: 135° and 30°.
            const string square = "polyline({0,0,0},{10,0,0},{10,10,0},{0,10,0},{0,0,0})";
            var d = Host.Run($"a = CurveToArches Curve={square} Tahr=0 Pahr={Math.PI * 0.75} N=2 As=[0, {Math.PI / 6}]", $"b = CurveToArches Curve={square} Tahr=5");
            var trees = Enumerable.Range(0, 3).Select(o => d.Components["a"].Params.Output[o].VolatileData).ToArray();
            // Each branch of each output tree becomes an array of curves, in path order.
            var branches = trees.Select(t => t.Paths.Select(p => t[p].Select(g => ((GH_Curve)g).Value).ToArray()).ToArray()).ToArray();
            Assert.Equal(new[] { 4, 4 }, branches[0].Select(b => b.Length));
            Assert.All(branches[0][0], c =>
            {
                Assert.True(c.TryGetArc(out var arc));
                Assert.Equal(10, c.PointAtStart.DistanceTo(c.PointAtEnd), 9);
                Assert.Equal(135, arc.AngleDegrees, 9);
                // A chord of 10 and a sweep of 135° give r = 10 / (2 sin 67.5°) ≈ 5.41, from chord
                // = 2r sin(sweep/2).
                Assert.Equal(10 / (2 * Math.Sin(Math.PI * 0.375)), arc.Radius, 9);
            });
            Assert.Equal(new[] { 4, 4, 4, 4 }, branches[1].Select(b => b.Length));
            Assert.Equal(new[] { 4, 4, 4, 4 }, branches[2].Select(b => b.Length));
            // Curve i must end where curve (i + 1) mod 4 starts, so the fourth wraps back to the
            // first.
            Assert.All(branches[1].Concat(branches[2]), loop => Assert.All(Enumerable.Range(0, 4), i => Assert.Equal(0, loop[i].PointAtEnd.DistanceTo(loop[(i + 1) % 4].PointAtStart), 9)));
            Assert.Contains("must be 0=angle, 1=height or 2=radius", d.Messages("b", GH_RuntimeMessageLevel.Remark));
        }
    }
}
