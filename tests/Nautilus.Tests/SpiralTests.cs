/*
 * Checks the spiral components by building each from a Host.Run line and measuring the Rhino
 * curves, circles and numbers that come out against closed-form values: start and end points,
 * lengths and radii. Most tests also run a second component with a bad input and look for its
 * runtime message. Two helpers read a curve output back as a polyline and compare a point with
 * coordinates to a number of decimal digits. The graph mapper test swaps in a squaring graph and
 * solves that one component again.
 */
using System;
using System.Linq;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Graphs;
using Grasshopper.Kernel.Special;
using NautilusHost;
using Rhino.Geometry;
using Xunit;

using static Nautilus.Tests.Host;

namespace Nautilus.Tests
{
    public class SpiralTests
    {
        private const string Square = "polyline({0,0,0},{10,0,0},{10,10,0},{0,10,0},{0,0,0})";

        private static Polyline Points(Definition d, string name, int index = 0)
        {
            // Fails the test unless the curve at index is a polyline.
            Assert.True(Get<Curve>(d, name)[index].TryGetPolyline(out var pl));
            return pl;
        }

        private static void Near(double x, double y, double z, Point3d p, int digits = 6)
        {
            // Compares the distance with 0, so digits sets how many decimal places must agree.
            Assert.Equal(0, p.DistanceTo(new Point3d(x, y, z)), digits);
        }

        [Fact]
        public void ArchimedeanSpiralGoesAlongTheAxisFromR1ToR2()
        {
            // Pitch 1 times 10 turns takes the first spiral 10 along the X axis, ending at radius
            // R2 = 4.
            var c = Get<Curve>(Host.Run("a = SpiralArchimedianComponent Pitch=[1, 2] TurnCount=[10, 2.5] R2=[4, 1]"), "a");
            Near(0, 0.5, 0, c[0].PointAtStart);
            Near(10, 4, 0, c[0].PointAtEnd);
            // Pitch 2 times 2.5 turns gives 5 along the axis; the half turn leaves the end on the
            // negative side at radius 1.
            Near(5, -1, 0, c[1].PointAtEnd);
        }

        [Fact]
        public void FermatSpiralHasTwoArmsWithRadiusGrowingAsSquareRootOfAngle()
        {
            var d = Host.Run("f = FermatSpiral Rext=[10, 5] N=[3, 0.5]", "e = FermatSpiral N=0");
            var s1 = Get<Curve>(d, "f");
            Near(10, 0, 0, s1[0].PointAtEnd);
            // Output 1 holds the second arm, which ends opposite the first.
            Near(-10, 0, 0, Get<Curve>(d, "f", 1)[0].PointAtEnd);
            Near(-5, 0, 0, s1[1].PointAtEnd);
            // A quarter turn of 3 turns is 1/12 of the full angle, so the radius there is 10 *
            // sqrt(1/12), on the Y axis.
            var p = new Point3d(0, 10 * Math.Sqrt(0.25 / 3), 0);
            s1[0].ClosestPoint(p, out var t);
            // Only 3 digits, as the curve between its points need not meet the exact spiral.
            Near(p.X, p.Y, p.Z, s1[0].PointAt(t), 3);
            Assert.Contains("Number of turns must be > 0", d.Messages("e", GH_RuntimeMessageLevel.Error));
        }

        [Fact]
        public void LogarithmicSpiralFromRadiusToRadiusHasTheLengthOfItsSlope()
        {
            var d = Host.Run("r = LogSpiralR R1=[2, 10] R2=[10, 2] A=0.3", "e = LogSpiralR R1=3 R2=3");
            var c = Get<Curve>(d, "r");
            var b = Math.Tan(0.3);
            // Between radii 2 and 10 a logarithmic spiral with slope b = tan(A) is (10 - 2) *
            // sqrt(1 + b*b) / b long.
            Assert.Equal(8 * Math.Sqrt(1 + b * b) / b, c[0].GetLength(), 3);
            Assert.Equal(10, new Vector3d(c[0].PointAtEnd).Length, 9);
            // With R1 above R2 the spiral still ends at R2 = 2.
            Assert.Equal(2, new Vector3d(c[1].PointAtEnd).Length, 9);
            Assert.Contains("must be differents", d.Messages("e", GH_RuntimeMessageLevel.Error));
        }

