using System;
using System.Linq;
using Grasshopper.Kernel;
using NautilusHost;
using Rhino.Geometry;
using Xunit;

namespace Nautilus.Tests
{
    public class SurfaceTests
    {
        private const string Rectangle = "polyline({0,0,0},{10,0,0},{10,4,0},{0,4,0},{0,0,0})";
        private const string LShape = "polyline({0,0,0},{8,0,0},{8,3,0},{3,3,0},{3,8,0},{0,8,0},{0,0,0})";
        private const string Edges = "Cs=[polyline({0,0,0},{0,4,0}), polyline({0,4,0},{6,4,0}), polyline({6,4,0},{6,0,0}), polyline({6,0,0},{0,0,0})]";

        /// <summary>
        /// All branches of one output, flattened in order.
        /// </summary>
        private static GeometryBase[] Geometry(Definition definition, string name, int output = 0)
        {
            return definition.Components[name].Params.Output[output].VolatileData.FlattenData().Select(g => (GeometryBase)g.ScriptVariable()).ToArray();
        }

        private static BoundingBox Box(Definition definition, string name, int output = 0) => Geometry(definition, name, output).Single().GetBoundingBox(true);

        /// <summary>
        /// Surfaces are turned into breps so that both kinds are measured the same way.
        /// </summary>
        private static double Area(Definition definition, string name, int output = 0) => Geometry(definition, name, output).Sum(g => g is Surface s ? s.ToBrep().GetArea() : ((Brep)g).GetArea());

        // Distance from the axis (world X) where a profile crosses the height z.
        private static double RadiusAt(Curve curve, double z)
        {
            // 4000 steps along the curve. The profile must rise past z, or First throws. The
            // height is then interpolated linearly between the two samples around it.
            var pts = Enumerable.Range(0, 4001).Select(i => curve.PointAt(curve.Domain.ParameterAt(i / 4000.0))).ToList();
            var i0 = Enumerable.Range(1, pts.Count - 1).First(i => pts[i].Z >= z);
            var f = (z - pts[i0 - 1].Z) / (pts[i0].Z - pts[i0 - 1].Z);
            return pts[i0 - 1].X + f * (pts[i0].X - pts[i0 - 1].X);
        }

        [Fact]
        public void EggsFollowTheirEquations()
        {
            var d = Host.Run(
                "c = EggCurvesComponent H=10 B=0.71 N=1.6 DL4=0.53",
                "e0 = Egg0Component H=10 nD=60",
                "e1 = Egg1Component H=10 B=0.6 N=2 nD=60",
                "e3 = Egg3Component H=10 B=0.71 N=1.6 nD=60",
                "e5 = Egg5Component H=10 B=0.71 N=1.6 DL4=0.53 nD=60",
                "t = Egg5_trimmedComponent H=10 tS=0.1 tE=0.9 nD=60",
                "s = Egg1Component H=-4 B=1.5 N=2");
            var egg1 = (Curve)Geometry(d, "c", 1).Single();
            var egg3 = (Curve)Geometry(d, "c", 2).Single();
            var egg5 = (Curve)Geometry(d, "c", 3).Single();
            Assert.Equal("Line {0, 0, 0} to {0, 0, 10}", d.Items("c").Single());
            // Equation 1: the breadth B = 7.1 at w = (L - B) / 2n = 0.90625 below the middle; equation 5: D(L/4) = 5.3.
            Assert.Equal(3.55, RadiusAt(egg1, 5 - 0.90625), 3);
            Assert.Equal(2.65, RadiusAt(egg5, 7.5), 3);
            // Equation 3 narrows the ovoid towards the pointed end; its surface turns the same profile.
            Assert.InRange(RadiusAt(egg3, 7.5), 2, RadiusAt(egg1, 7.5) - 0.1);
            // The surface of revolution is as wide as twice the profile's largest X.
            Assert.Equal(2 * Enumerable.Range(0, 1001).Max(i => egg3.PointAt(egg3.Domain.ParameterAt(i / 1000.0)).X), Box(d, "e3").Diagonal.X, 2);
            // Moss's egg: 2r wide with r = L / (4 - sqrt2).
            Assert.Equal(2 * 10 / (4 - Math.Sqrt(2)), Box(d, "e0").Diagonal.X, 2);
            Assert.Equal(10, Box(d, "e0").Diagonal.Z, 4);
            // Breadth ratio 0.6 on height 10 gives a width of 6.
            Assert.Equal(6, Box(d, "e1").Diagonal.X, 2);
            Assert.Equal(7.1, Box(d, "e5").Diagonal.X, 1);
            // tS=0.1 and tE=0.9 keep the part from z = 1 to z = 9.
            Assert.Equal(1, Box(d, "t").Min.Z, 4);
            Assert.Equal(9, Box(d, "t").Max.Z, 4);
            // A negative height is taken positive and a breadth ratio above 1 as 1: a sphere of radius 2.
            Assert.Equal(16 * Math.PI, Area(d, "s"), 0);
        }

