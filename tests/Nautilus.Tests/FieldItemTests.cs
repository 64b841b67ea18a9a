/*
 * Checks that scalar-field components given several equations, seeds or powers make one field per
 * item, each evaluated with its own values through SFEvaluate. For the merge, the first test
 * builds an input by hand: two equation fields go in branch {0} and one inverse distance field in
 * branch {1}. The merge component is then rewired to that input and re-solved, followed by its
 * evaluator. The second test inverts a FastNoiseLite field on a mesh sphere and compares signs.
 */
using System.Linq;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Parameters;
using Xunit;

namespace Nautilus.Tests
{
    public class FieldItemTests
    {
        [Fact]
        public void EachItemsScalarFieldKeepsItsOwnValues()
        {
            var definition = Host.Run(
                "e = SFFromEquation Equation=[\"x*x + 2*y - z\", \"x + y\"]",
                "we = SFEvaluate Points=[{1,2,3}, {-2,1,0.5}] ScalarField=e.0",
                "q = WeightsOnPointsFromEquation P=[{2,2,2}] Eq=[\"x*y*z + 1\", \"x + y + z\"]",
                "wq = SFEvaluate Points=[{2,2,2}] ScalarField=q.1",
                "i = InvDistNumSF Pr=[{0,0,0}, {10,0,0}] Wr=[0, 10] Pw=[1, 2]",
                "wi = SFEvaluate Points=[{2.5,0,0}] ScalarField=i.0",
                "d = InvDistNum Pr=[{0,0,0}, {10,0,0}] Wr=[0, 10] Pw=[1, 2] Pp=[{2.5,0,0}]",
                "wd = SFEvaluate Points=[{2.5,0,0}] ScalarField=d.1",
                "m = MergeScalar SFs=e.0",
                "wm = SFEvaluate Points=[{2.5,0,0}] ScalarField=m.0",
                "b = NoiseBlenderSF Seed=[1, 2]",
                "wb = SFEvaluate Points=[{0.3,0.7,1.1}] ScalarField=b.0",
                "n = NoiseBlender P=[{0.3,0.7,1.1}] Seed=[1, 2]",
                "wn = SFEvaluate Points=[{0.3,0.7,1.1}] ScalarField=n.1");
            // Field by field: x² + 2y - z gives 1 + 4 - 3 = 2 and 4 + 2 - 0.5 = 5.5, then x + y
            // gives 3 and -1.
            Assert.Equal(new[] { "2", "5.5", "3", "-1" }, definition.Items("we"));
            // At (2, 2, 2): 8 + 1 = 9 and 2 + 2 + 2 = 6.
            Assert.Equal(new[] { "9", "6" }, definition.Items("wq"));
            // At x = 2.5, power 1 weighs the samples 1/2.5 and 1/7.5, so (10 x 0.133)/0.533 = 2.5;
            // power 2 weighs them 0.16 and 0.0178, so 0.178/0.178 = 1.
            Assert.Equal(new[] { "2.5", "1" }, definition.Items("wi"));
            Assert.Equal(new[] { "2.5", "1" }, definition.Items("wd"));
            var noise = definition.Items("n");
            // The two seeds must differ, and evaluating each field at the same point must give the
            // direct component's values.
            Assert.NotEqual(noise[0], noise[1]);
            Assert.Equal(noise, definition.Items("wb"));
            Assert.Equal(noise, definition.Items("wn"));
            // Merge: {0} holds both equations, {1} the inverse distance field of power 1.
            var fields = new Param_GenericObject();
            var equations = definition.Components["e"].Params.Output[0].VolatileData.FlattenData();
            fields.AddVolatileData(new GH_Path(0), equations[0]);
            fields.AddVolatileData(new GH_Path(0), equations[1]);
            fields.AddVolatileData(new GH_Path(1), definition.Components["i"].Params.Output[0].VolatileData.FlattenData()[0]);
            var merge = definition.Components["m"];
            merge.Params.Input[0].RemoveAllSources();
            merge.Params.Input[0].AddSource(fields);
            // The merge is re-solved with its new source, then the evaluator, so that it reads the
            // new merged fields.
            merge.ExpireSolution(true);
            definition.Components["wm"].ExpireSolution(true);
            // Summed per branch at (2.5, 0, 0): the equations give 6.25 and 2.5, together 8.75,
            // and the power-1 field gives 2.5.
            Assert.Equal(new[] { "8.75", "2.5" }, definition.Items("wm"));
        }

        [Fact]
        public void FastNoiseLiteOnMeshInvertsItsScalarField()
        {
            var definition = Host.Run(
                "s = MeshSphereIcosahedronPrecisionComponent Radius=5",
                "f = MeshFastNoiseLite Mesh=s.0 I=[false, true] F=0.3",
                "w = SFEvaluate Points=[{1.3,2.7,0.4}, {5.5,-3.2,8}] ScalarField=f.2");
            var values = definition.Items("w").Select(double.Parse).ToArray();
            // A nonzero first value keeps the sign checks meaningful; items 2 and 3 are the
            // inverted field at the same two points.
            Assert.NotEqual(0, values[0]);
            Assert.Equal(-values[0], values[2]);
            Assert.Equal(-values[1], values[3]);
        }
    }
}