        [Fact]
        public void LogarithmicSpiralOfWholeTurnsEndsAtTheExternalRadius()
        {
            var d = Host.Run("t = LogSpiralT Rext=[10, 4] N=[3, 1] A=0.2", "e = LogSpiralT N=-1");
            var c = Get<Curve>(d, "t");
            // Over N = 3 turns, 6 pi radians, the radius falls by exp(-tan(A) * 6 pi) from Rext at
            // the end back to the start.
            Near(10 * Math.Exp(-Math.Tan(0.2) * 6 * Math.PI), 0, 0, c[0].PointAtStart);
            // A whole turn ends on the X axis at Rext = 4.
            Near(4, 0, 0, c[1].PointAtEnd);
            Assert.Contains("Number of turns must be > 0", d.Messages("e", GH_RuntimeMessageLevel.Error));
        }

        [Fact]
        public void PolylineSpiralTurnsAndScalesEachSegment()
        {
            var c = Get<Curve>(Host.Run("p = PolylineSpiral R=[10, 5] L=[10, 4] F=[0.8, 1] A=[1.5707963267948966, 2.0943951023931957] N=[10, 3]"), "p");
            // Ten segments of 10, each 0.8 of the one before, sum to 10 * (1 - 0.8^10) / 0.2.
            Assert.Equal(10 * (1 - Math.Pow(0.8, 10)) / 0.2, c[0].GetLength(), 9);
            // Parameter 1 is the end of the first segment, 10 long and running along Y.
            Near(10, 10, 0, c[0].PointAt(1));
            // Three segments of 4 turning 120 degrees with F=1 close the triangle back at (5, 0,
            // 0).
            Near(5, 0, 0, c[1].PointAtEnd);
        }

        [Fact]
        public void LoxodromeCrossesMeridiansAtTheBearing()
        {
            var d = Host.Run("l = LoxodromeComponent R=[10, 5] N=3 B=[1.2, 0]", "e = LoxodromeComponent N=0");
            var c = Get<Curve>(d, "l");
            // Three turns each side span 3 pi of longitude per hemisphere; along a rhumb line the
            // latitude reached is atan(sinh(longitude / tan(bearing))).
            var latitude = Math.Atan(Math.Sinh(3 * Math.PI / Math.Tan(1.2)));
            // The length is the radius times the latitude span, from -latitude to +latitude, over
            // cos(bearing).
            Assert.Equal(10 * 2 * latitude / Math.Cos(1.2), c[0].GetLength(), 2);
            // Points along the curve stay on the sphere of radius R.
            Assert.Equal(10, new Vector3d(c[0].PointAtNormalizedLength(0.3)).Length, 2);
            // Bearing 0 follows a meridian, half a great circle of radius 5: 5 pi.
            Assert.Equal(5 * Math.PI, c[1].GetLength(), 3);
            Assert.Contains("Number of turns must be > 0", d.Messages("e", GH_RuntimeMessageLevel.Warning));
        }

        [Fact]
        public void LoxodromePipedPutsShrinkingCirclesAcrossTheCurve()
        {
            var d = Host.Run("p = LoxodromePipedComponent R=5 N=2 Npt=6", "e = LoxodromePipedComponent R=-1");
            var circles = Get<Circle>(d, "p", 1);
            // Npt=6 gives 2 * 6 + 1 = 13 circles, the middle one at index 6.
            Assert.Equal(13, circles.Length);
            Near(5, 0, 0, circles[6].Center);
            Assert.Equal(3.7, circles[6].Radius, 9);
            // The first circle is the middle one shrunk by exp(-0.035 * 2 pi).
            Assert.Equal(3.7 * Math.Exp(-0.035 * 2 * Math.PI), circles[0].Radius, 9);
            Assert.Contains("ExternalRadius must be > 0", d.Messages("e", GH_RuntimeMessageLevel.Warning));
        }

        [Fact]
        public void SpiralOnSphereCarriesTouchingSpheres()
        {
            var d = Host.Run("s = SpiralSphere Rext=[10, 5] N=[3, 1]", "e = SpiralSphere N=-2");
            // Output 2 is R * pi / (2N): 10 pi / 6 and 5 pi / 2.
            Assert.Equal(new[] { 10 * Math.PI / 6, 5 * Math.PI / 2 }, Get<double>(d, "s", 2));
            var centers = d.Components["s"].Params.Output[1].VolatileData.Branches[0].Select(g => (Point3d)g.ScriptVariable()).ToList();
            // The first centre is at the pole on Z.
            Near(0, 0, 10, centers[0]);
            Assert.All(centers, p => Assert.Equal(10, new Vector3d(p).Length, 9));
            // With the index overload p is centres[i + 1], so each centre lies twice the output 2
            // value from the one before: spheres of that radius touch.
            Assert.All(centers.Skip(1), (p, i) => Assert.Equal(10 * Math.PI / 3, p.DistanceTo(centers[i]), 9));
            Assert.Contains("Number of turns must be > 0", d.Messages("e", GH_RuntimeMessageLevel.Error));
        }

