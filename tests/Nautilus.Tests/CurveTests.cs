/*
 * Runs curve components through Host.Run on a square, a right-angle corner and straight segments,
 * and checks lengths, radii and point positions that can be worked out by hand. Get, imported with
 * using static Host, reads a component's output as typed values. Radii and Round round to nine
 * places, so expected values from formulas compare exactly with computed ones. The circle tests
 * check against the incircle, Barbier's theorem, Descartes' theorem and tangent geometry.
 */
using System;
using System.Linq;
using Grasshopper.Kernel;
using NautilusHost;
using Rhino.Geometry;
using Xunit;

using static Nautilus.Tests.Host;

namespace Nautilus.Tests
{
    public class CurveTests
    {
        /// <summary>
        /// A closed 10 x 10 square whose last point repeats the first; Corner is its first two
        /// sides, 20 long, with a right-angle turn at (10, 0).
        /// </summary>
        private const string Square = "polyline({0,0,0},{10,0,0},{10,10,0},{0,10,0},{0,0,0})";
        private const string Corner = "polyline({0,0,0},{10,0,0},{10,10,0})";

        /// <summary>
        /// Only the first count circles are compared, rounded like Round so that expected values
        /// compare exactly.
        /// </summary>
        private static double[] Radii(Definition d, string name, int count) => Get<Circle>(d, name).Take(count).Select(c => Math.Round(c.Radius, 9)).ToArray();

        private static double[] Round(params double[] values) => values.Select(v => Math.Round(v, 9)).ToArray();

        [Fact]
        public void ConwayCircleHasRadiusFromInradiusAndSemiperimeterAndTheWiperCurveConstantWidth()
        {
            var d = Host.Run("c = ConwayCircle A={0,0,0} B={4,0,0} C={0,3,0}", "e = ConwayCircle A={0,0,0} B={1,1,0} C={2,2,0}");
            // For the 3-4-5 triangle, perimeter 12, semiperimeter s = 6 and area 6 give inradius r
            // = 1, an incircle of length 2π, and a Conway circle of radius sqrt(r² + s²) =
            // sqrt(37).
            Assert.Equal(12, Get<Curve>(d, "c")[0].GetLength(), 9);
            Assert.Equal(12, Get<Line>(d, "c", 1)[0].Length, 9);
            Assert.Equal(2 * Math.PI, Get<Curve>(d, "c", 2)[0].GetLength(), 4);
            Assert.Equal(2 * Math.PI * Math.Sqrt(37), Get<Curve>(d, "c", 3)[0].GetLength(), 4);
            // By Barbier's theorem a curve of constant width w has perimeter πw, so 12π means
            // width 12.
            Assert.Equal(Math.PI * 12, Get<Curve>(d, "c", 4)[0].GetLength(), 6);
            // Three collinear points only raise a warning.
            Assert.Contains("aligned", d.Messages("e", GH_RuntimeMessageLevel.Warning));
        }

        [Fact]
        public void UnionAndIntersectionOfSquaresThroughClipper2()
        {
            var d = Host.Run(
                "u = Clipper2Union C=[" + Square + ", polyline({5,5,0},{15,5,0},{15,15,0},{5,15,0},{5,5,0}), polyline({20,0,0},{21,0,0},{21,1,0},{20,0,0})]",
                "i = Clipper2Intersection C=[" + Square + ", polyline({5,5,0},{15,5,0},{15,15,0},{5,15,0},{5,5,0}), polyline({0,0,0},{20,20,0},{0,20,0},{0,0,0})]",
                "o = Clipper2Union C=[" + Square + ", polyline({5,5,0},{5,15,0},{15,15,0},{15,5,0},{5,5,0})]");
            // Two 10-squares overlapping in a 5 x 5 square have an outline of 40 + 40 - 2 x 10 =
            // 60; the separate right triangle keeps its own perimeter of 1 + 1 + √2.
            Assert.Equal(new double[] { 60, Math.Round(2 + Math.Sqrt(2), 6) }, Get<Curve>(d, "u").Select(c => Math.Round(c.GetLength(), 6)).OrderByDescending(x => x));
            // The squares share [5, 10]², and the triangle keeps the half where y ≥ x, leaving
            // legs of 5 and 5 and a hypotenuse of √50.
            Assert.Equal(10 + Math.Sqrt(50), Get<Curve>(d, "i").Single().GetLength(), 6);
            // The second square drawn clockwise: the same union, with no hole where they overlap.
            Assert.Equal(60, Get<Curve>(d, "o").Single().GetLength(), 6);
        }

        [Fact]
        public void DivideDistancesAndPearlsKeepTheirCentresApart()
        {
            var d = Host.Run("d = CDD C=" + Corner + " R=[1, 2] W=[true, false]", "p = StringOfPearls C=polyline({0,0,0},{10,0,0}) R=[1, 0.5] W=true",
                "e = CDD C=polyline({0,0,0},{10,0,0}) R=[]");
            var centers = Get<Point3d>(d, "d");
            var radii = Get<double>(d, "d", 1);
            Assert.Equal(new double[] { 1, 2, 1, 2 }, radii.Take(4));
            Assert.Equal(new double[] { 1, 2, 2, 2 }, radii.Skip(14).Take(4));
            Assert.Equal(2, centers[8].DistanceTo(centers[7]), 5);
            Assert.Equal(2, centers[16].DistanceTo(centers[15]), 5);
            var pearls = Get<Point3d>(d, "p");
            // Alternating touching radii of 1 and 0.5 put centres 1 + 0.5 = 1.5 apart, so seven
            // fit from x = 0 to 9 on the 10-long line.
            Assert.Equal(new double[] { 0, 1.5, 3, 4.5, 6, 7.5, 9 }, pearls.Select(p => Math.Round(p.X, 5)));
            // An empty R list raises the error, yet the output still holds 11 points.
            Assert.Equal(11, Get<Point3d>(d, "e").Length);
            Assert.Contains("At least one distance is required", d.Messages("e", GH_RuntimeMessageLevel.Error));
        }

