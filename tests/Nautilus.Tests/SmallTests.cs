/*
 * Builds small Grasshopper definitions with Host.Run, one line per component with its inputs, and
 * checks the text of their outputs and runtime messages. A reference such as aa.0 feeds output 0
 * of an earlier line into a later input. The tests cover character and colour lookups,
 * permutations, grouping of related elements from index trees, shared corners of cells, tree radii
 * and ribs, and joining or bridging closed curves.
 */
using Grasshopper.Kernel;
using Xunit;

namespace Nautilus.Tests
{
    public class SmallTests
    {
        [Fact]
        public void BrightnessBecomesCharsAndIndexesColours()
        {
            var definition = Host.Run(
                "b = BrightnessToChar Brightness=[0, 0.5, 1, 1.5]",
                "t = BrightnessToChar Brightness=[0, 0.5, 1] Steps=false",
                "c = CheckerColorComponent Indexes=[0, 1, 2]",
                "s = SlotsInsideRegionComponent1");
            // Brightness 1.5 gives the same character as 1, so here a value above 1 comes out like
            // the top of the range.
            Assert.Equal(new[] { "$", "n", " ", " " }, definition.Items("b"));
            Assert.Equal(new[] { "@", "+", " " }, definition.Items("t"));
            // Colours come out as alpha, red, green, blue; index 2 has an alpha of 100 instead of
            // 255.
            Assert.Equal(new[] { "255,0,0,0", "255,255,255,255", "100,128,0,128" }, definition.Items("c"));
            // A component that is placed but given no inputs is expected to have no outputs at
            // all.
            Assert.Empty(definition.Components["s"].Params.Output);
        }

        [Fact]
        public void PermutationsListEveryOrder()
        {
            var definition = Host.Run("p = Permutations Objects=[\"a\", \"b\", \"c\"] MaxBranches=4");
            // Three objects have 3! = 6 orders of three indexes each, so output 0 holds 18 items.
            Assert.Equal(18, definition.Items("p", 0).Length);
            // Branch {3} is the fourth order; the orders run 0 1 2, 0 2 1, 1 0 2, 1 2 0, so the
            // index lists count up in lexicographic order.
            Assert.Equal("1 2 0", string.Join(" ", definition.Components["p"].Params.Output[0].VolatileData[new Grasshopper.Kernel.Data.GH_Path(3)]));
            // MaxBranches=4 keeps only the first four orders of the objects: abc, acb, bac, bca,
            // twelve items.
            Assert.Equal("a b c a c b b a c b c a", string.Join(" ", definition.Items("p", 1)));
        }

        [Fact]
        public void GroupsOfRelatedElements()
        {
            // In aa, branch i lists what element i is related to: 0 with 1, 1 with 0, 2 with 3, 3
            // with 2, and element 5 with 4. ab lists the Bs of each A (A0: B0 B1, A1: B1 B2, A2:
            // B3) and ba the As of each B (B0: A0, B1: A0 A1, B2: A1, B3: A2); x sends A1 to B7,
            // which ba does not have.
            var definition = Host.Run(
                "aa = CreateTree Objects=[1, 0, 3, 2, 4] Indexes=[0, 1, 2, 3, 5]",
                "g = GroupInTopologyAAComponent AA=aa.0",
                "ab = CreateTree Objects=[0, 1, 1, 2, 3] Indexes=[0, 0, 1, 1, 2]",
                "ba = CreateTree Objects=[0, 0, 1, 1, 2] Indexes=[0, 1, 1, 2, 3]",
                "h = GroupInTopologyABBAComponent AB=ab.0 BA=ba.0",
                "x = CreateTree Objects=[0, 7] Indexes=[0, 1]",
                "e = GroupInTopologyABBAComponent AB=x.0 BA=ba.0");
            // Three groups come out as branches {0}, {1} and {2}, holding the five elements 0 to 4
            // between them.
            Assert.Equal("{0} {1} {2}", string.Join(" ", definition.Components["g"].Params.Output[0].VolatileData.Paths));
            Assert.Equal(new[] { "0", "1", "2", "3", "4" }, definition.Items("g"));
            // A0 and A1 share B1 and form one group and A2 forms the second, so the As 0 1 2 and
            // the Bs 0 1 2 3 lie in two branches.
            Assert.Equal(new[] { "0", "1", "2" }, definition.Items("h", 0));
            Assert.Equal(new[] { "0", "1", "2", "3" }, definition.Items("h", 1));
            Assert.Equal(2, definition.Components["h"].Params.Output[1].VolatileData.PathCount);
            // Index 7 from x is past the four branches of ba, which is reported as an error.
            Assert.Contains("Index of B is more than the number of branch in BA =7", definition.Messages("e", GH_RuntimeMessageLevel.Error));
        }