        [Fact]
        public void HelixTurnsByPitchOrFollowsTheFrame()
        {
            var c = Get<Curve>(Host.Run("h = Helix C=polyline({0,0,0},{10,0,0}) TC=0 P=[2, 0] R1=1 R2=[1, 3]"), "h");
            // P=2 over a length of 10 gives 5 turns of radius 1, so the helix is sqrt((10 pi)^2 +
            // 10^2) long.
            Assert.Equal(Math.Sqrt(100 * Math.PI * Math.PI + 100), c[0].GetLength(), 1);
            // P=0 gives no turning: the curve moves from radius R1 = 1 to R2 = 3 along the frame.
            Near(0, -1, 0, c[1].PointAtStart);
            Near(10, -3, 0, c[1].PointAtEnd);
        }

        [Fact]
        public void HyperSpiralStaysOnItsSphere()
        {
            var d = Host.Run("x = 4dSpiral D=3", "y = 4dSpiral Rext=2 D=1 N=7 T=0.1", "e = 4dSpiral Rext=0");
            Near(-5, 10 * Math.Sin(20 * Math.PI / 3), 0, Get<Curve>(d, "x")[0].PointAtEnd);
            var coordinates = Enumerable.Range(1, 4).Select(i => Get<double>(d, "y", i)).ToArray();
            // Outputs 1 to 4 are the four coordinates; for each point their squares add up to
            // Rext^2 = 4.
            Assert.All(Enumerable.Range(0, coordinates[0].Length), i => Assert.Equal(4, coordinates.Sum(c => c[i] * c[i]), 9));
            // D=7 is more than four dimensions and is brought back to 4 with a remark.
            Assert.Contains("Dimension too big, set to 4", d.Messages("y", GH_RuntimeMessageLevel.Remark));
            Assert.Contains("ExternalRadius must be > 0", d.Messages("e", GH_RuntimeMessageLevel.Warning));
        }

        [Fact]
        public void SpiralFromPolylineScalesCornersTowardsTheCentre()
        {
            var d = Host.Run("p = SpiralFromPolylineComponent P=" + Square + " N=1 E=0.5 Power=[1, 2]");
            // With E=0.5 each corner moves towards the centre (5,5) by a scale falling from 1 to
            // 0.5 over the turn: corner 2 of 4 gets 0.75, so 5 + 3.75 = 8.75; corner 4 gets 0.5,
            // so 2.5.
            Near(8.75, 8.75, 0, Points(d, "p")[2]);
            Near(2.5, 2.5, 0, Points(d, "p")[4]);
            Near(9.75, 0.25, 0, Points(d, "p", 1)[1]);
        }

        [Fact]
        public void SpiralFromPolylineFollowsTheGraphMapper()
        {
            var d = Host.Run("g = SpiralFromPolylineGraphMapperComponent P=" + Square + " N=1 E=0.5");
            Near(8.75, 8.75, 0, Points(d, "g")[2]);
            var component = d.Components["g"];
            ((GH_GraphMapper)component.Params.Input[4].Sources[0]).Graph = new SquareGraph();
            component.CollectData();
            // Only this component is collected and solved again.
            component.ComputeData();
            // With t*t the scale at corner 2 is 1 - 0.5 * 0.5^2 = 0.875, so 5 + 4.375 = 9.375.
            Near(9.375, 9.375, 0, Points(d, "g")[2]);
        }

        [Fact]
        public void SimpleOffsetSpiralStopsWhenThePolylineCollapses()
        {
            var d = Host.Run("o = SpiralOffsetSimpleFromPolylineComponent P=[" + Square + ", polyline({0,0,0},{0,10,0},{10,10,0},{10,0,0},{0,0,0})] D=[1, 2] N=[2, 5]");
            // Two laps with D=1 on the square give 9 points.
            Assert.Equal(9, Points(d, "o").Count);
            Near(9.75, 0.25, 0, Points(d, "o")[1]);
            Near(2, 2, 0, Points(d, "o")[8]);
            Assert.Equal(11, Points(d, "o", 1).Count);
            // Laps of D=2 close in on the centre of the ten wide square, so the path ends at (5,
            // 5) after 11 points.
            Near(5, 5, 0, Points(d, "o", 1)[10]);
        }

        private class SquareGraph : IGH_Graph
        {
            /// <summary>
            /// Maps t to t * t, to show that the spiral follows the graph.
            /// </summary>
            public double ValueAt(double t) => t * t;
        }
    }
}
