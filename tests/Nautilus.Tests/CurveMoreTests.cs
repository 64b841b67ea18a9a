/*
 * Runs Nautilus curve components through the test host, one scenario per test, and compares curve
 * lengths, points and messages with values worked out by hand. Lengths rounds each curve length of
 * an output to six decimals and Round does the same to the expected values, so the two compare
 * exactly. Get and Run come from Host through the static import.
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
    public class CurveMoreTests
    {
        private const string Square = "polyline({0,0,0},{10,0,0},{10,10,0},{0,10,0},{0,0,0})";
        private const string Grid = "[polyline({0,0,0},{1,0,0}), polyline({1,0,0},{2,0,0}), polyline({0,1,0},{1,1,0}), polyline({1,1,0},{2,1,0}), polyline({0,0,0},{0,1,0}), polyline({1,0,0},{1,1,0}), polyline({2,0,0},{2,1,0})]";

        private static double[] Round(params double[] values) => values.Select(v => Math.Round(v, 6)).ToArray();

        private static double[] Lengths(Definition d, string name, int output = 0) => Get<Curve>(d, name, output).Select(c => Math.Round(c.GetLength(), 6)).ToArray();

        [Fact]
        public void ShatterTreesByAngleAndByLength()
        {
            var d = Host.Run("a = CurveShatterByAngleDataTreeComponent1 C=[polyline({0,0,0},{10,0,0},{10,10,0},{0,10,0},{0,0,0},{10,0,0}), polyline({0,0,0},{5,0,0},{5,5,0})] Adeg=90",
                "l = ShattterPolylineDistanceComponent1 C=[polyline({0,0,0},{10,0,0},{10,10,0}), polyline({0,0,0},{0,3,0})] L=4");
            // Every corner of the first polyline turns 90°, including the pass through the origin,
            // giving five 10s plus 5 and 5. Cutting every 4 turns 20 into five 4s and leaves the 3
            // whole.
            Assert.Equal(new double[] { 5, 5, 10, 10, 10, 10, 10 }, Lengths(d, "a").OrderBy(x => x));
            Assert.Equal(new double[] { 3, 4, 4, 4, 4, 4 }, Lengths(d, "l").OrderBy(x => x));
        }

        [Fact]
        public void GroupByRegionByPlaneAndOffsetRegions()
        {
            var curves = "C=[" + Square + ", polyline({4,4,0},{6,4,0},{6,6,0},{4,6,0},{4,4,0}), polyline({0,0,5},{0,4,5},{4,4,5},{4,0,5},{0,0,5}), polyline({0,0,0},{1,1,1})]";
            var d = Host.Run("g = GroupCurvesByRegionComponentObsolete " + curves, "r = GrourCurveByRegionComponent " + curves, "p = GroupCurvesByPlaneComponent " + curves,
                "o = GroupCurvesByRegionAndOffsetComponent " + curves + " O=0.5");
            Assert.Equal(new[] { 2, 1 }, d.Components["g"].Params.Output[0].VolatileData.Branches.Select(b => b.Count));
            var hole = Get<Curve>(d, "r")[1];
            Assert.Equal(CurveOrientation.Clockwise, hole.ClosedCurveOrientation(Vector3d.ZAxis));
            Assert.Equal(Round(40, 8, 16, Math.Sqrt(3)), Lengths(d, "p"));
            // Offsetting by 0.5 changes the sides as follows: the outer square 10 becomes 11 and 9
            // (44, 36), the hole 2 becomes 1 and 3 (4, 12), and the raised square 4 becomes 5 and
            // 3 (20, 12).
            Assert.Equal(new double[] { 44, 4, 20 }, Lengths(d, "o", 1));
            Assert.Equal(new double[] { 36, 12, 12 }, Lengths(d, "o", 2));
        }

        [Fact]
        public void AgateRingsShrinkAndInclusionsGrowOnceReached()
        {
            var d = Host.Run("a = AgateMakerComponent C=" + Square + " O=1 P=[{5,5,0},{2,2,0}] D=[2,10] T=0.001", "e = AgateMakerComponent C=polyline({0,0,0},{10,0,0},{10,10,0}) O=1");
            var rings = Lengths(d, "a");
            // Each inward offset of 1 shortens every side by 2, so the perimeter drops 8 per ring;
            // the fifth length is near a circle of radius 1.
            Assert.Equal(new double[] { 40, 32, 24, 16 }, rings.Take(4));
            Assert.Equal(2 * Math.PI, rings[4], 1);
            Assert.Contains("Curve must be closed", d.Messages("e", GH_RuntimeMessageLevel.Error));
        }

        [Fact]
        public void DubinsPathsTurnOnCirclesJoinedByTangents()
        {
            var d = Host.Run("p = DubinsCSCPointsComponent P1={0,0,0} V1={0,1,0} R1=1 P2=[{10,0,0},{4,0,0}] 4={0,-1,0} R2=1",
                "c = DubinsCSC_Component A=polyline({0,-5,0},{0,0,0}) B=polyline({10,0,0},{10,-5,0}) R1=2 R2=1",
                "f = DubinsPathFromPointsComponent P=[{0,0,0},{10,0,0},{10,10,0},{0,10,0}] R=1", "e = DubinsPathFromPointsComponent P=[{0,0,0}]");
            // A quarter turn to (1,1), a straight run to x − 1, then a quarter turn down: 8 + π
            // for x = 10 and 2 + π for x = 4.
            Assert.Equal(Round(8 + Math.PI, 2 + Math.PI), Lengths(d, "p"));
            Assert.Equal(Lengths(d, "p"), Lengths(d, "p", 3));
            // The turn centres (2,0) and (9,0) are 7 apart and their radii differ by 1, so the
            // tangent is √(49 − 1) = √48, tilted by φ = asin(1/7).
            var phi = Math.Asin(1 / 7.0);
            Assert.Equal(Math.Sqrt(48) + 2 * (Math.PI / 2 + phi) + Math.PI / 2 - phi, Get<Curve>(d, "c")[0].GetLength(), 6);
            var path = Get<Curve>(d, "f");
            Assert.Equal(4, path.Length);
            Assert.Equal(0, path[3].PointAtEnd.DistanceTo(Point3d.Origin), 9);
            Assert.Contains("at least 2 points", d.Messages("e", GH_RuntimeMessageLevel.Error));
        }

        [Fact]
        public void SoftAttractorBumpsAndBlurKeepsEnds()
        {
            var d = Host.Run("s = SoftAttractorComponent C=polyline({0,0,0},{10,0,0}) P=[{5,2,0}] K=1 Coefficient=1 H=[0,1] N=10",
                "b = BendBlurLinesComponent L=[polyline({0,0,0},{10,0,0}), polyline({0,0,0},{0,5,0})] C1=[0,1] C2=0 N=10");
            // The lengths fit 8 of straight line plus a tent over x 4..6, peaking at y = 2 (legs
            // √5) or y = 1 (legs √2).
            Assert.Equal(Round(8 + 2 * Math.Sqrt(5), 8 + 2 * Math.Sqrt(2)), Lengths(d, "s"));
            var blurred = Get<Curve>(d, "b");
            Assert.Equal(new double[] { 10, 5 }, blurred.Take(2).Select(c => Math.Round(c.GetLength(), 9)));
            Assert.True(blurred[2].TryGetPolyline(out var bent));
            // The bent line has eleven points at x = 0..10, one per segment end for N = 10.
            Assert.Equal(Enumerable.Range(0, 11).Select(x => (double)x), bent.Select(p => Math.Round(p.X, 9)));
            Assert.All(bent, p => Assert.True(Math.Abs(p.Y) <= 2.5));
            Assert.Equal(new Point3d(0, 5, 0), blurred[3].PointAtEnd);
        }

        [Fact]
        public void VoronoiCellsAreClippedToTheGrownBox()
        {
            var d = Host.Run("v = VoronoiComponent P=[{0,0,0},{10,0,5},{0,10,0},{10,10,0},{5,5,0},{5,5,3}]");
            Assert.Equal(5, Get<Point3d>(d, "v").Length);
            // The corner cell of (0,0) is bounded by x < 5, y < 5 and x + y < 5 inside a box grown
            // by g, so its perimeter is 2(5 + g) + 2g + √50, matched by g = √2. The centre cell is
            // the diamond through (5,0), (10,5), (5,10), (0,5).
            var corner = 2 * (5 + Math.Sqrt(2)) + 2 * Math.Sqrt(2) + Math.Sqrt(50);
            Assert.Equal(Round(corner, corner, corner, corner, Math.Sqrt(50) * 4), Lengths(d, "v", 1));
        }

        [Fact]
        public void SmoothNetworksSubdivideAsCubicSplines()
        {
            var t = "[polyline({0,0,0},{10,0,0}), polyline({10,0,0},{20,0,0}), polyline({10,0,0},{10,10,0})]";
            var d = Host.Run("s = SmoothNetworkOfLinesComponent C=[polyline({0,0,0},{10,0,0},{10,10,0})] Lr=1 F=[1,0]", "e = SmoothNetworkOfLinesComponent C=polyline({0,0,0},{10,0,0}) T=0",
                "p = SmoothNetworkOfLinesDanielPikerComponent L=" + t + " P=[{10,0,0}] Lr=2", "q = SmoothNetworkOfLinesDanielPikerComponent L=" + t + " Lr=1");
            Assert.Equal(Round(10 + 2 * Math.Sqrt(3.75 * 3.75 + 1.25 * 1.25), 20), Lengths(d, "s"));
            Assert.Contains("Tolerance can't be null", d.Messages("e", GH_RuntimeMessageLevel.Error));
            Assert.Equal(new double[] { 10, 10, 10 }, Lengths(d, "p"));
            // Without the fixed point, the junction moves up to (10, 10/12).
            Assert.Equal(new Point3d(10, 10 / 12.0, 0), Get<Curve>(d, "q")[0].PointAtEnd);
        }

        [Fact]
        public void PathsFromLinesFollowTheAngleRange()
        {
            var d = Host.Run("p = PathsOnLinesNetworkComponent L=" + Grid + " M=2 Min=3.14 Max=3.15", "q = PathsOnLinesNetworkComponent L=" + Grid + " N=100 M=4",
                "e = PathsOnLinesNetworkComponent L=" + Grid + " T=0");
            // A range around π admits only straight continuations: the rows join into 2s and the
            // uprights stay single. In q the lengths sum to the grid's 7.
            Assert.Equal(new double[] { 1, 1, 1, 2, 2 }, Lengths(d, "p").OrderBy(x => x));
            Assert.Equal(7, Lengths(d, "q").Sum());
            Assert.Contains("Tolerance can't be null", d.Messages("e", GH_RuntimeMessageLevel.Warning));
        }

        [Fact]
        public void CellsBetweenRibsHaveEqualAreasAndFernSporesKeepTheirDistance()
        {
            var ribs = "Li=[polyline({0,0,0},{0,2,0}), polyline({1,0,0},{1,2,0}), polyline({4,0,0},{4,2,0})]";
            var d = Host.Run("n = LinesToNumberOfCellsComponent " + ribs + " n=4 tStart=0.25 tEnd=0.75", "a = LineToCellsAreaComponent " + ribs + " A=2",
                "t = LinesToNumberOfCellsComponent Li=[polyline({0,0,0},{0,2,0}), polyline({4,0,0},{4,6,0})] n=2",
                "f = FernSporesComponent Li=[polyline({0,-1,0},{0,1,0}), polyline({10,-3,0},{10,3,0})] Mr=0.1 Di=0.5 Ra=1 N=40");
            // t 0.25..0.75 keeps y 0.5..1.5, so four cells 1 × 1 have perimeter 4; cells of area 2
            // are 1 × 2, perimeter 6.
            Assert.Equal(new double[] { 4, 4, 4, 4 }, Lengths(d, "n"));
            Assert.Equal(new double[] { 6, 6, 6, 6 }, Lengths(d, "a"));
            Assert.Equal(Math.Sqrt(20) - 2, Get<Curve>(d, "t")[1].PointAtStart.X, 6);
            Assert.Contains("Licence < 1", d.Messages("t", GH_RuntimeMessageLevel.Error));
            Assert.Equal(new[] { 1.25, 2 }, Get<Circle>(d, "f", 1).Select(c => Math.Round(c.Radius, 6)));
            Assert.Equal(new[] { 0.125, 0.5 }, Get<double>(d, "f", 2).Select(x => Math.Round(x, 6)));
        }

        [Fact]
        public void MedialAxisOfARectangleFromTheDelaunayOfItsPoints()
        {
            var rectangle = "polyline({0,0,0},{10,0,0},{10,4,0},{0,4,0},{0,0,0})";
            var d = Host.Run("m = MedialAxisFromOneCurveComponent C=" + rectangle + " N=28", "t = MedialAxisFromCurvesComponent Cs=[" + rectangle + ", polyline({0,0,3},{6,0,3},{6,6,3},{0,6,3},{0,0,3})] Di=1",
                "x = MedialAxisFromCurvesComponent_DEPRECATED Cs=[" + rectangle + ", polyline({0,0,0},{1,0,0})] Di=1");
            // The middle axis runs from (2,2) to (8,2), length 6; the circle of radius 2 at (2,2)
            // touches three sides.
            Assert.Equal(Round(1.5 * Math.Sqrt(2), 6, 1.5 * Math.Sqrt(2), 1.5 * Math.Sqrt(2), 1.5 * Math.Sqrt(2)), Lengths(d, "m", 4));
            Assert.Contains(Get<Circle>(d, "m", 3), c => c.Center.DistanceTo(new Point3d(2, 2, 0)) < 1e-9 && Math.Abs(c.Radius - 2) < 1e-9);
            Assert.Equal(28, Lengths(d, "m", 1).Length);
            Assert.Equal(2, Lengths(d, "m", 1)[0]);
            var square = Get<Curve>(d, "t", 4).Skip(5).ToArray();
            Assert.Equal(10 * Math.Sqrt(2), square.Sum(c => c.GetLength()), 6);
            Assert.All(square, c => Assert.Equal(3, c.PointAtStart.Z, 9));
            Assert.Null(d.Items("x")[1]);
        }

        [Fact]
        public void PearlsGrowWithTheBrightnessOfTheMeshUnderThem()
        {
            var d = Host.Run("s = StringOfPearlsOnImageComponent C=polyline({0,0,0},{10,0,0}) Rb=0.5 Rw=1 T=0.0001");
            var mesh = new Mesh();
            mesh.Vertices.Add(0, -1, 0);
            mesh.Vertices.Add(10, -1, 0);
            mesh.Vertices.Add(10, 1, 0);
            mesh.Vertices.Add(0, 1, 0);
            mesh.Faces.AddFace(0, 1, 2, 3);
            // Vertex brightness runs from black at x = 0 to white at x = 10, so the radii run from
            // Rb to Rw: 0.5 + 0.05x.
            foreach (var v in new[] { 0, 255, 255, 0 }) mesh.VertexColors.Add(v, v, v);
            var source = new Grasshopper.Kernel.Parameters.Param_Mesh();
            source.AddVolatileData(new Grasshopper.Kernel.Data.GH_Path(0), new Grasshopper.Kernel.Types.GH_Mesh(mesh));
            d.Document.AddObject(source, false);
            d.Components["s"].Params.Input[1].AddSource(source);
            // The mesh is wired in after the first solve, so s must be expired to recompute with
            // it before its outputs are read.
            d.Components["s"].ExpireSolution(true);
            var radii = Get<double>(d, "s", 1);
            Assert.Equal(0.5, radii[0], 6);
            // The pearls touch: x₁ = 0.5 + 0.5 + 0.05x₁, so x₁ = 1/0.95 ≈ 1.053.
            Assert.Equal(1 / 0.95, Get<Point3d>(d, "s")[1].X, 3);
            Assert.All(Get<Point3d>(d, "s").Zip(radii, (p, r) => (p, r)), c => Assert.InRange(c.r - (0.5 + 0.05 * c.p.X), -0.003, 0.003));
        }

        [Fact]
        public void GilbertSegmentsGrowUntilTheyMeetATrace()
        {
            var d = Host.Run("g = GilbertTessellationXYComponent C=[polyline({0,0,0},{1,0,0}), polyline({3,-3,0},{3,-1.5,0}), polyline({-10,-10,0},{10,-10,0},{10,10,0},{-10,10,0},{-10,-10,0})] S=0 R=1",
                "a = GilbertTessellationXYComponent C=[polyline({0,0,0},{1,0,0},{2,0.2,0})] S=[1,0] R=0.2");
            // The vertical seed grows 1.5 to cross y = 0 before the horizontal one covers 2 to
            // reach x = 3, so the horizontal stops there: −10..3 is 13. The vertical reaches the
            // box (20), and the box itself is 80.
            Assert.Equal(new double[] { 13, 20, 80 }, Lengths(d, "g"));
            Assert.Equal(0, Get<Curve>(d, "g")[0].PointAtEnd.DistanceTo(new Point3d(3, 0, 0)), 9);
            var (arc, line) = (Get<Curve>(d, "a")[0], Get<Curve>(d, "a")[1]);
            Assert.Equal(arc.GetLength(), line.GetLength(), 6);
            Assert.True(arc.PointAtEnd.Y > line.PointAtEnd.Y + 0.01);
        }

        [Fact]
        public void CurvesBecomeLinesAndArcs()
        {
            var d = Host.Run("l = CurveToLInesAndArcsComponent C=[polyline({0,0,0},{5,0,0},{10,0,0},{10,5,0}), circle({0,0,0}, 2)] T=0.01",
                "e = CurveToLInesAndArcsComponent C=polyline({0,0,0},{5,0,0}) T=0");
            var curves = Get<Curve>(d, "l").Cast<PolyCurve>().ToArray();
            // The collinear pieces merge into one 10-long line, so the polyline gives two segments
            // totalling 15.
            Assert.Equal(new[] { 2, 1 }, curves.Select(c => c.SegmentCount));
            Assert.Equal(15, curves[0].GetLength(), 9);
            Assert.True(curves[1].SegmentCurve(0).TryGetArc(out var arc));
            Assert.Equal(2, arc.Radius, 9);
            Assert.Contains("Tolerance can be null", d.Messages("e", GH_RuntimeMessageLevel.Error));
        }

        [Fact]
        public void HexagonsGoRoundTheSeamOfAnEgg()
        {
            var d = Host.Run("e = Egg0", "h = HexagonOnSurfaceComponent S=e.0 N=6 O=[true,false]");
            var aligned = d.Components["h"].Params.Output[0].VolatileData.Branches[0].Select(g => (Curve)g.ScriptVariable()).ToArray();
            Assert.Equal(0, aligned.Length % 6);
            Assert.All(aligned, c => Assert.True(c.IsClosed));
            for (var ring = 0; ring < aligned.Length; ring += 6)
            {
                Assert.All(aligned.Skip(ring).Take(6), c => Assert.Equal(aligned[ring].GetLength(), c.GetLength(), 6));
            }
            Assert.Equal(aligned[1].PointAtStart.Z, aligned[0].PointAtStart.Z, 9);
        }

        [Fact]
        public void CurvesAreCutAndGroupedByTheSmallestReferenceAround()
        {
            var d = Host.Run("g = GroupCurvesUsingClosedPlanarCurvesComponent rC=[" + Square + ", polyline({2,2,0},{4,2,0},{4,4,0},{2,4,0},{2,2,0})] C=[polyline({-5,3,0},{15,3,0}), polyline({0,0,5},{1,1,5})]");
            var branches = d.Components["g"].Params.Output[0].VolatileData.Branches;
            // The line y = 3 is cut at x = 0, 2, 4 and 10. Pieces 0..2 and 4..10 go to the outer
            // square and 2..4 to the inner one. The two 5-long ends and the raised √2 line go to
            // output 1.
            Assert.Equal(new double[] { 2, 6 }, branches[0].Select(g => ((Curve)g.ScriptVariable()).GetLength()));
            Assert.Equal(new double[] { 2 }, branches[1].Select(g => ((Curve)g.ScriptVariable()).GetLength()));
            Assert.Equal(new double[] { 5, 5, Math.Round(Math.Sqrt(2), 6) }, Lengths(d, "g", 1));
        }
    }
}
