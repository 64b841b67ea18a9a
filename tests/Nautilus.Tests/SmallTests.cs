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
            Assert.Equal(new[] { "$", "n", " ", " " }, definition.Items("b"));
            Assert.Equal(new[] { "@", "+", " " }, definition.Items("t"));
            Assert.Equal(new[] { "255,0,0,0", "255,255,255,255", "100,128,0,128" }, definition.Items("c"));
            Assert.Empty(definition.Components["s"].Params.Output);
        }

        [Fact]
        public void PermutationsListEveryOrder()
        {
            var definition = Host.Run("p = Permutations Objects=[\"a\", \"b\", \"c\"] MaxBranches=4");
            Assert.Equal(18, definition.Items("p", 0).Length);
            Assert.Equal("1 2 0", string.Join(" ", definition.Components["p"].Params.Output[0].VolatileData[new Grasshopper.Kernel.Data.GH_Path(3)]));
            Assert.Equal("a b c a c b b a c b c a", string.Join(" ", definition.Items("p", 1)));
        }

        [Fact]
        public void GroupsOfRelatedElements()
        {
            var definition = Host.Run(
                "aa = CreateTree Objects=[1, 0, 3, 2, 4] Indexes=[0, 1, 2, 3, 5]",
                "g = GroupInTopologyAAComponent AA=aa.0",
                "ab = CreateTree Objects=[0, 1, 1, 2, 3] Indexes=[0, 0, 1, 1, 2]",
                "ba = CreateTree Objects=[0, 0, 1, 1, 2] Indexes=[0, 1, 1, 2, 3]",
                "h = GroupInTopologyABBAComponent AB=ab.0 BA=ba.0",
                "x = CreateTree Objects=[0, 7] Indexes=[0, 1]",
                "e = GroupInTopologyABBAComponent AB=x.0 BA=ba.0");
            Assert.Equal("{0} {1} {2}", string.Join(" ", definition.Components["g"].Params.Output[0].VolatileData.Paths));
            Assert.Equal(new[] { "0", "1", "2", "3", "4" }, definition.Items("g"));
            Assert.Equal(new[] { "0", "1", "2" }, definition.Items("h", 0));
            Assert.Equal(new[] { "0", "1", "2", "3" }, definition.Items("h", 1));
            Assert.Equal(2, definition.Components["h"].Params.Output[1].VolatileData.PathCount);
            Assert.Contains("Index of B is more than the number of branch in BA =7", definition.Messages("e", GH_RuntimeMessageLevel.Error));
        }

        [Fact]
        public void CellsShareCornersAndSides()
        {
            var definition = Host.Run("k = TopoCells Cells=[polyline({0,0,0},{1,0,0},{1,1,0},{0,1,0},{0,0,0}), "
                + "polyline({1,0,0},{2,0,0},{2,1,0},{1,1,0},{1,0,0}), polyline({5,5,0},{6,5,0},{5,6,0},{5,5,0})]");
            Assert.Equal(9, definition.Items("k", 0).Length);
            Assert.Equal(new[] { "0", "1", "2", "3", "1", "4", "5", "2", "6", "7", "8" }, definition.Items("k", 1));
            Assert.Equal(10, definition.Items("k", 2).Length);
            Assert.Equal(new[] { "4", "5", "6", "1" }, definition.Components["k"].Params.Output[4].VolatileData[new Grasshopper.Kernel.Data.GH_Path(1)].ConvertAll(g => g.ToString()));
            Assert.Equal(new[] { "0", "1" }, definition.Components["k"].Params.Output[5].VolatileData[new Grasshopper.Kernel.Data.GH_Path(1)].ConvertAll(g => g.ToString()));
        }
    }
}
