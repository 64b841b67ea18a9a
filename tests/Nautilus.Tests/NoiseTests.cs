using System;
using System.Drawing;
using System.Linq;
using Grasshopper.GUI.Gradient;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Graphs;
using Grasshopper.Kernel.Special;
using NautilusHost;
using Rhino.Geometry;
using Xunit;

namespace Nautilus.Tests
{
    public class NoiseTests
    {
        private static object[] Values(Definition definition, string name, int output = 0)
        {
            return definition.Components[name].Params.Output[output].VolatileData.FlattenData().Select(g => g.ScriptVariable()).ToArray();
        }

        private static double[] Numbers(Definition definition, string name, int output = 0) => Values(definition, name, output).Cast<double>().ToArray();

        private class Half : IGH_Graph
        {
            public double ValueAt(double t) => t / 2;
        }

        [Theory]
        [InlineData("Saw", new[] { 0, 0.5, -0.5, -1 })]
        [InlineData("InvSaw", new[] { 0, -0.5, 0.5, 1 })]
        [InlineData("Square", new[] { 1.0, 1, -1, -1 })]
        [InlineData("ZigZag", new[] { 0.0, 1, -1, 0 })]
        public void PeriodicFunctionsFollowTheSine(string component, double[] expected)
        {
            var definition = Host.Run("f = " + component + " X=[0.000001, 1.5707963267948966, -1.5707963267948966, 3.141592653589793]");
            Assert.Equal(expected, Numbers(definition, "f"), new Tolerance(1e-5));
            var function = (Func<double, double>)Values(definition, "f", 1).Single();
            Assert.Equal(expected, new[] { 0.000001, Math.PI / 2, -Math.PI / 2, Math.PI }.Select(function), new Tolerance(1e-5));
        }

        [Fact]
        public void EquationIsEvaluatedOnLongestList()
        {
            var definition = Host.Run(
                "e = Equation x=[0, 1, 2] y=[3] Eq=\"sqr(y) + max(x; 1) + si(x > 1; 10; 0) + sin(z)\"",
                "b = Equation x=[1] Eq=\"sin(x +\"");
            Assert.Equal(new[] { 10.0, 10, 21 }, Numbers(definition, "e"));
            Assert.Contains("could not be read", definition.Messages("b", GH_RuntimeMessageLevel.Error));
        }

        [Fact]
        public void AgnosticFunctionsComeFromTextCurvesNumbersFunctionsAndGraphMappers()
        {
            var definition = Host.Run(
                "z = ZigZag X=[0]",
                "t = EvalFunc 0=\"x*x + 1\" X=[0, 2]",
                "c = EvalFunc 0=polyline({0,0,0},{2,4,0},{4,0,0}) X=[-1, 1, 3] N=3",
                "f = EvalFunc 0=z.1 X=[1.5707963267948966]",
                "o = ObjEqn obj={1,2,3}",
                "n = EvalFunc 0=o.0 X=[7]",
                "g = EvalFunc X=[0.5, 3]",
                "b = ObjEqn obj=\"x +\"");
            Assert.Equal(new[] { 1.0, 5 }, Numbers(definition, "t"));
            Assert.Equal(new[] { 0.0, 2, 2 }, Numbers(definition, "c"));
            Assert.Equal("{1, 2, 0}", definition.Items("c", 1)[1]);
            Assert.Equal(1, Numbers(definition, "f").Single(), 9);
            Assert.Equal(1, Numbers(definition, "n").Single());
            Assert.Contains("could not be read", definition.Messages("b", GH_RuntimeMessageLevel.Error));

            var mapper = new GH_GraphMapper { Graph = new Half() };
            mapper.SetPersistentData(2.0);
            mapper.CollectData();
            var g = definition.Components["g"];
            g.Params.Input[0].AddSource(mapper);
            g.ExpireSolution(true);
            Assert.Equal(new[] { 0.25, 1.5 }, Numbers(definition, "g"));
        }

        [Fact]
        public void FastNoiseLiteVanishesOnThePerlinLatticeAndColoursThroughTheGradient()
        {
            var definition = Host.Run(
                "p = FastNoiseLite P=[{0,0,0},{2,4,-6},{1,0.6,0.2},{0.4,1.4,3}] N=3 F=0.5 I=true",
                "c = FastNoiseLite P=[{0.1,0.1,0.1},{0.2,0.3,0.1},{4,4,4}] N=0 F=0.5 C=0 J=0",
                "m = FastNoiseLite P=[{0,0,0}] Gr=3");
            var noise = Numbers(definition, "p");
            Assert.Equal(0, noise[0], 6);
            Assert.Equal(0, noise[1], 6);
            Assert.All(noise, v => Assert.InRange(v, -1, 1));
            Assert.NotEqual(0, noise[2], 3);
            var field = (Func<Point3d, double>)Values(definition, "p", 2).Single();
            Assert.Equal(noise[3], field(new Point3d(0.4, 1.4, 3)), 6);
            var cells = Numbers(definition, "c");
            Assert.Equal(cells[0], cells[1]);
            Assert.NotEqual(cells[0], cells[2]);
            Assert.Equal(Color.FromArgb(94, 58, 30), Values(definition, "m", 1).Single());

            var control = new GH_GradientControl { Gradient = new GH_Gradient(new[] { 0.0, 1.0 }, new[] { Color.Red, Color.Blue }) };
            definition.Document.AddObject(control, false);
            var p = definition.Components["p"];
            p.Params.Input[14].AddSource(control.Params.Output[0]);
            p.ExpireSolution(true);
            var colours = Values(definition, "p", 1).Cast<Color>().ToList();
            Assert.Equal(Color.Red.ToArgb(), colours[Array.IndexOf(noise, noise.Min())].ToArgb());
            Assert.Equal(Color.Blue.ToArgb(), colours[Array.IndexOf(noise, noise.Max())].ToArgb());
        }

        [Fact]
        public void BlenderNoiseIsHalfOnTheLatticeAndFollowsItsSeed()
        {
            var definition = Host.Run(
                "n = NoiseBlender P=[{0,0,0},{1,2,3},{0.5,-0.2,4}] S=0.5 D=2.5 R=0.7",
                "s = NoiseBlender P=[{1,2,3}] S=0.5 D=2.5 R=0.7 Seed=2",
                "l = Noise1D X=[0, 0.3, 5] T=0 D=3",
                "k = Noise1D X=[0.3, 5] T=1.5 D=3");
            var noise = Numbers(definition, "n");
            Assert.Equal(0.5, noise[0]);
            Assert.All(noise, v => Assert.InRange(v, 0, 1));
            Assert.NotEqual(noise[1], noise[2]);
            Assert.NotEqual(noise[1], Numbers(definition, "s").Single());
            var field = (Func<Point3d, double>)Values(definition, "n", 1).Single();
            Assert.Equal(noise[2], field(new Point3d(0.5, -0.2, 4)));
            var line = Numbers(definition, "l");
            Assert.Equal(0.5, line[0]);
            Assert.All(line, v => Assert.InRange(v, 0, 1));
            Assert.NotEqual(line.Skip(1), Numbers(definition, "k"));
        }

        private class Tolerance : System.Collections.Generic.IEqualityComparer<double>
        {
            private readonly double tolerance;

            public Tolerance(double tolerance) => this.tolerance = tolerance;

            public bool Equals(double a, double b) => Math.Abs(a - b) <= tolerance;

            public int GetHashCode(double value) => 0;
        }
    }
}
