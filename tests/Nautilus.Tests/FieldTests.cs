/*
 * Runs small Grasshopper definitions through Host.Run and checks scalar fields, vector fields,
 * noise fields and domain warps against values worked out by hand. Each Run string names a
 * component, its type and its inputs; "name.k" wires in output k of an earlier component. Results
 * are read back as display strings with definition.Items, as field vectors sampled with At, or as
 * runtime messages. Each test builds one definition and reads all of its outputs.
 */
using System;
using System.Linq;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Types;
using NautilusHost;
using Rhino.Geometry;
using Xunit;

namespace Nautilus.Tests
{
    public class FieldTests
    {
        /// <summary>
        /// Takes output 0 of the named component, which must hold exactly one GH_Field, and samples
        /// that field's vector at (x, y, z).
        /// </summary>
        private static Vector3d At(Definition definition, string name, double x, double y, double z)
        {
            // Single throws when the output is empty or holds several items, so a component that
            // produced no field fails the test here.
            var field = (GH_Field)definition.Components[name].Params.Output[0].VolatileData.FlattenData().Single();
            return field.TensorAt(new Point3d(x, y, z));
        }

        /// <summary>
        /// Gives the component's error messages, which the tests match by substring with
        /// Assert.Contains.
        /// </summary>
        private static string Error(Definition definition, string name) => definition.Messages(name, GH_RuntimeMessageLevel.Error);

        [Fact]
        public void ScalarFieldsFromEquationsNumbersAndWeightsEvaluateAtPoints()
        {
            // Worked values: x*x + 2*y - z is 1 + 4 - 3 = 2 at {1,2,3} and 4 + 2 - 0.5 = 5.5 at
            // {-2,1,0.5}. The string "x+y+z" and the number 2.5 are passed straight in as scalar
            // fields. Merging e with itself gives 4 and 11, double each value. Items("q") lists 7
            // and 1, the equation at the two points, and field q.1 gives 9 at {2,2,2}, that is
            // 2*2*2 + 1.
            var definition = Host.Run(
                "e = SFFromEquation Equation=\"x*x + 2*y - z\"",
                "w = SFEvaluate Points=[{1,2,3}, {-2,1,0.5}] ScalarField=e.0",
                "t = SFEvaluate Points=[{1,2,3}] ScalarField=\"x+y+z\"",
                "n = SFEvaluate Points=[{1,2,3}] ScalarField=2.5",
                "m = MergeScalar SFs=[e.0, e.0]",
                "wm = SFEvaluate Points=[{1,2,3}, {-2,1,0.5}] ScalarField=m.0",
                "i = InvDistNumSF Pr=[{0,0,0}, {10,0,0}] Wr=[0, 10] Pw=1",
                "wi = SFEvaluate Points=[{2.5,0,0}, {20,0,0}, {10,0,0}] ScalarField=i.0",
                "ib = InvDistNumSF Pr=[{0,0,0}, {10,0,0}] Wr=[0]",
                "q = WeightsOnPointsFromEquation P=[{1,2,3}, {0,0,0}] Eq=\"x*y*z + 1\"",
                "wq = SFEvaluate Points=[{2,2,2}] ScalarField=q.1",
                "bad = SFFromEquation Equation=\"x + (y\"",
                "badq = WeightsOnPointsFromEquation P=[{1,2,3}] Eq=\"x + w\"");
            Assert.Equal(new[] { "2", "5.5" }, definition.Items("w"));
            Assert.Equal(new[] { "6" }, definition.Items("t"));
            Assert.Equal(new[] { "2.5" }, definition.Items("n"));
            Assert.Equal(new[] { "4", "11" }, definition.Items("wm"));
            // Power 1 at {2.5,0,0}: weights 1/2.5 and 1/7.5 give (0*0.4 + 10*0.1333) / 0.5333 =
            // 2.5. At {20,0,0} the weights are 1/20 and 1/10, giving 6.666666667. At {10,0,0},
            // which is a sample point, the result is its weight, 10.
            Assert.Equal(new[] { "2.5", "6.666666667", "10" }, definition.Items("wi"));
            Assert.Contains("same number of points", Error(definition, "ib"));
            Assert.Equal(new[] { "7", "1" }, definition.Items("q"));
            Assert.Equal(new[] { "9" }, definition.Items("wq"));
            Assert.Contains("could not be read", Error(definition, "bad"));
            Assert.Contains("uses w", Error(definition, "badq"));
        }