        [Fact]
        public void CurveToLinesTakesTheFirstLengthWithinDeviation()
        {
            var lines = Get<Curve>(Host.Run("l = C2L C=" + Corner + " L=[4, 1] D=0.5"), "l");
            // On each 10-long side two 4s reach 8; a 4-long chord from there past the corner would
            // stray sqrt(12)/2 ≈ 1.73 from it, beyond D = 0.5, so two 1s finish the side.
            Assert.Equal(new double[] { 4, 4, 1, 1, 4, 4, 1, 1 }, lines.Select(c => Math.Round(c.GetLength(), 5)));
            // The last segment must end exactly at the corner polyline's end.
            Assert.Equal(0, lines.Last().PointAtEnd.DistanceTo(new Point3d(10, 10, 0)), 6);
        }

        [Fact]
        public void DivideAndShatterByAngleOfTurn()
        {
            // The square traced once and then its first side again: 50 long, with a 90-degree turn
            // at each inner vertex.
            var loop = "polyline({0,0,0},{10,0,0},{10,10,0},{0,10,0},{0,0,0},{10,0,0})";
            var d = Host.Run("a = DivideAngleOfTurn C=" + loop + " Adeg=90", "s = ShatterAngle C=" + loop + " Adeg=[90, 180]");
            var points = Get<Point3d>(d, "a", 1);
            Assert.Equal(6, points.Length);
            Assert.Equal(0, points[2].DistanceTo(new Point3d(10, 10, 0)), 3);
            // A polyline's vertices sit at whole parameters, so its inner vertices are at 1 to 5.
            Assert.Equal(new double[] { 1, 2, 3, 4, 5 }, Get<double>(d, "a", 3).Skip(1).Select(t => Math.Round(t, 4)));
            // Both lists of pieces sum to the loop's 50: five sides for 90, then pieces of 20, 20
            // and 10 for 180.
            Assert.Equal(new double[] { 10, 10, 10, 10, 10, 20, 20, 10 }, Get<Curve>(d, "s").Select(c => Math.Round(c.GetLength(), 9)));
        }

        [Fact]
        public void ConvexHullAndRecursiveTransformOfCircles()
        {
            var d = Host.Run("p = StringOfPearls C=polyline({0,0,0},{10,0,0}) R=[2, 1]", "h = CirclesConvexHull C=p.2", "r = CircleRecursive Cs=p.2 nR=2 minR=0.3");
            // φ = asin(1/9) is the tilt of the outer tangents of circles of radii 2 and 1 with
            // centres 9 apart; each tangent is sqrt(81 - 1) = √80 long, and the arcs are π + 2φ on
            // the larger circle and π - 2φ on the smaller.
            var phi = Math.Asin(1 / 9.0);
            Assert.Equal(2 * Math.Sqrt(80) + 2 * (Math.PI + 2 * phi) + Math.PI - 2 * phi, Get<Curve>(d, "h").Single().GetLength(), 3);
            var circles = Get<Circle>(d, "r");
            Assert.Equal(5 + 4 * 4, circles.Length);
            Assert.Equal(4.5, circles[5].Center.X, 4);
            Assert.Equal(0.5, circles[5].Radius, 9);
        }

        [Fact]
        public void ApollonianGasketsFollowDescartesTheorem()
        {
            var d = Host.Run("a3 = Apollonian3 nR=1", "a2 = Apollonian2 nR=1", "an = ApollonianN N=[2, 6] nR=0", "a4 = ApollonianN N=4 nR=1",
                "ap = \"Apollonian Gasket from PolyCurve\" C=polyline({0,0,0},{10,0,0},{0,10,0},{0,0,0})");
            // For three unit circles, Descartes gives curvatures 3 ± 2√3, so the enclosing circle
            // has radius 1/(2√3 - 3) = 1 + 2/√3 and the inner one 1/(3 + 2√3) = 2/√3 - 1.
            Assert.Equal(Round(1, 1, 1, 1 + 2 / Math.Sqrt(3), 2 / Math.Sqrt(3) - 1), Radii(d, "a3", 5));
            // Curvatures -1/10, 1/6 and 1/4 give 19/60 on either side of the diameter.
            Assert.Equal(Round(10, 6, 4, 60 / 19.0, 60 / 19.0), Radii(d, "a2", 5));
            // For N = 2, the curvatures -1/10, 1/5 and 1/5 give 0.3, so radius 10/3; for N = 6,
            // six circles of 10/3 around a seventh fill radius 10.
            Assert.Equal(Round(10, 5, 5, 10 / 3.0, 10, 10 / 3.0), Radii(d, "an", 6));
            // Four circles of radius r around one of 10 - 2r: each gap's circle by Descartes, beside the outer one and beside the middle one.
            var r = 10 * (Math.Sqrt(2) - 1);
            double Fourth(double k) => 1 / (k + 2 / r + 2 * Math.Sqrt(2 * k / r + 1 / (r * r)));
            Assert.Equal(Round(Fourth(-0.1), Fourth(1 / (10 - 2 * r))), Get<Circle>(d, "a4").Skip(6).Take(2).Select(c => Math.Round(c.Radius, 9)));
            Assert.Empty(Get<Circle>(d, "ap"));
        }
    }
}