        [Fact]
        public void CellsShareCornersAndSides()
        {
            var definition = Host.Run("k = TopoCells Cells=[polyline({0,0,0},{1,0,0},{1,1,0},{0,1,0},{0,0,0}), "
                + "polyline({1,0,0},{2,0,0},{2,1,0},{1,1,0},{1,0,0}), polyline({5,5,0},{6,5,0},{5,6,0},{5,5,0})]");
            // The two squares share two corners, so 4 + 2 + 3 for the triangle gives 9 points.
            Assert.Equal(9, definition.Items("k", 0).Length);
            // Each cell lists its corners by point index; the second square reuses points 1 and 2
            // of the first.
            Assert.Equal(new[] { "0", "1", "2", "3", "1", "4", "5", "2", "6", "7", "8" }, definition.Items("k", 1));
            // Sides: 4 for the first square, 3 new for the second since one is shared, and 3 for
            // the triangle, 10 in all.
            Assert.Equal(10, definition.Items("k", 2).Length);
            Assert.Equal(new[] { "4", "5", "6", "1" }, definition.Components["k"].Params.Output[4].VolatileData[new Grasshopper.Kernel.Data.GH_Path(1)].ConvertAll(g => g.ToString()));
            // Branch {1} of output 5 holds both squares, 0 and 1.
            Assert.Equal(new[] { "0", "1" }, definition.Components["k"].Params.Output[5].VolatileData[new Grasshopper.Kernel.Data.GH_Path(1)].ConvertAll(g => g.ToString()));
        }

        [Fact]
        public void TreeRadiusesAndRibs()
        {
            // The five curves form a trunk up to (0,0,10), two branches from there (one drawn
            // towards the fork) and two more from (5,0,15); d runs again on t's curves with
            // Up=false.
            var definition = Host.Run(
                "t = TreeRadiusTop Curves=[polyline({0,0,0},{0,0,10}), polyline({0,0,10},{5,0,15}), polyline({-5,0,15},{0,0,10}), "
                    + "polyline({5,0,15},{8,0,20}), polyline({5,0,15},{2,0,20})] Power=2",
                "d = TreeRadiusTop Curves=t.0 Power=2 Up=false",
                "r = RadiusInterpolate Curves=[polyline({0,0,0},{0,0,1}), polyline({0,0,0},{2,0,0})] RadiusStart=[1, 2] RadiusEnd=[0.5] Alphas=[0.3, 0.7] Distance=0.5",
                "b = TreeRibs Curves=t.0 Points=t.3 CPs=t.4 PCs=t.6 Radius=t.7 NumberOfRibs=0 Bulge=0");
            // With Power=2 the squares of the child radii add up to the parent's: going up, each
            // of the two branches at a fork gets 1/sqrt2 = 0.7071, and each of the next two 0.5.
            Assert.Equal(new[] { "1", "1", "0.7071067812", "0.7071067812", "0.5", "0.5" }, definition.Items("t", 7));
            // Point 1, the first fork, is joined to point 0 below it and to points 2 and 3 above.
            Assert.Equal(new[] { "0", "2", "3" }, definition.Components["t"].Params.Output[5].VolatileData[new Grasshopper.Kernel.Data.GH_Path(1)].ConvertAll(g => g.ToString()));
            // Going down, each of the three tips gets 1/sqrt3 = 0.5774 and the fork with two tips
            // above it sqrt(2/3) = 0.8165, so the squares again sum to 1 at the base.
            Assert.Equal(new[] { "1", "1", "0.8164965809", "0.5773502692", "0.5773502692", "0.5773502692" }, definition.Items("d", 7));
            // The licence error is expected alongside the radii checked above.
            Assert.Contains("Licence < 1", definition.Messages("t", GH_RuntimeMessageLevel.Error));
            // The first curve, of length 1 sampled every 0.5, gives 3 radii from 1 to the single
            // RadiusEnd 0.5; the second, of length 2, gives 5 radii from 2 to 0.5 in steps of
            // 0.375.
            Assert.Equal(new[] { "1", "0.75", "0.5", "2", "1.625", "1.25", "0.875", "0.5" }, definition.Items("r", 1));
            // Each sampled point carries its curve's alpha: 0.3 three times, then 0.7 five times.
            Assert.Equal(new[] { "0.3", "0.3", "0.3", "0.7", "0.7", "0.7", "0.7", "0.7" }, definition.Items("r", 2));
            // One rib (at least one) for each two branches at the two forks, halfway along the shorter branch.
            Assert.Equal(6, definition.Items("b").Length);
            Assert.StartsWith("NurbsCurve (open, length 6.5328148", definition.Items("b")[0]);
            Assert.Equal("0.8535533906", definition.Items("b", 2)[0]);
        }