        [Fact]
        public void VectorFieldFromEquationsGivesLengthDivergenceCurlAndMovesWithATransform()
        {
            // The field (y, -x, z) has length 5 at {3,4,0} and 3 at {1,2,2}, divergence 0 + 0 + 1
            // = 1, and curl (0, 0, -1 - 1) = (0, 0, -2). The translated field read at {13,5,0}
            // gives the value of x at {3,5,0}, which is (3,0,0). The gradient of x*x + y*y*y at
            // {1,1,0} is (2, 3, 0).
            var definition = Host.Run(
                "f = FieldFromEquation Ex=\"y\" Ey=\"-x\" Ez=\"z\"",
                "l = VFlength VF=f.0",
                "wl = SFEvaluate Points=[{3,4,0}, {1,2,2}] ScalarField=l.0",
                "d = Divergence VF=f.0",
                "wd = SFEvaluate Points=[{3,4,0}] ScalarField=d.0",
                "c = Curl Field=f.0",
                "x = FieldFromEquation Ex=\"x\" Ey=\"0\" Ez=\"0\"",
                "t = FieldTransform Field=x.0 T=translation({10,0,0})",
                "r = FieldTransform Field=x.0 T=rotation(1.5707963267949)",
                "e = SFFromEquation Equation=\"x*x + y*y*y\"",
                "g = SFGradient SF=e.0",
                "gb = SFGradient SF=\"x\"",
                "db = Divergence VF=3",
                "fb = FieldFromEquation Ex=\"y\" Ey=\"-x\" Ez=\"w\"");
            Assert.Equal(new[] { "5", "3" }, definition.Items("wl"));
            // The divergence is compared to 6 places only, so it need not be exact.
            Assert.Equal(1, double.Parse(definition.Items("wd").Single()), 6);
            Assert.True((At(definition, "c", 1, 2, 3) - new Vector3d(0, 0, -2)).Length < 1e-6);
            Assert.True((At(definition, "t", 13, 5, 0) - new Vector3d(3, 0, 0)).Length < 1e-9);
            Assert.True((At(definition, "r", 0, 2, 0) - new Vector3d(0, 2, 0)).Length < 1e-9);
            Assert.True((At(definition, "g", 1, 1, 0) - new Vector3d(2, 3, 0)).Length < 1e-3);
            Assert.Contains("Not possible to transform object", Error(definition, "gb"));
            Assert.Contains("Input is not a valid Field.", Error(definition, "db"));
            Assert.Contains("uses w", Error(definition, "fb"));
        }

        [Fact]
        public void InverseDistanceWeightingFieldsInterpolateVectors()
        {
            // With power 2 at {2,0,0} the squared distances are 4 and 64, so the weights 1/4 and
            // 1/64 normalise to 16/17 and 1/17. With D=3 only the first point counts at x = 2, and
            // none counts at x = 5, which gives zero. At {5,5,0} the three points of b are equally
            // far away, so their vectors are averaged.
            var definition = Host.Run(
                "i = InvWeightField Pr=[{0,0,0}, {10,0,0}] Vr=[{1,0,0}, {0,1,0}] Pw=2",
                "m = InvWeightField Pr=[{0,0,0}, {10,0,0}] Vr=[{1,0,0}, {0,1,0}] Pw=2 D=3",
                "b = InvWeightFieldFast Pr=[{0,0,0}, {10,0,0}, {0,10,0}] Vr=[{1,0,0}, {0,1,0}, {0,0,3}] Pw=2 S=0.5",
                "ib = InvWeightField Pr=[{0,0,0}, {10,0,0}] Vr=[{1,0,0}]",
                "bb = InvWeightFieldFast Pr=[{0,0,0}] Vr=[{1,0,0}, {0,1,0}]");
            Assert.True((At(definition, "i", 2, 0, 0) - new Vector3d(16, 1, 0) / 17).Length < 1e-9);
            Assert.Equal(new Vector3d(0.5, 0.5, 0), At(definition, "i", 5, 0, 0));
            Assert.Equal(new Vector3d(1, 0, 0), At(definition, "m", 2, 0, 0));
            Assert.Equal(Vector3d.Zero, At(definition, "m", 5, 0, 0));
            Assert.True((At(definition, "b", 5, 5, 0) - new Vector3d(1, 1, 3) / 3).Length < 1e-9);
            Assert.True((At(definition, "b", 0, 10, 0) - new Vector3d(0, 0, 3)).Length < 1e-9);
            // A count mismatch in InvWeightField is only a warning, but in InvWeightFieldFast it
            // is an error.
            Assert.Contains("same number of points", definition.Messages("ib", GH_RuntimeMessageLevel.Warning));
            Assert.Contains("same number of points", Error(definition, "bb"));
        }

