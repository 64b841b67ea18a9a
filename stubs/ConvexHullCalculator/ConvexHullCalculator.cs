// Small replacement for the ConvexHullCalculator library (a 3D convex hull, no namespace), written from the
// plug-in's callers: new ConvexHullCalculator().GenerateHull(points, splitVerts) returns the hull as a mesh of
// outward triangles, or an empty mesh when the points do not span a volume.
// Incremental hull: start from a tetrahedron of extreme points, then each point outside the hull removes the faces
// it sees and is joined to the horizon.
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;

public class ConvexHullCalculator
{
    // splitVerts: each triangle gets its own three vertices (flat shading), else the hull's vertices are shared.
    public Mesh GenerateHull(List<Point3d> points, bool splitVerts)
    {
        var mesh = new Mesh();
        var faces = Hull(points.Distinct().ToList(), out var pts);
        if (faces == null)
        {
            return mesh;
        }
        if (splitVerts)
        {
            foreach (var f in faces)
            {
                mesh.Faces.AddFace(mesh.Vertices.Add(pts[f[0]]), mesh.Vertices.Add(pts[f[1]]), mesh.Vertices.Add(pts[f[2]]));
            }
        }
        else
        {
            var map = new Dictionary<int, int>();
            int V(int i)
            {
                if (!map.TryGetValue(i, out var v)) map[i] = v = mesh.Vertices.Add(pts[i]);
                return v;
            }
            foreach (var f in faces) mesh.Faces.AddFace(V(f[0]), V(f[1]), V(f[2]));
        }
        mesh.RebuildNormals();
        return mesh;
    }

    private static List<int[]> Hull(List<Point3d> pts, out List<Point3d> points)
    {
        points = pts;
        if (pts.Count < 4)
        {
            return null;
        }
        var box = new BoundingBox(pts);
        var eps = 1e-10 * Math.Max(1, box.Diagonal.Length);
        // Initial tetrahedron: lowest x, farthest from it, farthest from their line, farthest from their plane.
        var a = Enumerable.Range(0, pts.Count).OrderBy(i => pts[i].X).First();
        var b = ArgMax(pts, i => pts[i].DistanceTo(pts[a]));
        var ab = new Line(pts[a], pts[b]);
        var c = ArgMax(pts, i => ab.DistanceTo(pts[i], false));
        var plane = new Plane(pts[a], pts[b], pts[c]);
        var d = ArgMax(pts, i => Math.Abs(plane.DistanceTo(pts[i])));
        if (pts[a].DistanceTo(pts[b]) <= eps || ab.DistanceTo(pts[c], false) <= eps || Math.Abs(plane.DistanceTo(pts[d])) <= eps)
        {
            return null;
        }
        if (plane.DistanceTo(pts[d]) > 0)
        {
            (b, c) = (c, b);
        }
        var faces = new List<int[]> { new[] { a, b, c }, new[] { a, d, b }, new[] { b, d, c }, new[] { c, d, a } };
        var normals = faces.Select(f => Normal(pts, f)).ToList();
        for (var p = 0; p < pts.Count; p++)
        {
            var visible = new List<int>();
            for (var f = 0; f < faces.Count; f++)
            {
                if ((pts[p] - pts[faces[f][0]]) * normals[f] > eps) visible.Add(f);
            }
            if (visible.Count == 0)
            {
                continue;
            }
            // Horizon: directed edges of seen faces whose reverse belongs to no seen face.
            var edges = new HashSet<(int, int)>();
            foreach (var f in visible)
            {
                for (var k = 0; k < 3; k++) edges.Add((faces[f][k], faces[f][(k + 1) % 3]));
            }
            foreach (var f in visible.OrderByDescending(f => f))
            {
                faces.RemoveAt(f);
                normals.RemoveAt(f);
            }
            foreach (var (u, v) in edges)
            {
                if (edges.Contains((v, u))) continue;
                var face = new[] { u, v, p };
                faces.Add(face);
                normals.Add(Normal(pts, face));
            }
        }
        return faces;
    }

    private static int ArgMax(List<Point3d> pts, Func<int, double> value)
    {
        var best = 0;
        for (var i = 1; i < pts.Count; i++)
        {
            if (value(i) > value(best)) best = i;
        }
        return best;
    }

    private static Vector3d Normal(List<Point3d> pts, int[] f)
    {
        var n = Vector3d.CrossProduct(pts[f[1]] - pts[f[0]], pts[f[2]] - pts[f[0]]);
        n.Unitize();
        return n;
    }
}
