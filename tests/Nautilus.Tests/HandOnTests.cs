/*
 * Checks that components pass what they read or compute on to their outputs. Covered are the
 * rotation input of four noise components, the invert flag of noise and field components, the
 * plane of an oriented box, flow end points, a noise function, a stippling mesh and torus centres.
 * Each test builds one definition through Host.Run and reads outputs by component name and index.
 * At and Field evaluate field and function outputs at the first of the two shared points.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using Grasshopper.Kernel.Types;
using NautilusHost;
using Rhino.Geometry;
using Xunit;

namespace Nautilus.Tests
{
    // Values the components read or compute, handed on to their outputs.
    public class HandOnTests
    {
        /// <summary>
        /// Two test points shared by the noise lines; First repeats the first one so outputs can be
        /// evaluated there.
        /// </summary>
        private const string Points = "[{1.3,2.7,0.4},{5.5,-3.2,8}]";
        private static readonly Point3d First = new Point3d(1.3, 2.7, 0.4);

        /// <summary>
        /// Reads the single field on output 0 and evaluates its tensor at First; Single throws if
        /// the output holds any other number of items.
        /// </summary>
        private static Vector3d At(Definition d, string name) => Host.Get<GH_Field>(d, name).Single().TensorAt(First);

        /// <summary>
        /// Reads output 2 as a point-to-number function and evaluates it at First.
        /// </summary>
        private static double Field(Definition d, string name) => Host.Get<Func<Point3d, double>>(d, name, 2).Single()(First);

        [Fact]
        public void Rotation3dTurnsTheNoiseOfTheFourComponents()
        {
            // For r = 0, 1 and 2 it adds one line of each of the four noise components, all with
            // input 1 = 1 and input 2 = r. Before them comes the OBJ triangle the mesh components
            // run on.
            var d = Host.Run(new[] { "m = " + Host.Obj("hand-on", "v 1.3 2.7 0.4\nv 5.5 -3.2 8\nv 2 1 -4\nf 1 2 3\n") }.Concat(Enumerable.Range(0, 3).SelectMany(r => new[]
            {
                $"p{r} = FastNoiseLite P={Points} 1=1 2={r}", $"f{r} = FNLTF 0=1 1={r} DW=0", $"m{r} = MeshFastNoiseLite Mesh=m.0 1=1 2={r}", $"w{r} = MeshFastNoiseLiteWarp Mesh=m.0 1=1 2={r}"
            })).ToArray());
            foreach (var name in new[] { "p", "m", "w" })
            {
                // FastNoiseLite gives its values on output 0 and the mesh components on output 1;
                // three rotations must give three different first values.
                Assert.Equal(3, Enumerable.Range(0, 3).Select(r => Host.Get<double>(d, name + r, name == "p" ? 0 : 1)[0]).Distinct().Count());
            }
            // The field component is checked by its tensor at First, and again needs three
            // distinct values.
            Assert.Equal(3, Enumerable.Range(0, 3).Select(r => At(d, "f" + r)).Distinct().Count());
        }

        [Fact]
        public void InvertNegatesOrMirrorsEachFieldOutput()
        {
            // Each component appears once plain and once with I=true, so the pairs can be
            // compared.
            var d = Host.Run($"p = FastNoiseLite P={Points} 1=1", $"i = FastNoiseLite P={Points} 1=1 I=true", "s = FastNoiseLiteSF N=1", "t = FastNoiseLiteSF N=1 I=true",
                $"es = SFEvaluate Points={Points} ScalarField=s.0", $"et = SFEvaluate Points={Points} ScalarField=t.0", "f = FNLTF N=1 DW=0", "g = FNLTF N=1 I=true DW=0");
            // Inverting a noise function negates it at the same point.
            Assert.Equal(-Field(d, "p"), Field(d, "i"));
            // The value on output 0 for the first point equals the function on output 2 at that
            // point, to six places.
            Assert.Equal(Host.Get<double>(d, "i")[0], Field(d, "i"), 6);
            // For scalar fields, invert mirrors the value instead: v becomes 1 - v.
            Assert.Equal(Host.Get<double>(d, "es").Select(v => 1 - v), Host.Get<double>(d, "et"));
            // The inverted tensor field is the whole vector negated.
            Assert.Equal(-At(d, "f"), At(d, "g"));
        }

        [Fact]
        public void PlaneEndPointsFunctionAndImageAreHandedOn()
        {
            // A blank 20 by 10 image, saved as PNG for the Stippling line.
            var png = Path.Combine(Path.GetTempPath(), "nautilus-hand-on.png");
            using (var bitmap = new Bitmap(20, 10))
            {
                bitmap.Save(png);
            }
            // The eight corners of a 4 by 2 by 1 box, whose centre is {2,1,0.5}.
            var d = Host.Run("o = \"OBB PCA\" Objects=[{0,0,0},{4,0,0},{4,2,0},{0,2,0},{0,0,1},{4,0,1},{4,2,1},{0,2,1}]",
                "q = " + Host.Obj("hand-on-quad", "v 0 0 0\nv 4 0 0\nv 4 4 0\nv 0 4 0\nf 1 2 3 4\n"),
                "t = MeshFlowTime Mesh=q.0 Vectors=[{0,-1,0},{0,-1,0},{0,-1,0},{0,-1,0}] Points=[{1,3,0},{2,3.5,0},{3,3,0}] Time=1.5",
                "n = Noise1D X=[0.3, 5, 7.2] T=0.5 D=3", "e = EvalFunc 0=n.1 X=[0.3, 5, 7.2]",
                "s = Stippling Image=\"" + png + "\" nPoints=20 maxPixels=10");
            var plane = Host.Get<Plane>(d, "o", 1).Single();
            // The plane on output 1 must be the plane of the box on output 0, with its origin at
            // the box centre.
            Assert.Equal(Host.Get<Box>(d, "o").Single().Plane, plane);
            Assert.Equal(new Point3d(2, 1, 0.5), plane.Origin);
            // Licence level 0: the first two of the three points.
            var ends = Host.Get<Point3d>(d, "t", 1);
            // Output 1 holds the end point of each flow curve, in curve order.
            Assert.Equal(Host.Get<Curve>(d, "t").Select(c => c.PointAtEnd), ends);
            // With every vector {0,-1,0} and Time = 1.5, the start {1,3,0} ends at {1,1.5,0}.
            Assert.True(ends.Length == 2 && ends[0].DistanceTo(new Point3d(1, 1.5, 0)) < 1e-9);
            // Evaluating the function that Noise1D hands on at output 1, at the same X, gives back
            // its own output 0 values.
            Assert.Equal(Host.Get<double>(d, "n"), Host.Get<double>(d, "e"));
            // The 20 by 10 image with maxPixels = 10 gives a mesh of 10 by 5 vertices.
            Assert.Equal(10 * 5, Host.Get<Mesh>(d, "s").Single().Vertices.Count);
        }

        [Fact]
        public void TwistedTorusIsCentredOnItsPlane()
        {
            var d = Host.Run("t = TwistedTorus P=[{10,0,0},{0,5,-2}] N1=8 N2=8");
            var centres = Host.Get<Mesh>(d, "t").Select(m => m.GetBoundingBox(true).Center).ToArray();
            // Each torus mesh is centred on the point of its own plane, checked through the centre
            // of its bounding box.
            Assert.True(centres[0].DistanceTo(new Point3d(10, 0, 0)) < 1e-9 && centres[1].DistanceTo(new Point3d(0, 5, -2)) < 1e-9);
        }
    }
}