        [Fact]
        public void NoiseFieldsAreCurlsGradientsAndSteppedDirections()
        {
            // Later checks: the 2D curl noise is flat and does not change with z; the
            // perpendicular field with a quarter turn equals (Y, -X) of that curl; the divergence
            // of the 3D curl noise and the curl of the gradient noise stay within 1e-4 of zero.
            var definition = Host.Run(
                "n = NoiseField2DComponent Scale=0.3 Details=2 Step=0.001",
                "o = NoiseField2DOneDiredctionComponent Scale=0.3 Time=0.5 Details=1 Roughness=0.5 Coeff=1",
                "p = NoiseFieldPerp2DComponent Scale=0.3 Details=2 Step=0.001 Rotation=1.5707963267949 Srot=0",
                "c = NoiseField3DComponent Scale=0.2 Details=1 Roughness=0.5 Step=0.001 Seed=3",
                "s = NoiseField3dSteppedComponent Scale=0.2 Details=1 Roughness=0.5 Angle=0.785398163397448",
                "g = FieldPerlinGradientComponent Scale=0.2 Details=1 Roughness=0.5 Step=0.001 Seed=3",
                "dc = Divergence VF=c.0",
                "wdc = SFEvaluate Points=[{0.5,0.5,0.5}, {1.5,2.2,0.3}] ScalarField=dc.0",
                "cg = Curl Field=g.0 Step=0.001");
            var curl2D = At(definition, "n", 1.5, 2.2, 0);
            Assert.True(curl2D.Length > 0.01 && curl2D.Z == 0);
            Assert.Equal(curl2D, At(definition, "n", 1.5, 2.2, 7));
            Assert.Equal(1, At(definition, "o", 1.5, 2.2, 0).Length, 9);
            Assert.True((At(definition, "p", 1.5, 2.2, 0) - new Vector3d(curl2D.Y, -curl2D.X, 0)).Length < 1e-9);
            Assert.All(definition.Items("wdc"), d => Assert.True(Math.Abs(double.Parse(d)) < 1e-4));
            Assert.True(At(definition, "c", 1.5, 2.2, 0.3).Length > 0.01);
            var stepped = At(definition, "s", 1.5, 2.2, 0.3);
            // Dividing the azimuth by a 45-degree step should give a whole number when the stepped
            // field snaps its direction to multiples of the Angle input.
            var azimuth = Math.Atan2(stepped.Y, stepped.X) / (Math.PI / 4);
            Assert.Equal(Math.Round(azimuth), azimuth, 9);
            Assert.True(At(definition, "g", 1.5, 2.2, 0.3).Length > 0.01);
            Assert.True(At(definition, "cg", 1.5, 2.2, 0.3).Length < 1e-4);
        }

        [Fact]
        public void NormalFieldFollowsTheMeshNormalScaledByTheFalloff()
        {
            // Run with no object, the component only warns; the mesh is then wired in by hand and
            // only this component is collected and computed again.
            var definition = Host.Run("n = VectorFieldFromObjectNormalComponent aS=0 aA=0 3=\"1/(1+x)\"");
            Assert.Contains("Objects failed to collect data", definition.Messages("n", GH_RuntimeMessageLevel.Warning));
            // A 20 x 20 square in z = 0 whose vertices run counter-clockwise seen from +Z, so its
            // normal is +Z.
            var mesh = new Mesh();
            mesh.Vertices.Add(-10, -10, 0);
            mesh.Vertices.Add(10, -10, 0);
            mesh.Vertices.Add(10, 10, 0);
            mesh.Vertices.Add(-10, 10, 0);
            mesh.Faces.AddFace(0, 1, 2, 3);
            var literal = new Param_GenericObject();
            literal.AddVolatileData(new GH_Path(0), mesh);
            var component = definition.Components["n"];
            component.Params.Input[0].AddSource(literal);
            component.CollectData();
            component.ComputeData();
            // At {1,2,2} the distance to the square is 2, so the falloff 1/(1+x) scales the normal
            // to 1/3. The Func on output 1 gives 1/(1+1) = 0.5 at {-3,4,-1}, one unit below the
            // square, and its vector still points along +Z.
            Assert.Equal(new Vector3d(0, 0, 1.0 / 3), At(definition, "n", 1, 2, 2));
            var agnostic = (Func<Point3d, Vector3d>)((GH_ObjectWrapper)component.Params.Output[1].VolatileData.FlattenData().Single()).Value;
            Assert.Equal(new Vector3d(0, 0, 0.5), agnostic(new Point3d(-3, 4, -1)));
        }

