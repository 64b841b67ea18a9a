using System;
using System.Collections.Generic;
using System.Drawing;
using Rhino.Geometry;

namespace ELDEREX
{
    public static partial class CircleTools
    {
        // Circles touching one after the other along the curve, from its start: the radius of each goes from
        // radiusBlack to radiusWhite with the brightness (raised to power) of the mesh's colour under its centre (the
        // closest mesh point). The next centre is found at r + r' along the curve, r' being re-read there a few times.
        public static void StringOfPearlsFromImage(Curve curve, Mesh mesh, double radiusBlack, double radiusWhite, double power, double tolerance, int maxPoints,
            out List<Point3d> points, out List<double> radiuses, out List<Color> colours)
        {
            points = new List<Point3d>();
            radiuses = new List<double>();
            colours = new List<Color>();
            if (curve == null || mesh == null || mesh.VertexColors.Count != mesh.Vertices.Count)
            {
                return;
            }
            power = Math.Max(1e-6, power);
            (double, Color) RadiusAt(Point3d p)
            {
                var meshPoint = mesh.ClosestMeshPoint(p, 0);
                var colour = meshPoint == null ? Color.Black : mesh.ColorAt(meshPoint);
                return (radiusBlack + (radiusWhite - radiusBlack) * Math.Pow(colour.GetBrightness(), power), colour);
            }
            var t = curve.Domain.T0;
            var center = curve.PointAtStart;
            var (r, c) = RadiusAt(center);
            while (points.Count < maxPoints && r > 0)
            {
                points.Add(center);
                radiuses.Add(r);
                colours.Add(c);
                var next = r;
                var found = false;
                var tNext = t;
                for (var k = 0; k < 10; k++)
                {
                    if (!SphereTools.NextAtDistance(curve, t, center, r + next, tolerance, 100, out tNext))
                    {
                        found = false;
                        break;
                    }
                    found = true;
                    var (rk, _) = RadiusAt(curve.PointAt(tNext));
                    if (Math.Abs(rk - next) <= tolerance * 1e-3)
                    {
                        break;
                    }
                    next = rk;
                }
                if (!found)
                {
                    break;
                }
                t = tNext;
                center = curve.PointAt(t);
                (r, c) = RadiusAt(center);
            }
        }
    }
}
