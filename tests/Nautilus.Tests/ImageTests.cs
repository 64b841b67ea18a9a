/*
 * Checks the image and colour components: images turned into meshes and back, colours and points
 * written as image files, tiles, averages, ASCII, CMYK, silhouettes, PDF pages, gradients, mesh
 * colouring, UV coordinates, zebra stripes and thinning. Png writes small images to the temporary
 * folder, and each test passes their quoted paths in definition lines run through Host.Run. Value
 * reads one output item unwrapped. Colors and Pixels turn mesh vertex colours and saved image
 * files into strings, so expectations can be written as plain text.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using NautilusHost;
using Rhino.Geometry;
using Xunit;

namespace Nautilus.Tests
{
    public class ImageTests
    {
        // A PNG in the temporary folder, pixels row after row from the top left.
        private static string Png(int width, params Color[] pixels)
        {
            // The height is the pixel count divided by the width, so callers pass whole rows.
            using (var bitmap = new Bitmap(width, pixels.Length / width))
            {
                for (var i = 0; i < pixels.Length; i++)
                {
                    bitmap.SetPixel(i % width, i / width, pixels[i]);
                }
                // A fresh GUID name gives each call its own file, so images never overwrite one
                // another.
                var path = Path.Combine(Path.GetTempPath(), "nautilus-test-" + Guid.NewGuid().ToString("N") + ".png");
                bitmap.Save(path);
                // The path comes back already quoted for use in a definition line.
                return "\"" + path + "\"";
            }
        }

        private static T Value<T>(Definition definition, string name, int output = 0, int item = 0)
        {
            // Picks one item from the flattened output by index; an index past the end throws.
            var goo = definition.Components[name].Params.Output[output].VolatileData.FlattenData()[item];
            return (T)goo.ScriptVariable();
        }

        /// <summary>
        /// Only R, G and B are kept, so alpha never affects a comparison.
        /// </summary>
        private static string[] Colors(Mesh mesh) => mesh.VertexColors.Select(c => c.R + "," + c.G + "," + c.B).ToArray();

        private static string Pixels(string path)
        {
            using (var bitmap = new Bitmap(path))
            {
                // Formats the image as "WxH: " followed by each pixel's R,G,B, row by row from the
                // top left.
                return bitmap.Width + "x" + bitmap.Height + ": " + string.Join(" ", Enumerable.Range(0, bitmap.Width * bitmap.Height)
                    .Select(i => bitmap.GetPixel(i % bitmap.Width, i / bitmap.Width)).Select(c => c.R + "," + c.G + "," + c.B));
            }
        }

        /// <summary>
        /// A 2 by 2 image: red and lime on the top row, blue and white below.
        /// </summary>
        private static readonly string Rgbw = Png(2, Color.Red, Color.Lime, Color.Blue, Color.White);

        [Fact]
        public void ImagesBecomeMeshesAndBack()
        {
            var definition = Host.Run(
                "v = ImageFromObjectComponent Image=" + Rgbw,
                "f = ImageFromObjectComponent Image=" + Rgbw + " 1=false",
                "o = ImageFromObjectComponentObsolete 0=" + Rgbw,
                "l = ImageFromObjectLimitSizeComponent Image=" + Rgbw + " MaxWidth=5 MaxHeight=3",
                "k = ImageFromObjectLimitSizeComponent Image=" + Rgbw + " MaxWidth=5 MaxHeight=3 UpScale=false",
                "a = AverageColor Image=v.1",
                "b = AverageColor Image=f.1",
                "s = SqMeshImg 0=v.1",
                "e = AverageColor Image=\"/no/such.png\"");
            var mesh = Value<Mesh>(definition, "v", 1);
            // Vertex colours follow the pixel order of the image.
            Assert.Equal(new[] { "255,0,0", "0,255,0", "0,0,255", "255,255,255" }, Colors(mesh));
            // The top left pixel becomes the vertex at y = 1, so image rows run downward in y.
            Assert.Equal(new Point3d(0, 1, 0), (Point3d)mesh.Vertices[0]);
            // With input 1 false, each of the four pixels gets its own quad of four vertices,
            // giving 16 vertices.
            Assert.Equal("Mesh (16 vertices, 4 faces)", definition.Items("f", 1).Single());
            Assert.Equal("Mesh (4 vertices, 1 faces)", definition.Items("o", 1).Single());
            // Limited to 5 by 3, the 2 by 2 image is scaled up to 3 by 3; with UpScale=false it
            // stays 2 by 2.
            Assert.Equal(new[] { "3", "3", "2", "2" }, new[] { definition.Items("l", 3)[0], definition.Items("l", 4)[0], definition.Items("k", 3)[0], definition.Items("k", 4)[0] });
            // Averaging red, lime, blue and white gives 510 / 4 = 127.5 per channel, which comes
            // out as 128.
            Assert.Equal("255,128,128,128", definition.Items("a").Single());
            Assert.Equal("255,128,128,128", definition.Items("b").Single());
            // Turning the mesh back into an image restores the original four pixels.
            Assert.Equal("2x2: 255,0,0 0,255,0 0,0,255 255,255,255", Pixels(definition.Items("s").Single()));
            Assert.Contains("does not exist", definition.Messages("e", GH_RuntimeMessageLevel.Error));
        }

        [Fact]
        public void ColorsAndPointsBecomeImageFiles()
        {
            var definition = Host.Run(
                "s = ColImg Colors=[\"255,0,0\", \"0,0,255\", \"black\", \"white\"]",
                "b = ColorsToOnePixelImageComponent1 Colors=[\"red\", \"0,0,0\", \"255,255,255\"] Width=false",
                "p = SquareImageFromPointsComponent 0=[{-1,-1,-1}, {1,1,1}, {0,0,0}, {1,-1,0}]",
                "n = ColImg Colors=[\"red\", \"red\"]");
            // Four colours give a 2 by 2 image, filled row by row.
            Assert.Equal("2x2: 255,0,0 0,0,255 0,0,0 255,255,255", Pixels(definition.Items("s").Single()));
            // Width=false lays the three colours out as a column, 1 by 3.
            Assert.Equal("1x3: 255,0,0 0,0,0 255,255,255", Pixels(definition.Items("b").Single()));
            // Each point is mapped from -1..1 to 0..255 per channel: -1 gives 0, 0 gives 128 and 1
            // gives 255, so {1,-1,0} gives 255,0,128.
            Assert.Equal("2x2: 0,0,0 255,255,255 128,128,128 255,0,128", Pixels(definition.Items("p").Single()));
            Assert.StartsWith(Path.GetTempPath(), definition.Items("s").Single());
            // Two colours give no image at all.
            Assert.Empty(definition.Items("n"));
        }

        [Fact]
        public void AverageTilesAndAsciiOfAnImage()
        {
            // A 3 by 2 image whose left column is black and whose other pixels are white.
            var wide = Png(3, Color.Black, Color.White, Color.White, Color.Black, Color.White, Color.White);
            var definition = Host.Run(
                "t = TilesFromImageComponent1 Image=" + wide + " TileW=2 TileH=2",
                "a = AverageColor Image=" + wide,
                "c = Pict2AsciiComponent I=" + wide + " Pixels=3 Steps=false",
                "e = Pict2AsciiComponent I=12");
            // With 2 by 2 tiles, the width of 3 leaves a second tile one pixel wide.
            Assert.Equal(new[] { new Size(2, 2), new Size(1, 2) }, Enumerable.Range(0, 2).Select(i => Value<Image>(definition, "t", 0, i).Size));
            // Two black and four white pixels average to 4 × 255 / 6 = 170.
            Assert.Equal("255,170,170,170", definition.Items("a").Single());
            // Black pixels print as @ and white pixels as spaces, one text line per image row.
            Assert.Equal("@  \n@  \n", definition.Items("c").Single().Replace("\r", ""));
            Assert.Equal("{0, 1, 0}", definition.Items("c", 1)[0]);
            Assert.Contains("not an image", definition.Messages("e", GH_RuntimeMessageLevel.Error));
        }

        [Fact]
        public void CmykOfColors()
        {
            var definition = Host.Run(
                "c = RgbToCmykComponent Colors=[\"255,0,0\", \"0,0,0\", \"128,128,255\"]",
                "r = RgbToCmykComponent Colors=[\"255,0,0\"] Revert=true ScaleCMYK=100",
                "g = RgbToCmykGreyColorComponent Colors=[\"255,0,0\", \"0,0,0\"]");
            // Output 0 is cyan: 0 for red and black, and 1 - 128/255 = 0.4980392157 for
            // 128,128,255, whose black part is 0.
            Assert.Equal(new[] { "0", "0", "0.4980392157" }, definition.Items("c", 0));
            Assert.Equal(new[] { "1", "0", "0.4980392157" }, definition.Items("c", 1));
            // Output 3 is black, which is 1 only for the colour 0,0,0.
            Assert.Equal(new[] { "0", "1", "0" }, definition.Items("c", 3));
            // With Revert, each value is 1 minus the usual one, scaled to 100: red's C, M, Y, K of
            // 0, 1, 1, 0 become 100, 0, 0, 100.
            Assert.Equal(new[] { "100", "0", "0", "100" }, Enumerable.Range(0, 4).Select(i => definition.Items("r", i).Single()));
            // Grey colours are 255 × (1 - value): red's magenta of 1 gives black, and black's
            // magenta of 0 gives white.
            Assert.Equal(new[] { "255,0,0,0", "255,255,255,255" }, definition.Items("g", 1));
            // For the black channel it runs the other way: red has K = 0 and shows white, black
            // has K = 1 and shows black.
            Assert.Equal(new[] { "255,255,255,255", "255,0,0,0" }, definition.Items("g", 3));
        }

        [Fact]
        public void SilhouetteOfCurves()
        {
            // Two nested closed squares with fill colour 0,0,255, drawn into a 100 by 50 image.
            var definition = Host.Run(
                "s = CurvesToSilhouetteComponent Curves=[polyline({0,0,0},{10,0,0},{10,10,0},{0,10,0},{0,0,0}), polyline({2,2,0},{8,2,0},{8,8,0},{2,8,0},{2,2,0})] 2=\"0,0,255\" 5=100 6=50 7=5",
                "o = CurvesToSilhouetteComponent Curves=[polyline({0,0,0},{10,0,0})] 5=100 6=50 7=0 8=3");
            var image = (Bitmap)Value<Image>(definition, "s");
            Assert.Equal(new Size(100, 50), image.Size);
            // The margin above the shape stays white.
            Assert.Equal(Color.White.ToArgb(), image.GetPixel(50, 2).ToArgb());
            // The band between the outer and inner squares is filled blue, while the hole inside
            // the inner square stays white.
            Assert.Equal(Color.Blue.ToArgb(), image.GetPixel(33, 25).ToArgb());
            Assert.Equal(Color.White.ToArgb(), image.GetPixel(50, 25).ToArgb());
            // A single open line is drawn in red through the image centre.
            Assert.Equal(Color.Red.ToArgb(), ((Bitmap)Value<Image>(definition, "o")).GetPixel(50, 25).ToArgb());
        }

        [Fact]
        public void ImagesGoToPdfPages()
        {
            var pdf = Path.Combine(Path.GetTempPath(), "nautilus-test.pdf");
            var definition = Host.Run(
                "p = ImagesToPdfComponent1 Image=[" + string.Join(", ", Enumerable.Repeat(Rgbw, 5)) + "] Captions=[\"a\"] FilePath=\"" + pdf + "\" Calc=true",
                "e = ImagesToPdfComponent1 Image=[\"/no/such.png\"] Captions=[\"a\"] FilePath=\"" + pdf + "\" Calc=true");
            Assert.Equal("True", definition.Items("p").Single());
            // The PDF's page tree counts two pages for the five images.
            Assert.Contains("/Count 2", File.ReadAllText(pdf));
            // A missing file leaves no usable image, so the component warns instead of writing.
            Assert.Contains("No valid images", definition.Messages("e", GH_RuntimeMessageLevel.Warning));
        }

        [Fact]
        public void GradientFromAnImageEvaluated()
        {
            var definition = Host.Run(
                "g = GradientFromObjectComponent Image=" + Png(2, Color.Black, Color.White, Color.Black, Color.White) + " Number=3",
                "e = GradientEvaluate Gradient=g.1 Weights=[0, 0.25, 1]",
                "n = GradientEvaluate Weights=[0.5]");
            Assert.Equal(new[] { "255,0,0,0", "255,128,128,128", "255,255,255,255" }, definition.Items("g", 3));
            // A weight of 0.25 lies halfway between black at 0 and grey 128 at 0.5, so it gives
            // 64.
            Assert.Equal(new[] { "255,0,0,0", "255,64,64,64", "255,255,255,255" }, definition.Items("e"));
            // Without a gradient input the component warns that it failed to collect data.
            Assert.Contains("failed to collect data", definition.Messages("n", GH_RuntimeMessageLevel.Warning));
        }

        [Fact]
        public void MeshVerticesColored()
        {
            // A 3 by 3 black image gives a mesh of nine vertices to colour.
            var grid = Png(3, Enumerable.Repeat(Color.Black, 9).ToArray());
            var definition = Host.Run(
                "m = ImageFromObjectComponent Image=" + grid,
                "r = ColorMeshRandomComponent Mesh=m.1 Seed=2",
                "g = ColorMeshGradiantComponent Mesh=m.1 N=1",
                "w = ColorMeshWeightsComponent Mesh=m.1 R=[0, 0.5, 1] B=[1]",
                "k = ColorMeshWeightsComponent Mesh=m.1 G=[0.2]",
                "d = ColorMeshReactionDiffusionComponent Mesh=m.1 Limit=0.5 Seed=3",
                "x = ColorMeshVertexDeformationComponent Mesh=m.1 Strech=[0.25, 0.75, 1, 1, 1, 1.5, 2, 3, 1] maxC=0.5 nMin=1 nMax=1 maxE=2",
                "p = ColorMeshVertexDeformationComponent Mesh=m.1 Strech=[-50, 0, 30, 0, 0, 0, 0, 0, 0] Ratio=false Scheme=1",
                "e = ColorMeshVertexDeformationComponent Mesh=m.1 Strech=[1, 2]");
            // Every random colour has channels that add up to exactly 255.
            Assert.All(Value<Mesh>(definition, "r").VertexColors, c => Assert.Equal(255, c.R + c.G + c.B));
            Assert.Equal(new[] { "0,0,0", "128,128,128", "255,255,255" }, Colors(Value<Mesh>(definition, "g")).Take(3));
            // The R list gives 0, 128 and 255 and repeats its last value for the fourth vertex;
            // B=[1] gives 255 throughout, and the missing G list gives 128.
            Assert.Equal(new[] { "0,128,255", "128,128,255", "255,128,255", "255,128,255" }, Colors(Value<Mesh>(definition, "w")).Take(4));
            // A single G weight of 0.2 gives 0.2 × 255 = 51 in every channel.
            Assert.Equal("51,51,51", Colors(Value<Mesh>(definition, "k"))[8]);
            var diffusion = Colors(Value<Mesh>(definition, "d"));
            // Reaction-diffusion leaves each vertex yellow or red, with at least one yellow.
            Assert.All(diffusion, c => Assert.True(c == "255,255,0" || c == "255,0,0"));
            Assert.Contains("255,255,0", diffusion);
            // Stretch 1 is green. Values between maxC = 0.5 and 1 blend toward blue, and values
            // between 1 and maxE = 2 blend toward red. So 0.75 gives 0,128,128 and 1.5 gives
            // 128,128,0, while 0.25 and 3 fall beyond the limits and stay pure blue and pure red.
            Assert.Equal(new[] { "0,0,255", "0,128,128", "0,255,0", "0,255,0", "0,255,0", "128,128,0", "255,0,0", "255,0,0", "0,255,0" }, Colors(Value<Mesh>(definition, "x")));
            // With Ratio=false and Scheme=1, -50 gives blue, 0 gives white and 30 gives
            // 255,139,139.
            Assert.Equal(new[] { "0,0,255", "255,255,255", "255,139,139" }, Colors(Value<Mesh>(definition, "p")).Take(3));
            // Two stretch values for nine vertices is an error.
            Assert.Contains("Not the same number", definition.Messages("e", GH_RuntimeMessageLevel.Error));
        }

        [Fact]
        public void MeshWeightsColoredByAGradient()
        {
            var definition = Host.Run(
                "m = ImageFromObjectComponent Image=" + Rgbw,
                "g = GradientFromObjectComponent Image=" + Png(2, Color.Black, Color.White, Color.Black, Color.White) + " Number=2",
                "c = ColorMeshVertexWeightWithGradientComponent Mesh=m.1 Weight=[10, 11, 12, 13] Gradient=g.1",
                "e = ColorMeshVertexWeightWithGradientComponent Mesh=m.1 Weight=[1, 2]");
            Assert.Equal(new[] { "0,0,0", "85,85,85", "170,170,170", "255,255,255" }, Colors(Value<Mesh>(definition, "c")));
            // Two weights for four vertices only warns here.
            Assert.Contains("Not the same number", definition.Messages("e", GH_RuntimeMessageLevel.Warning));
        }

        [Fact]
        public void DualMeshFacesTakeTheColorOfTheirVertex()
        {
            var definition = Host.Run(
                "m = ImageFromObjectComponent Image=" + Png(3, Color.Red, Color.Red, Color.Red, Color.Red, Color.Blue, Color.Red, Color.Red, Color.Red, Color.Red),
                "d = ColorDualMeshComponent Mesh=m.1",
                "p = ColorDualMeshComponent Mesh=m.1 Colors=[\"lime\", \"white\"]");
            var dual = Value<Mesh>(definition, "d");
            // The dual of the 3 by 3 vertex grid has 25 faces, five of them quads.
            Assert.Equal(25, dual.Faces.Count);
            Assert.Equal(5, dual.Faces.QuadCount);
            var blue = Enumerable.Range(0, dual.Faces.Count).Where(f => dual.VertexColors[dual.Faces[f].A] == Color.FromArgb(0, 0, 255)).ToList();
            // The single blue face is the one around the centre vertex, at {1,1,0}.
            Assert.Equal(new Point3d(1, 1, 0), dual.Faces.GetFaceCenter(blue.Single()));
            // Without Colors, the remark says the mesh vertex colours are used.
            Assert.Contains("mesh vertices will be used", definition.Messages("d", GH_RuntimeMessageLevel.Remark));
            Assert.Contains("pattern added", definition.Messages("p", GH_RuntimeMessageLevel.Remark));
        }

        [Fact]
        public void ObjectsColoredAsMeshes()
        {
            var definition = Host.Run(
                "m = ImageFromObjectComponent Image=" + Rgbw,
                "c = ColorObjectsComponent Objects=[m.1, {0,0,0}, polyline({0,0,0},{1,0,0})] Radius=0.5 Seed=4");
            var meshes = Enumerable.Range(0, 3).Select(i => Value<Mesh>(definition, "c", 0, i)).ToList();
            // The input mesh keeps its four vertices.
            Assert.Equal(4, meshes[0].Vertices.Count);
            // Each result mesh carries exactly one colour.
            Assert.All(meshes, m => Assert.Single(m.VertexColors.Distinct()));
            // The point becomes a mesh about 2 × Radius = 1 wide.
            Assert.InRange(meshes[1].GetBoundingBox(true).Diagonal.X, 0.9, 1.01);
        }

        [Fact]
        public void UvCoordinatesAddedReadAndColorsRemoved()
        {
            var definition = Host.Run(
                "m = ImageFromObjectComponent Image=" + Rgbw,
                "p = MeshAddUVCoordinateComponent1 Mesh=m.1 PtUV=[{0,0,0}, {0.5,0,0}, {0,1,0}, {1,1,0}]",
                "w = MeshAddWeightAsUVComponent Mesh=m.1 Wv=[0.5, 0.25, 1, 2, 3]",
                "u = MeshUVComponent Mesh=p.0",
                "v = MeshUVComponent Mesh=w.0",
                "e = MeshUVComponent Mesh=m.1",
                "n = MeshRemoveColorComponent Mesh=m.1");
            Assert.Equal(new[] { "0", "0.5", "0", "1" }, definition.Items("u", 1));
            // Output 2 of the weight-as-UV mesh holds the first four weights, one per vertex.
            Assert.Equal(new[] { "0.5", "0.25", "1", "2" }, definition.Items("v", 2));
            Assert.Contains("must be the same", definition.Messages("w", GH_RuntimeMessageLevel.Error));
            // A mesh with no texture coordinates is an error for MeshUVComponent.
            Assert.Equal("Mesh has no textures coordinates", definition.Messages("e", GH_RuntimeMessageLevel.Error));
            // Removing colours leaves the vertex colour list empty.
            Assert.Empty(Value<Mesh>(definition, "n").VertexColors);
        }

        [Fact]
        public void ZebraStripesFromReflectedView()
        {
            var definition = Host.Run(
                "z = ZebraTubeComponent Points=[{0,0,0}, {5,0,0}, {0,5,0}] Normals=[{0,0,1}, {0,0,1}, {1,0,0}] Ns=4",
                "m = ImageFromObjectComponent Image=" + Rgbw,
                "n = MeshRemoveColorComponent Mesh=m.1",
                "g = ZebraTubeGhComponent Mesh=n.0 PoV={0.5,0.5,10} NS=2 C2=\"0,0,255\"", "h = ZebraTubeGhComponent Mesh=n.0 PoV={0.5,0.5,10} NS=2 C2=\"0,0,255\"");
            Assert.Equal("0", definition.Items("z")[0]);
            Assert.Equal(0.5738, double.Parse(definition.Items("z")[2], System.Globalization.CultureInfo.InvariantCulture), 4);
            // C2 colours the second and third vertices blue; the others stay white.
            Assert.Equal(new[] { "255,255,255", "0,0,255", "0,0,255", "255,255,255" }, Colors(Value<Mesh>(definition, "g")));
            // A second one on the same mesh colours its own copy.
            Assert.Equal(Colors(Value<Mesh>(definition, "g")), Colors(Value<Mesh>(definition, "h")));
        }

        // A white image with a black bar of 16 x 3 pixels (rows 3 to 5) and a black square ring 8 pixels wide, 2 thick.
        private static string Shapes(bool ring)
        {
            var width = ring ? 12 : 20;
            var height = ring ? 12 : 9;
            return Png(width, Enumerable.Range(0, width * height).Select(i =>
            {
                int x = i % width, y = i / width;
                // The bar covers x 2 to 17 and y 3 to 5. The ring is the square x, y 2 to 9 minus
                // the inner square 4 to 7, which leaves it 2 pixels thick.
                var on = ring ? x >= 2 && x <= 9 && y >= 2 && y <= 9 && !(x >= 4 && x <= 7 && y >= 4 && y <= 7) : x >= 2 && x <= 17 && y >= 3 && y <= 5;
                return on ? Color.Black : Color.White;
            }).ToArray());
        }

        [Fact]
        public void ImagesThinnedToSkeletons()
        {
            string bar = Shapes(false), ring = Shapes(true);
            var definition = Host.Run(
                "a = ImageThinner1Component Image=" + bar,
                "b = ImageThinner2Component Image=" + ring,
                "c = ImageThinner3Component1 Image=" + ring + " Reverse=true",
                "d = ImageThinner3Component1 Image=" + bar + " Reverse=true",
                "e = ImageThinnerOldnComponent Image=" + bar + " Prunning=2",
                "f = ImageThinner1Component Image=\"/no/such.png\"");
            // Thinning the bar leaves its middle row y = 4, points x = 3 to 15, 13 in all.
            Assert.Equal(Enumerable.Range(3, 13).Select(x => "{" + x + ", 4, 0}"), definition.Items("a", 2));
            // Output 1 holds 12 items, one fewer than the 13 points.
            Assert.Equal(12, definition.Items("a", 1).Length);
            // The pixel {9,4} lies on the skeleton and stays black in the thinned image.
            Assert.Equal(Color.Black.ToArgb(), ((Bitmap)Value<Image>(definition, "a")).GetPixel(9, 4).ToArgb());
            // The ring thins to 21 points, and output 1 has the same count.
            Assert.Equal(21, definition.Items("b", 2).Length);
            Assert.Equal(definition.Items("b", 2).Length, definition.Items("b", 1).Length);
            // Reverse on the ring gives one closed polyline of length 24, a square of side 6
            // starting and ending at {3,9,0}.
            Assert.Equal("PolylineCurve (closed, length 24, from {3, 9, 0} to {3, 9, 0})", definition.Items("c", 1).Single());
            // Reverse on the bar gives one open polyline along y = 4 from x = 3 to 15, length 12.
            Assert.Equal("PolylineCurve (open, length 12, from {3, 4, 0} to {15, 4, 0})", definition.Items("d", 1).Single());
            // With Reverse, the skeleton pixel {9,4} comes out white.
            Assert.Equal(Color.White.ToArgb(), ((Bitmap)Value<Image>(definition, "d")).GetPixel(9, 4).ToArgb());
            // Pruning by 2 keeps the middle row point {9,4} and none of row 5.
            Assert.Contains("{9, 4, 0}", definition.Items("e", 2));
            Assert.DoesNotContain("{9, 5, 0}", definition.Items("e", 2));
            // A missing file is an error.
            Assert.Contains("does not exist", definition.Messages("f", GH_RuntimeMessageLevel.Error));
        }

        [Fact]
        public void UvCoordinatesFoundAndCopied()
        {
            var definition = Host.Run(
                "m = ImageFromObjectComponent Image=" + Rgbw,
                "u = MeshAddUVCoordinateComponent1 Mesh=m.1 PtUV=[{0,0.5,0}, {1,0.5,0}, {0,0,0}, {1,0,0}]",
                "p = MeshUV_CoordinatesComponent Muv=u.0 P=[{0.5,0.5,3}, {0.25,1,0}, {2,0,0}]",
                "c = UVfromMeshToMeshComponentObsolete MfromUV=u.0 Mto=m.1",
                "s = UVfromMeshToMeshesComponent MfromUV=u.0 Mto=m.1",
                "n = ImageFromObjectComponent Image=" + Png(3, Enumerable.Repeat(Color.Red, 9).ToArray()),
                "x = UVfromMeshToMeshesComponent MfromUV=u.0 Mto=n.1 L=0.5 UV={0.75,0.25,0}",
                "t = MeshUVToPointsComponent Muv=u.0 N=2",
                "e = UVfromMeshToMeshComponentObsolete MfromUV=m.1 Mto=m.1");
            // So {0.5,0.5,3} maps to {0.5,0.25,0} with z dropped, {0.25,1,0} to {0.25,0.5,0}, and
            // {2,0,0} to the corner {1,0,0}.
            Assert.Equal(new[] { "{0.5, 0.25, 0}", "{0.25, 0.5, 0}", "{1, 0, 0}" }, definition.Items("p"));
            // The obsolete copy keeps the v values in vertex order: 0.5 for the top row, 0 for the
            // bottom.
            Assert.Equal(new[] { 0.5f, 0.5f, 0f, 0f }, Value<Mesh>(definition, "c").TextureCoordinates.Select(t => t.Y));
            // The multi-mesh copy holds the same v values, compared after sorting.
            Assert.Equal(new[] { 0f, 0f, 0.5f, 0.5f }, Value<Mesh>(definition, "s").TextureCoordinates.Select(t => t.Y).OrderBy(y => y));
            // Copying onto the 3 by 3 mesh with L=0.5 and a fixed UV gives two meshes.
            Assert.Equal(2, definition.Items("x").Length);
            // Every texture coordinate of the second mesh is the given UV {0.75,0.25}.
            Assert.All(Value<Mesh>(definition, "x", 0, 1).TextureCoordinates, t => Assert.Equal(new Point2f(0.75f, 0.25f), t));
            // Output 0 lays the mesh out in u,v space, so the first vertex sits at its UV {0,0.5}.
            Assert.Equal(new Point3d(0, 0.5, 0), (Point3d)Value<Mesh>(definition, "t", 0).Vertices[0]);
            // N=2 samples the UV square in quarters, giving points at u = 0.25 and 0.75 and v = 1
            // and 0.5.
            Assert.Equal(new[] { "0.25,1,0", "0.75,1,0", "0.25,0.5,0", "0.75,0.5,0" }, Value<Mesh>(definition, "t", 1).Vertices.Select(v => v.X + "," + v.Y + "," + v.Z));
            // A mesh with no UVs cannot be the source, so the component reports an error.
            Assert.Equal("Mesh has no textures coordinates", definition.Messages("e", GH_RuntimeMessageLevel.Error));
        }
    }
}
