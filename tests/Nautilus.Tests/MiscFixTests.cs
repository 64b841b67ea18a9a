using System.Drawing;
using System.IO;
using System.Linq;
using Rhino.Geometry;
using Xunit;

namespace Nautilus.Tests
{
    public class MiscFixTests
    {
        // A pyramid on the square (0,0,0)-(10,10,0), apex (5,5,10).
        private static readonly string Pyramid = Host.Obj("misc-pyramid", "v 0 0 0\nv 10 0 0\nv 10 10 0\nv 0 10 0\nv 5 5 10\nf 1 4 3 2\nf 1 2 5\nf 2 3 5\nf 3 4 5\nf 4 1 5\n");

        [Fact]
        public void ReactionDiffusionRunsEveryIteration()
        {
            var d = Host.Run("m = " + Pyramid, "r = ReactionDiffusion Mesh=m.0 N=[1, 2]");
            // One step: on the seeded vertex (A = B = 1, no A gradient) A += -A B² + F (1 - A) = 0; two steps differ.
            var a = Host.Get<double>(d, "r", 1);
            Assert.Equal(new[] { 1.0, 0, 1, 1, 1 }, a.Take(5));
            Assert.NotEqual(a.Take(5), a.Skip(5));
        }

        [Fact]
        public void GradientNotLinearBlendsBySmoothstep()
        {
            var png = Path.Combine(Path.GetTempPath(), "nautilus-misc-gradient.png");
            using (var bitmap = new Bitmap(2, 2))
            {
                foreach (var (x, y) in new[] { (0, 0), (1, 0), (0, 1), (1, 1) }) bitmap.SetPixel(x, y, x == 0 ? Color.Black : Color.White);
                bitmap.Save(png);
            }
            var d = Host.Run("g = GradientFromObjectComponent Image=\"" + png + "\" Number=2 Linear=false", "e = GradientEvaluate Gradient=g.1 Weights=[0.25]",
                "l = GradientFromObjectComponent Image=\"" + png + "\" Number=2", "f = GradientEvaluate Gradient=l.1 Weights=[0.25]");
            // Black to white at 0.25: 255 (3 t² - 2 t³) = 39.8 against 255 t = 63.8.
            Assert.Equal(new[] { "255,40,40,40" }, d.Items("e"));
            Assert.Equal(new[] { "255,64,64,64" }, d.Items("f"));
        }

        [Fact]
        public void UnrollMeshKeepsTheStartOnACutEdge()
        {
            var d = Host.Run("m = " + Pyramid, "u = UnrollMesh M=m.0 C=[polyline({5,0,0},{5,2.5,5})]");
            // The curve lies on the front face from the base edge: its length, sqrt(2.5² + 5²), whole once unrolled.
            Assert.Equal(5.5902, Host.Get<Curve>(d, "u", 2).Single().GetLength(), 4);
        }
    }
}