        [Fact]
        public void FastNoiseLiteAndBlenderNoisesGiveScalarFieldsGradientsAndWarps()
        {
            var definition = Host.Run(
                "s = FastNoiseLiteSF N=3 F=0.2 Seed=5",
                "ws = SFEvaluate Points=[{0,0,0}, {1.3,2.7,0.4}, {5.5,-3.2,8}] ScalarField=s.0",
                "b = NoiseBlenderSF S=0.5 D=2 R=0.5 Seed=1",
                "wb = SFEvaluate Points=[{0,0,0}, {1.3,2.7,0.4}, {5.5,-3.2,8}] ScalarField=b.0",
                "f = FNLTF N=3 F=0.2 S=5 DW=0",
                "fz = FNLTF N=3 F=0.2 S=5 DW=1 Aw=0",
                "fw = FNLTF N=3 F=0.2 S=5 DW=1 Aw=2 Sw=7 Fw=0.2",
                "g = SFGradient SF=s.0",
                "d = DomainWarp P=[{1.3,2.7,0.4}, {5.5,-3.2,8}] DW=1 Aw=2 Sw=7 Fw=0.2",
                "w = DomainWarpField DW=1 Aw=2 Sw=7 Fw=0.2",
                "d0 = DomainWarp P=[{1.3,2.7,0.4}] DW=0",
                "lv = VFlength VF=w.1",
                "dv = Divergence VF=w.1",
                "dg = Divergence VF=w.0",
                "e = SFEvaluate Points=[{5.5,-3.2,8}] ScalarField=lv.0",
                "ed = SFEvaluate Points=[{5.5,-3.2,8}] ScalarField=dv.0",
                "eg = SFEvaluate Points=[{5.5,-3.2,8}] ScalarField=dg.0");
            foreach (var name in new[] { "ws", "wb" })
            {
                var values = definition.Items(name).Select(double.Parse).ToArray();
                // Both noises give 0.5 at the origin, the middle of the [0, 1] range that every
                // value must lie in.
                Assert.Equal(0.5, values[0], 6);
                Assert.All(values, v => Assert.InRange(v, 0, 1));
                Assert.NotEqual(values[1], values[2]);
            }
            // The field is the gradient of the noise, which the scalar field maps from [-1, 1] to [0, 1].
            Assert.True((At(definition, "f", 1.3, 2.7, 0.4) * 0.5 - At(definition, "g", 1.3, 2.7, 0.4)).Length < 1e-4);
            // A domain warp moves the points where that same noise is read: with no amplitude nothing moves.
            Assert.Equal(At(definition, "f", 1.3, 2.7, 0.4), At(definition, "fz", 1.3, 2.7, 0.4));
            Assert.NotEqual(At(definition, "f", 1.3, 2.7, 0.4), At(definition, "fw", 1.3, 2.7, 0.4));
            var moves = definition.Items("d", 1);
            // The second displacement reported by DomainWarp equals the DomainWarpField vector at
            // that same point, {5.5,-3.2,8}.
            Assert.Equal(moves[1], GH_Convert.Describe(At(definition, "w", 5.5, -3.2, 8)));
            Assert.NotEqual("{0, 0, 0}", moves[0]);
            // Output 1 of the warp field has, at this point, the same length and the same
            // divergence as output 0.
            Assert.Equal(At(definition, "w", 5.5, -3.2, 8).Length, double.Parse(definition.Items("e").Single()), 9);
            Assert.Equal(definition.Items("eg"), definition.Items("ed"));
            // With DW=0 the point comes back unchanged, and its displacement is zero.
            Assert.Equal(new[] { "{1.3, 2.7, 0.4}" }, definition.Items("d0"));
            Assert.Equal(new[] { "{0, 0, 0}" }, definition.Items("d0", 1));
        }
    }
}
