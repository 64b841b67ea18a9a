/*
 * Tests clustering, inscribed-rectangle surfaces, image meshes, test models and isosurfaces.
 * Squares writes an n x n unit grid as OBJ and returns the ReadOBJ line for "m". Grid samples a
 * function on 9 x 9 x 9 points and returns the Box, size and Values parameters for an IsoMesh
 * line. Volume and Area turn the meshes that Meshes reads back into numbers for the assertions.
 */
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
        /// <summary>
        /// Flattens one output of the named component into meshes; Cast throws on any non-mesh
        /// item.
        /// </summary>
        private static Mesh[] Meshes(NautilusHost.Definition definition, string name, int output = 0)
        {
            return definition.Components[name].Params.Output[output].VolatileData.FlattenData().Cast<GH_Mesh>().Select(g => g.Value).ToArray();
        }

        /// <summary>
        /// Returns the file path, not a component line, so it can also place a file where another
        /// component will look for it.
        /// </summary>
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
                // Each quad is split along A–C into two triangles whose corners are taken as
                // vectors from the origin.
                var corners = (f.IsQuad ? new[] { f.A, f.B, f.C, f.A, f.C, f.D } : new[] { f.A, f.B, f.C }).Select(v => (Vector3d)(Point3d)mesh.Vertices[v]).ToArray();
                for (var t = 0; t < corners.Length; t += 3)
                {
                    // Adds the signed tetrahedron from the origin to each triangle: a·(b×c)/6.
                    volume += corners[t] * Vector3d.CrossProduct(corners[t + 1], corners[t + 2]) / 6;
                }
            }
            return volume;
        }

        // Values of f on a 9 x 9 x 9 grid over [-2, 2]^3, x varying fastest.
        private static string Grid(Func<double, double, double, double> f)
        {
            // Because i is the innermost loop, x varies fastest; i/2 - 2 steps -2, -1.5, …, 2 in 9
            // values.
            var values = from k in Enumerable.Range(0, 9) from j in Enumerable.Range(0, 9) from i in Enumerable.Range(0, 9) select f(i / 2.0 - 2, j / 2.0 - 2, k / 2.0 - 2);
            // The "R" format with the invariant culture writes each value so it parses back
            // exactly, always with a dot as the decimal separator.
            return "Box=polyline({-2,-2,-2},{2,2,2}) NX=9 NY=9 NZ=9 Values=[" + string.Join(",", values.Select(v => v.ToString("R", CultureInfo.InvariantCulture))) + "]";
        }

        // An n x n grid of unit quads in XY.
        private static string Squares(int n)
        {
            // Vertex (i, j) is the j*(n+1)+i-th line; OBJ counts from 1.
            var v = from j in Enumerable.Range(0, n + 1) from i in Enumerable.Range(0, n + 1) select "v " + i + " " + j + " 0\n";
            // The quad a, a+1, a+n+2, a+n+1 runs counter-clockwise when seen from +Z; for n = 6
            // the first face is 1 2 9 8.
            var f = from j in Enumerable.Range(0, n) from i in Enumerable.Range(0, n) let a = j * (n + 1) + i + 1 select "f " + a + " " + (a + 1) + " " + (a + n + 2) + " " + (a + n + 1) + "\n";
            return "m = ReadOBJ FlipYZ=false FileName=\"" + Obj("squares" + n + ".obj", string.Concat(v.Concat(f))) + "\"";
        }

        private static double Area(Mesh mesh) => mesh.Faces.Sum(f => 0.5 * Vector3d.CrossProduct((Point3d)mesh.Vertices[f.B] - (Point3d)mesh.Vertices[f.A], (Point3d)mesh.Vertices[f.C] - (Point3d)mesh.Vertices[f.A]).Length
            + (f.IsQuad ? 0.5 * Vector3d.CrossProduct((Point3d)mesh.Vertices[f.C] - (Point3d)mesh.Vertices[f.A], (Point3d)mesh.Vertices[f.D] - (Point3d)mesh.Vertices[f.A]).Length : 0));

        [Fact]
        public void ClustersGrowRingByRingFromTheirSeeds()
        {
            // The seeds are the centres of the two opposite corner squares of the 6 x 6 grid.
            var d = Host.Run(Squares(6), "c = ClusterMesh Mesh=m.0 Seeds=[{0.5,0.5,0},{5.5,5.5,0}] RowsNumber=[2, 10]");
            // two rings around a corner square: the 6 squares with i + j <= 2; ten rings share the grid, the first
            // cluster taking the diagonal
            Assert.Equal(new[] { 6, 6, 21, 15 }, Meshes(d, "c", 1).Select(m => m.Faces.Count));
            // Output 0 holds lines between face centres, including one from the first seed's
            // square to its neighbour along x.
            Assert.Contains("Line {0.5, 0.5, 0} to {1.5, 0.5, 0}", d.Items("c"));
        }

        [Fact]
        public void PuzzleClustersCoverTheMeshAndKeepTheFrameApart()
        {
            // Both components share three corner seeds, RowsNumber=2 and Seed=1.
            var seeds = " Seeds=[{0.5,0.5,0},{5.5,5.5,0},{5.5,0.5,0}] RowsNumber=2 Seed=1";
            var d = Host.Run(Squares(6), "e = ClusterMeshExt Mesh=m.0" + seeds + " Limit=[3, 20] Border=[true, false]", "s = SmoothClusters Mesh=m.0" + seeds + " Limit=3 Border=true Level=1");
            // Output 1 holds one material index per face; the first 36 belong to the run with
            // Limit 3 and a border.
            var materials = d.Items("e", 1).Select(int.Parse).ToArray();
            // three pieces of 3 faces or more; without the border the 20 frame squares are one piece, the inner 16 another
            Assert.Equal(3, materials.Take(36).Distinct().Count());
            Assert.All(materials.Take(36).GroupBy(m => m), g => Assert.True(g.Count() >= 3));
            Assert.Equal(new[] { 20, 16 }, Meshes(d, "e").Skip(3).Select(m => m.Faces.Count));
            // Counted as four faces per square, the SmoothClusters meshes and the third
            // ClusterMeshExt piece together cover the 36 squares exactly once.
            Assert.Equal(36 * 4, Meshes(d, "s").Sum(m => m.Faces.Count) + Meshes(d, "e")[2].Faces.Count * 4);
            Assert.Contains("Licence < 1", d.Messages("s", GH_RuntimeMessageLevel.Error));
        }

        [Fact]
        public void InscribedRectangleSurfaceMeetsItselfAboveTheRectangleCentre()
        {
            var rectangle = "polyline({0,0,0},{4,0,0},{4,2,0},{0,2,0},{0,0,0})";
            // Three distance types with Pow=0 over 12 divisions of a 4 x 2 rectangle.
            var d = Host.Run("r = InsRect PlanarCurve=" + rectangle + " DistType=[0, 1, 3] Pow=0 nDiv=12");
            var up = Meshes(d, "r");
            // 12 points: 12 on the curve and 66 pairs; both diagonals end above (2, 1) at their length
            Assert.Equal((78, 78, 144), (up[0].Vertices.Count, up[0].Faces.Count, Meshes(d, "r", 2)[0].Vertices.Count));
            // Each diagonal has length √(4² + 2²) = √20.
            Assert.Equal(2, up[0].Vertices.Count(v => ((Point3d)v).DistanceTo(new Point3d(2, 1, Math.Sqrt(20))) < 1e-5));
            // The second distance type gives 6 = 4 + 2 for the diagonals, the sum of their x and y
            // extents.
            Assert.Equal(2, up[1].Vertices.Count(v => ((Point3d)v).DistanceTo(new Point3d(2, 1, 6)) < 1e-5));
            // a Minkowski power of 0 is taken as 2
            Assert.Equal(up[0].Vertices.Select(v => v.Z), up[2].Vertices.Select(v => v.Z));
            // Output 1 goes down to -√20, the mirror image of the upper surface.
            Assert.Equal(-Math.Sqrt(20), Meshes(d, "r", 1)[0].Vertices.Min(v => v.Z), 5);
        }

        [Fact]
        public void ImageGivesOneColouredSquareAPixel()
        {
            var path = Path.Combine(Path.GetTempPath(), "nautilus-mesh2.png");
            // A 3 x 2 image whose only coloured pixel is the top-right one, at column 2 and row 0.
            using (var bitmap = new System.Drawing.Bitmap(3, 2))
            {
                bitmap.SetPixel(2, 0, System.Drawing.Color.Red);
                bitmap.Save(path, System.Drawing.Imaging.ImageFormat.Png);
            }
            // The second path does not exist, which triggers the error checked below.
            var d = Host.Run("i = IMGf I=[\"" + path + "\", \"" + path + ".none\"]");
            var mesh = Meshes(d, "i").Single();
            // Six pixels with four unshared corners each give 24 vertices.
            Assert.Equal((24, 6), (mesh.Vertices.Count, mesh.Faces.Count));
            // the red pixel is the top right one: the square around (2, 1)
            var red = Enumerable.Range(0, 24).Where(v => mesh.VertexColors[v].ToArgb() == System.Drawing.Color.Red.ToArgb()).Select(v => (Point3d)mesh.Vertices[v]);
            // The centre of the red square's corners is (2, 1): image row 0 becomes the upper row
            // of the mesh.
            Assert.Equal(new Point3d(2, 1, 0), new Point3d(red.Average(p => p.X), red.Average(p => p.Y), 0));
            Assert.Contains("does not exist", d.Messages("i", GH_RuntimeMessageLevel.Error));
        }

        [Fact]
        public void TestModelIsReadFromTheTemporaryFolderWithoutDownloading()
        {
            // suzanne.obj (item 20) already in the temporary folder; nothing is downloaded when Download is false
            Obj("suzanne.obj", "v 0 0 0\nv 1 0 0\nv 1 0 1\nv 0 2 0\nf 1 2 3\nf 1 2 4\n");
            // Item 30 is out of range and raises an error, while item 20 is still read.
            var d = Host.Run("t = TestModels Item=[20, 30] FlipYZ=true Download=false");
            var mesh = Meshes(d, "t").Single();
            Assert.Equal(2, mesh.Faces.Count);
            // FlipYZ=true turns the file's (0, 2, 0) into (0, 0, 2).
            Assert.Equal(new Point3d(0, 0, 2), (Point3d)mesh.Vertices[3]);
            // Output 1 gives the path of the file that was used.
            Assert.EndsWith("suzanne.obj", d.Items("t", 1)[0]);
            Assert.Contains("out of range", d.Messages("t", GH_RuntimeMessageLevel.Error));
        }

        [Fact]
        public void FastIsosurfaceEnclosesASphereAndCapsAHalfSpace()
        {
            // The signed distance to a sphere of radius 1.5 centred on the origin.
            var sphere = Grid((x, y, z) => Math.Sqrt(x * x + y * y + z * z) - 1.5);
            // "h" samples the plane z with Iso=0.25 and caps it. "e" declares NX=10, which does
            // not match 729 values.
            var d = Host.Run("s = IsoMesh " + sphere + " Type=[0, 1, 2] Merge=true", "h = IsoMesh " + Grid((x, y, z) => z) + " Iso=0.25 Merge=true Type=[0, 1, 2] Capping=1",
                "e = IsoMesh " + Grid((x, y, z) => z) + " NX=10");
            foreach (var mesh in Meshes(d, "s"))
            {
                Assert.True(mesh.IsClosed);
                // The volume must fall between 85% and 100% of the exact sphere volume, 4/3·π·1.5³
                // ≈ 14.14.
                Assert.InRange(Volume(mesh), 0.85 * 4 / 3.0 * Math.PI * 1.5 * 1.5 * 1.5, 4 / 3.0 * Math.PI * 1.5 * 1.5 * 1.5);
                Assert.All(mesh.Vertices, v => Assert.InRange(((Point3d)v).DistanceTo(Point3d.Origin), 1.3, 1.55));
            }
            // the region below z = 0.25 closed by caps on the box: a 4 x 4 x 2.25 block (surface nets round it off), faces looking out
            var block = Meshes(d, "h");
            // 4 × 4 × 2.25 = 36.
            Assert.Equal(new[] { 36.0, 36.0 }, block.Take(2).Select(m => Math.Round(Volume(m), 6)));
            Assert.True(block[2].IsClosed);
            Assert.InRange(Volume(block[2]), 35, 36);
            // 729 = 9³, the number of values actually given.
            Assert.Contains("(729)", d.Messages("e", GH_RuntimeMessageLevel.Error));
        }

        [Fact]
        public void ScalarFieldIsosurfaceSplitsTheBoxSides()
        {
            // 9 samples per axis over the 4-unit cube around the origin.
            var box = "Box=polyline({-2,-2,-2},{2,2,2}) NX=9 NY=9 NZ=9 Merge=true Type=0";
            // Iso=2.25 on x²+y²+z² is the sphere of radius 1.5.
            var d = Host.Run("s = IsoMeshSF " + box + " ScalarField=\"x*x+y*y+z*z\" Iso=2.25", "h = IsoMeshSF " + box + " ScalarField=\"z\" Iso=0.25 Capping=1");
            Assert.True(Meshes(d, "s")[0].IsClosed);
            Assert.All(Meshes(d, "s")[0].Vertices, v => Assert.InRange(((Point3d)v).DistanceTo(Point3d.Origin), 1.3, 1.55));
            // The sphere lies wholly inside the box, so output 1 has no area and output 2 covers
            // all six 4 x 4 sides: 6 × 16 = 96.
            Assert.Equal((0.0, 96.0), (Area(Meshes(d, "s", 1)[0]), Math.Round(Area(Meshes(d, "s", 2)[0]), 6)));
            // below z = 0.25: the bottom and 2.25 of each side, the rest above
            Assert.Equal(36, Volume(Meshes(d, "h")[0]), 6);
            // The lower part is 16 for the bottom plus 4 × 4 × 2.25 = 36 for the sides, giving 52;
            // the upper part is 16 + 4 × 4 × 1.75 = 44.
            Assert.Equal((52.0, 44.0), (Math.Round(Area(Meshes(d, "h", 1)[0]), 6), Math.Round(Area(Meshes(d, "h", 2)[0]), 6)));
        }
    }
}
