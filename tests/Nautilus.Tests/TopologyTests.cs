/*
 * Checks the conversions between lists of indexes and lists of booleans, and the building of a
 * tree from objects and branch numbers, including their errors.
 */
using Grasshopper.Kernel;
using Xunit;

namespace Nautilus.Tests
{
    public class TopologyTests
    {
        [Fact]
        public void IndexesBecomeBooleansAndBack()
        {
            var definition = Host.Run(
                "b = IndexToTrue Indexes=[1, 3, 7] Count=5",
                "a = IndexToTrue Indexes=[1, 3]",
                "i = TrueToIndex B=b.0");
            // Index 7 is past Count=5 and is left out.
            Assert.Equal(new[] { "False", "True", "False", "True", "False" }, definition.Items("b"));
            // Without Count the list still comes out five long here.
            Assert.Equal(new[] { "False", "True", "False", "True", "False" }, definition.Items("a"));
            // Output 0 lists the indexes of true values, output 1 those of false ones.
            Assert.Equal(new[] { "1", "3" }, definition.Items("i", 0));
            Assert.Equal(new[] { "0", "2", "4" }, definition.Items("i", 1));
        }

        [Fact]
        public void ObjectsGoToTheirNumberedBranch()
        {
            var definition = Host.Run(
                "t = CreateTree Objects=[\"a\", \"b\", \"c\"] Indexes=[4, 0, 4]",
                "u = CreateTree Objects=[\"a\", \"b\"] Indexes=[1]");
            var tree = definition.Components["t"].Params.Output[0].VolatileData;
            // Only branches 0 and 4 are made; a and c both go to {4}.
            Assert.Equal("{0} {4}", string.Join(" ", tree.Paths));
            Assert.Equal(new[] { "a", "c" }, tree[new Grasshopper.Kernel.Data.GH_Path(4)].ConvertAll(g => g.ToString()));
            Assert.Empty(definition.Items("u"));
            // Two objects with one index give an error and no tree.
            Assert.Contains("2 objects and 1 indexes", definition.Messages("u", GH_RuntimeMessageLevel.Error));
        }
    }
}
