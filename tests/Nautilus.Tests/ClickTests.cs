using System;
using System.Linq;
using Rhino.Geometry;
using Xunit;

namespace Nautilus.Tests
{
    public class ClickTests
    {
        [Fact]
        public void ConnectorClickMultipleClicksAtNDepths()
        {
            const string click = "SliceConnectorClickMultipleComponent SheetDistance=20 ";
            // N=0 gives the N=1 outline, and N=20 gives the outline of ten barbs, as the counts
            // below show.
            var d = Host.Run("a = " + click + "N=1", "c = " + click + "N=3", "z = " + click + "N=0", "t = " + click + "N=20");
            Polyline Outline(string name)
            {
                var curve = Host.Get<Curve>(d, name, 1).Single();
                Assert.True(curve.IsClosed && curve.IsPlanar());
                curve.TryGetPolyline(out var pl);
                return pl;
            }
            // Barbs of the single click (past the sheet's middle by 0.5, 1 high, outer faces leaning 20 degrees over 0.5),
            // stacked: each further barb adds 3 points on each of the 4 arms and raises both ends by one barb.
            var barb = 1 + 0.5 / Math.Tan(Math.PI / 9);
            var one = Outline("a");
            Assert.Equal(one.Count + 2 * 12, Outline("c").Count);
            Assert.Equal(one.Count, Outline("z").Count);
            Assert.Equal(one.Count + 9 * 12, Outline("t").Count);
            var box = Host.Get<Brep>(d, "c", 2).Single().GetBoundingBox(true);
            // With barb ≈ 2.374, three barbs give a height of 20 + 2 × (0.5 + 7.121) ≈ 35.24.
            Assert.Equal(20 + 2 * (0.5 + 3 * barb), box.Diagonal.Z, 5);
            Assert.Equal(6, box.Diagonal.X, 5);
            // The slit goes 4 + L (2) down from the first barb's top and ends in a relief of radius 2.
            Assert.Contains(one, p => p.DistanceTo(new Point3d(0, -(0.5 + barb - 6 - 2), 0)) < 1e-9);
            // The slot: 3 x 1, 0.05 larger on each side.
            var hole = Host.Get<Curve>(d, "c", 3).Single().GetBoundingBox(true).Diagonal;
            Assert.Equal(3.1, hole.X, 9);
            Assert.Equal(1.1, hole.Y, 9);
        }
    }
}