        [Fact]
        public void StackedClosedCurvesBecomeOnePath()
        {
            // The middle square is drawn the other way round from the other two.
            var definition = Host.Run(
                "j = JoinClosedCurves C=[polyline({0,0,0},{4,0,0},{4,4,0},{0,4,0},{0,0,0}), polyline({0,0,1},{0,4,1},{4,4,1},{4,0,1},{0,0,1}), "
                    + "polyline({0,0,2},{4,0,2},{4,4,2},{0,4,2},{0,0,2})] P={2,-1,0} D=1",
                "k = JoinClosedCurves C=[polyline({0,0,0},{4,0,0},{4,4,0},{0,4,0},{0,0,0})] D=0 T=0.0001");
            // Three laps of 16 less the gap, two rises of sqrt(2), all turning the same way.
            Assert.Equal(new[] { "PolylineCurve (open, length 47.82842712, from {2, 0, 0} to {1, 0, 2})" }, definition.Items("j"));
            // D=0 with a tolerance of 0.0001 still leaves a gap of 0.004: the lap of 16 opens to
            // 15.996 and ends 0.004 up the first side.
            Assert.Equal(new[] { "PolylineCurve (open, length 15.996, from {0, 0, 0} to {0, 0.004, 0})" }, definition.Items("k"));
            Assert.Contains("Gap too small => set to :0.004", definition.Messages("k", GH_RuntimeMessageLevel.Blank));
        }

        [Fact]
        public void NestedCurvesAreBridgedIntoOnePath()
        {
            var definition = Host.Run(
                "b = Bridge C=[polyline({0,0,0},{10,0,0},{10,10,0},{0,10,0},{0,0,0}), polyline({1,1,0},{9,1,0},{9,9,0},{1,9,0},{1,1,0}), "
                    + "polyline({2,2,0},{2,8,0},{8,8,0},{8,2,0},{2,2,0}), polyline({20,0,0},{22,0,0},{22,2,0},{20,2,0},{20,0,0})] W=1",
                "c = Bridge C=[polyline({0,0,0},{10,0,0},{10,10,0},{0,10,0},{0,0,0}), polyline({1,1,0},{9,1,0},{9,9,0},{1,9,0},{1,1,0})] W=0.5 T=0");
            // 40 + 32 + 24, less two gaps of 1 in each bridged pair, plus two bridges of 1 each; the far square stays apart.
            Assert.Equal(new[] { "PolylineCurve (closed, length 96, from {2.25, 1, 0} to {2.25, 1, 0})", "PolylineCurve (closed, length 8, from {20, 0, 0} to {20, 0, 0})" }, definition.Items("b"));
            // Output 1 holds the bridges; the first crosses the gap of 1 between the outer square
            // and the next one at x = 5.
            Assert.Equal("LineCurve (open, length 1, from {5, 0, 0} to {5, 1, 0})", definition.Items("b", 1)[0]);
            // With T=0 the two squares stay apart, and a message reports the tolerance.
            Assert.Equal(2, definition.Items("c").Length);
            Assert.Contains("Tolerance too small", definition.Messages("c", GH_RuntimeMessageLevel.Blank));
        }
    }
}
