using System;
using System.Linq;
using Rhino.Geometry;
using Xunit;

namespace Nautilus.Tests
{
    public class IsoSplitTests
    {
        /// <summary>
        /// Quads are split along the A-C diagonal into two triangles. The sum is rounded to 9
        /// places so that areas like 21.0 compare exactly despite float error.
        /// </summary>
        private static double Area(Mesh m) => Math.Round(m.Faces.Sum(f => Vector3d.CrossProduct(m.Vertices[f.B] - m.Vertices[f.A], m.Vertices[f.C] - m.Vertices[f.A]).Length / 2
            + (f.IsQuad ? Vector3d.CrossProduct(m.Vertices[f.C] - m.Vertices[f.A], m.Vertices[f.D] - m.Vertices[f.A]).Length / 2 : 0)), 9);

        /// <summary>
        /// An edge with exactly one face is naked, so a closed mesh gives 0.
        /// </summary>
        private static int Naked(Mesh m) => Enumerable.Range(0, m.TopologyEdges.Count).Count(e => m.TopologyEdges.GetConnectedFaces(e).Length == 1);

        [Fact]
        public void TetrahedralCapsStayOnTheBox()
        {
            // z on a 3 x 3 x 3 box: below 0.25 closed by the iso plane, the bottom (9 each) and the sides' 0.25 band (3); above: 9 + 9 + 33
            var box = "Box=polyline({0,0,0},{3,3,3}) NX=3 NY=3 NZ=3 Iso=0.25 Merge=true Type=1 Capping=[1, 2]";
            var d = Host.Run("h = IsoMesh " + box + " Values=[0,0,0,0,0,0,0,0,0,1.5,1.5,1.5,1.5,1.5,1.5,1.5,1.5,1.5,3,3,3,3,3,3,3,3,3]", "s = IsoMeshSF " + box + " ScalarField=\"z\"");
            foreach (var meshes in new[] { Host.Get<Mesh>(d, "h"), Host.Get<Mesh>(d, "s") })
            {
                // Each run is expected to give two meshes: the 21 below the iso level first, then
                // the 51 above it.
                Assert.Equal(new[] { 21.0, 51.0 }, meshes.Select(Area));
                Assert.Equal(0.25, meshes[0].Vertices.Max(p => p.Z), 9);
                Assert.All(meshes, m => Assert.True(m.IsClosed));
            }
        }

        [Fact]
        public void SplitOnEdgesLeavesTheUsedEdgesOpen()
        {
            // a 2 x 2 grid of unit quads, its inner edges used (border edges never open): each face keeps its half-size square and its
            // two border strips (0.1875 each), with 6 naked edges; none used, the grid stays whole with its 8 border edges naked
            var flags = " R=0.5 BE=[" + string.Join(", ", Enumerable.Repeat("{0}", 12)) + "]";
            // OBJ face indices are 1-based: four unit quads over a 3 x 3 grid of vertices.
            var d = Host.Run("m = " + Host.Obj("isosplit-grid", "v 0 0 0\nv 1 0 0\nv 2 0 0\nv 0 1 0\nv 1 1 0\nv 2 1 0\nv 0 2 0\nv 1 2 0\nv 2 2 0\nf 1 2 5 4\nf 2 3 6 5\nf 4 5 8 7\nf 5 6 9 8\n"),
                "s = MeshSplitOnEdgeComponent Mesh=m.0" + string.Format(flags, "true"), "n = MeshSplitOnEdgeComponent Mesh=m.0" + string.Format(flags, "false"));
            Assert.Equal((2.5, 24), (Area(Host.Get<Mesh>(d, "s").Single()), Naked(Host.Get<Mesh>(d, "s").Single())));
            Assert.Equal((4.0, 8), (Area(Host.Get<Mesh>(d, "n").Single()), Naked(Host.Get<Mesh>(d, "n").Single())));
        }
    }
}
