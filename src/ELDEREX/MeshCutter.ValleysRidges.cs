using System;
using System.Collections.Generic;
using Rhino.Geometry;

namespace ELDEREX
{
    public partial class MeshCutter
    {
        // Edges between two triangles whose drains (steepest descents of the weights) both cross toward the edge are
        // valleys (the water of both sides meets there); those whose drains both leave the edge are ridges.
        // Item1: valleys, Item2: ridges, as lines.
        public Tuple<List<Line>, List<Line>> GetValleysAndRidges()
        {
            var drains = new Vector3d[triangles.Triangles.Length];
            for (var f = 0; f < drains.Length; f++)
            {
                var t = triangles.Triangles[f];
                var doubleArea = Vector3d.CrossProduct(triangles.Points[t[1]] - triangles.Points[t[0]], triangles.Points[t[2]] - triangles.Points[t[0]]).Length;
                if (doubleArea <= 0) continue;
                var gradient = Vector3d.Zero;
                for (var k = 0; k < 3; k++)
                {
                    gradient += weights[t[k]] * Vector3d.CrossProduct(triangles.FaceNormals[f], triangles.Points[t[(k + 2) % 3]] - triangles.Points[t[(k + 1) % 3]]) / doubleArea;
                }
                drains[f] = gradient.Length > epsilon ? -gradient : Vector3d.Zero;
            }
            var valleys = new List<Line>();
            var ridges = new List<Line>();
            for (var f = 0; f < drains.Length; f++)
            {
                for (var k = 0; k < 3; k++)
                {
                    var g = triangles.Neighbours[f][k];
                    if (g <= f || drains[f].IsZero || drains[g].IsZero) continue;
                    var kg = Array.IndexOf(triangles.Neighbours[g], f);
                    Point3d a = triangles.Corner(f, (k + 1) % 3), b = triangles.Corner(f, (k + 2) % 3);
                    var towardF = drains[f] * Outward(f, k) > epsilon;
                    var towardG = drains[g] * Outward(g, kg) > epsilon;
                    var awayF = drains[f] * Outward(f, k) < -epsilon;
                    var awayG = drains[g] * Outward(g, kg) < -epsilon;
                    if (towardF && towardG) valleys.Add(new Line(a, b));
                    else if (awayF && awayG) ridges.Add(new Line(a, b));
                }
            }
            return Tuple.Create(valleys, ridges);
        }

        // Unit direction in the plane of triangle f, square to the edge opposite corner k, pointing out of the triangle.
        private Vector3d Outward(int f, int k)
        {
            Point3d a = triangles.Corner(f, (k + 1) % 3), b = triangles.Corner(f, (k + 2) % 3), c = triangles.Corner(f, k);
            var v = Vector3d.CrossProduct(b - a, triangles.FaceNormals[f]);
            if (v * (a - c) < 0) v = -v;
            v.Unitize();
            return v;
        }
    }
}
