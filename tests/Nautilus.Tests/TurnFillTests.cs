/*
 * Checks splitting curves at sharp turns and the offset and spiral fills of rectangles, by end
 * points and by loop lengths.
 */
using System;
using System.Linq;
using Rhino.Geometry;
using Xunit;

namespace Nautilus.Tests
{
    public class TurnFillTests
    {
        private const string Open = "polyline({0,0,0},{10,0,0},{10,10,0},{0,10,0})";
        private const string Small = "polyline({0,0,0},{12,0,0},{12,6,0},{0,6,0},{0,0,0})";

        /// <summary>
        /// Sorted strings of the end points make the checks independent of the order of the pieces;
        /// "5,0" sorts after "10,10".
        /// </summary>
        private static string[] Ends(NautilusHost.Definition d, string name) =>
            Host.Get<Curve>(d, name).Select(c => Math.Round(c.PointAtEnd.X, 6) + "," + Math.Round(c.PointAtEnd.Y, 6)).OrderBy(e => e).ToArray();

        [Fact]
        public void ShatterByAngleOfTurnCutsAtTheCorners()
        {
            var d = Host.Run("s = CurveShatterAngleOfTurn C=" + Open + " Adeg=45", "t = ShatterAngle C=[" + Open + ", polyline({0,0,0},{5,0,0},{5,5,0})] Adeg=45");
            // Both 90 degree corners exceed 45, so the open square splits into its three sides.
            Assert.Equal(new[] { "0,10", "10,0", "10,10" }, Ends(d, "s"));
            Assert.Equal(new[] { "0,10", "10,0", "10,10", "5,0", "5,5" }, Ends(d, "t"));
        }

        [Fact]
        public void FillLoopsLieEachOneWidthFurtherIn()
        {
            var d = Host.Run("o = SingleLineOffset Curves=[" + Small + "]", "s = SingleLineSpiral Curves=[" + Small + ", polyline({20,0,0},{60,0,0},{60,30,0},{20,30,0},{20,0,0})]");
            Assert.True(Host.Get<Curve>(d, "o", 2).Single().TryGetPolyline(out var line));
            // Every point lies 0.5, 1.5 or 2.5 from the nearest side: loops one width apart,
            // starting half a width in.
            Assert.All(line, p => Assert.Equal(0.5, Math.Min(Math.Min(p.X, 12 - p.X), Math.Min(p.Y, 6 - p.Y)) % 1, 2));
            var loops = Host.Get<Curve>(d, "s", 2).Select(c => Math.Round(c.GetLength(), 1));
            // Inset by d, a rectangle's loop is its perimeter less 8d: 36 - 8d gives 32, 24, 16
            // for the 12 by 6, and 140 - 8d gives 15 loops from 136 down to 24 for the 40 by 30.
            Assert.Equal(new double[] { 32, 24, 16 }.Concat(Enumerable.Range(0, 15).Select(k => 136.0 - 8 * k)), loops);
        }
    }
}
