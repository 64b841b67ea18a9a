using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;
using Xunit;

namespace Nautilus.Tests
{
    public class MeshMoreTests
    {
        private static Mesh[] Meshes(NautilusHost.Definition definition, string name, int output = 0)
        {
            return definition.Components[name].Params.Output[output].VolatileData.FlattenData().Cast<GH_Mesh>().Select(g => g.Value).ToArray();
        }

        private static string Obj(string name, string text)
        {
            var path = Path.Combine(Path.GetTempPath(), name);
            File.WriteAllText(path, text);
            return path;
        }

        // Signed volume enclosed by the faces (positive when they look outwards).
        private static double Volume(Mesh mesh)
        {
            var volume = 0.0;
            foreach (var f in mesh.Faces)
            {
                var corners = (f.IsQuad ? new[] { f.A, f.B, f.C, f.A, f.C, f.D } : new[] { f.A, f.B, f.C }).Select(v => (Vector3d)(Point3d)mesh.Vertices[v]).ToArray();
                for (var t = 0; t < corners.Length; t += 3)
                {
                    volume += corners[t] * Vector3d.CrossProduct(corners[t + 1], corners[t + 2]) / 6;
                }
            }
            return volume;
        }

        // Values of f on a 9 x 9 x 9 grid over [-2, 2]^3, x varying fastest.
        private static string Grid(Func<double, double, double, double> f)
        {
            var values = from k in Enumerable.Range(0, 9) from j in Enumerable.Range(0, 9) from i in Enumerable.Range(0, 9) select f(i / 2.0 - 2, j / 2.0 - 2, k / 2.0 - 2);
            return "Box=polyline({-2,-2,-2},{2,2,2}) NX=9 NY=9 NZ=9 Values=[" + string.Join(",", values.Select(v => v.ToString("R", CultureInfo.InvariantCulture))) + "]";
        }

        [Fact]
        public void ImageGivesOneColouredSquareAPixel()
        {
            var path = Path.Combine(Path.GetTempPath(), "nautilus-mesh2.png");
            using (var bitmap = new System.Drawing.Bitmap(3, 2))
            {
                bitmap.SetPixel(2, 0, System.Drawing.Color.Red);
                bitmap.Save(path, System.Drawing.Imaging.ImageFormat.Png);
            }
            var d = Host.Run("i = IMGf I=[\"" + path + "\", \"" + path + ".none\"]");
            var mesh = Meshes(d, "i").Single();
            Assert.Equal((24, 6), (mesh.Vertices.Count, mesh.Faces.Count));
            // the red pixel is the top right one: the square around (2, 1)
            var red = Enumerable.Range(0, 24).Where(v => mesh.VertexColors[v].ToArgb() == System.Drawing.Color.Red.ToArgb()).Select(v => (Point3d)mesh.Vertices[v]);
            Assert.Equal(new Point3d(2, 1, 0), new Point3d(red.Average(p => p.X), red.Average(p => p.Y), 0));
            Assert.Contains("does not exist", d.Messages("i", GH_RuntimeMessageLevel.Error));
        }

        [Fact]
        public void TestModelIsReadFromTheTemporaryFolderWithoutDownloading()
        {
            // suzanne.obj (item 20) already in the temporary folder; nothing is downloaded when Download is false
            Obj("suzanne.obj", "v 0 0 0\nv 1 0 0\nv 1 0 1\nv 0 2 0\nf 1 2 3\nf 1 2 4\n");
            var d = Host.Run("t = TestModels Item=[20, 30] FlipYZ=true Download=false");
            var mesh = Meshes(d, "t").Single();
            Assert.Equal(2, mesh.Faces.Count);
            Assert.Equal(new Point3d(0, 0, 2), (Point3d)mesh.Vertices[3]);
            Assert.EndsWith("suzanne.obj", d.Items("t", 1)[0]);
            Assert.Contains("out of range", d.Messages("t", GH_RuntimeMessageLevel.Error));
        }

        [Fact]
        public void FastIsosurfaceEnclosesASphereAndCapsAHalfSpace()
        {
            var sphere = Grid((x, y, z) => Math.Sqrt(x * x + y * y + z * z) - 1.5);
            var d = Host.Run("s = IsoMesh " + sphere + " Type=[0, 1, 2] Merge=true", "h = IsoMesh " + Grid((x, y, z) => z) + " Iso=0.25 Merge=true Type=[0, 1, 2] Capping=1",
                "e = IsoMesh " + Grid((x, y, z) => z) + " NX=10");
            foreach (var mesh in Meshes(d, "s"))
            {
                Assert.True(mesh.IsClosed);
                Assert.InRange(Volume(mesh), 0.85 * 4 / 3.0 * Math.PI * 1.5 * 1.5 * 1.5, 4 / 3.0 * Math.PI * 1.5 * 1.5 * 1.5);
                Assert.All(mesh.Vertices, v => Assert.InRange(((Point3d)v).DistanceTo(Point3d.Origin), 1.3, 1.55));
            }
            // the region below z = 0.25 closed by caps on the box: a 4 x 4 x 2.25 block (surface nets round it off), faces looking out
            var block = Meshes(d, "h");
            Assert.Equal(new[] { 36.0, 36.0 }, block.Take(2).Select(m => Math.Round(Volume(m), 6)));
            Assert.True(block[2].IsClosed);
            Assert.InRange(Volume(block[2]), 35, 36);
            Assert.Contains("(729)", d.Messages("e", GH_RuntimeMessageLevel.Error));
        }
    }
}