        [Fact]
        public void FourCurvesMakeABulbOrADome()
        {
            var d = Host.Run(
                "b = FourCurvesToBulbComponent " + Edges + " Bz=0",
                "d = FourCurvesToDomeComponent " + Edges + " A=3.14159265 S=1",
                "z = FourCurvesToDomeComponent " + Edges + " A=0");
            Assert.Equal(2, Geometry(d, "b").Length);
            // With Bz=0 the two faces lie flat and together cover the 6 × 4 region.
            Assert.Equal(24, Area(d, "b"), 6);
            // A half circle over the diagonal (length sqrt52) rises half the diagonal (down: the edges turn clockwise).
            Assert.Equal(-Math.Sqrt(52) / 2, Geometry(d, "d").Min(g => g.GetBoundingBox(true).Min.Z), 1);
            // A=0 gives no dome.
            Assert.Empty(Geometry(d, "z"));
        }

        [Fact]
        public void RoofsRiseWithTheDistanceToTheOutline()
        {
            var slope = Math.Cos(Math.PI / 4);
            var d = Host.Run(
                "r = RegionToRoofComponent C=[" + Rectangle + "] A=0.7853981634",
                "o = RegionToRoofComponentObsolete LA=[" + LShape + "] A=0.7853981634 R=1",
                "l = RegionToRoofComponentObsolete LA=[" + LShape + "] A=0.7853981634 R=0",
                "u = RegionToRoofAutomaticComponent C=[" + Rectangle + ", polyline({0,0,0},{4,0,0},{4,4,2})] A=0.5 R=2",
                "h = RegionToRoofAutomaticComponentObsolete C=[polyline({0,0,0},{10,0,0},{10,10,0},{0,10,0},{0,0,0}), polyline({3,3,0},{7,3,0},{7,7,0},{3,7,0},{3,3,0})] A=0.7853981634 R=1",
                "m = RegionToMedialAxisComponent C=[" + Rectangle + "] D=2",
                "p = PolylineRegionToRoofComponentObsolete C=[" + Rectangle + ", polyline({20,0,0},{26,0,0},{26,6,0},{20,6,0},{20,0,0})] A=0.7853981634",
                "n = RegionToRoofComponent C=[polyline({0,0,0},{4,0,0},{4,4,2},{0,4,0},{0,0,0}), polyline({0,0,0},{4,0,0},{4,4,0})]");
            // Every roof slopes at the angle: its area is the region's over cos(angle); the ridge is as high as the
            // largest distance to the outline (the straight skeleton of the L is lower than its round roof).
            Assert.Equal(40 / slope, Area(d, "r"), 1);
            Assert.Equal(2, Box(d, "r").Max.Z, 2);
            // The L covers 64 - 25 = 39. Its 3-wide arms rise to 1.5 at 45°.
            Assert.Equal(39 / slope, Area(d, "o"), 0);
            Assert.Equal(1.5, Box(d, "o").Max.Z, 2);
            Assert.Equal(3 * Math.Sqrt(2) / (1 + Math.Sqrt(2)), Box(d, "l").Max.Z, 2);
            // The open triangle is not a region, so only the rectangle gives a roof.
            Assert.Single(d.Items("u", 0));
            Assert.Equal(40 / Math.Cos(0.5), Area(d, "u", 2), 1);
            // The 10 × 10 square less its 4 × 4 hole covers 84. The 3-wide ring rises to 1.5.
            Assert.Equal(84 / slope, Area(d, "h"), 0);
            Assert.Equal(1.5, Box(d, "h").Max.Z, 2);
            // The medial axis of the rectangle: the middle line from (2, 2) to (8, 2) and four branches to the corners.
            var axis = Geometry(d, "m", 3).Cast<Curve>().ToList();
            Assert.Equal(5, axis.Count);
            Assert.Equal(6, axis.Max(c => c.GetLength()), 2);
            // Only spokes from the middle line are kept. Each reaches the outline 2 away, half the
            // rectangle's width.
            var spokes = d.Components["m"].Params.Output[4].VolatileData.FlattenData().Select(g => (Line)g.ScriptVariable()).Where(l => l.From.X > 1 && l.From.X < 9).ToList();
            Assert.Equal(8, spokes.Count);
            Assert.All(spokes, l => Assert.Equal(2, l.Length, 2));
            var areas = Geometry(d, "p").Select(g => ((Brep)g).GetArea()).OrderBy(a => a).ToArray();
            Assert.Equal(2, areas.Length);
            // The 6 × 6 square covers 36, the rectangle 40.
            Assert.Equal(36 / slope, areas[0], 1);
            Assert.Equal(40 / slope, areas[1], 1);
            // A non-planar and an open region give no roof, and no error.
            Assert.Empty(Geometry(d, "n"));
            Assert.Empty(d.Messages("n", GH_RuntimeMessageLevel.Error));
        }
    }
}
