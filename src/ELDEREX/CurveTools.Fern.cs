using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;

namespace ELDEREX
{
    public static partial class CurveTools
    {
        // Circles in a row along the tween of the ribs (the polyline through each rib at the relative position): the
        // radius at a place is the relative radius times half the rib length there (at least minRadius), consecutive
        // circles are distance apart, the first touches the tween's start and the last ends before its end. The place
        // of each next circle is found by iterating on its radius. Parameters are the centres' on the tween.
        public static List<Circle> LinesToFernSpores(List<Line> lines, double position, double radius, double distance, int iterations, double minRadius, out Polyline tween, out List<double> parameters)
        {
            tween = new Polyline(lines.Select(l => l.PointAt(position)));
            parameters = new List<double>();
            var circles = new List<Circle>();
            if (lines.Count < 2)
            {
                return circles;
            }
            var along = new double[lines.Count];
            for (var i = 1; i < lines.Count; i++)
            {
                along[i] = along[i - 1] + tween[i].DistanceTo(tween[i - 1]);
            }
            var total = along[along.Length - 1];
            var path = tween;
            // Index of the segment holding length s and the fraction in it.
            (int, double) Locate(double s)
            {
                var i = 0;
                while (i < along.Length - 2 && along[i + 1] < s) i++;
                var span = along[i + 1] - along[i];
                return (i, span > 0 ? Math.Max(0, Math.Min(1, (s - along[i]) / span)) : 0);
            }
            double RadiusAt(double s)
            {
                var (i, f) = Locate(s);
                var length = (1 - f) * lines[i].Length + f * lines[i + 1].Length;
                return Math.Max(minRadius, radius * length / 2);
            }
            iterations = Math.Max(1, iterations);
            var r = RadiusAt(0);
            var at = 0.0;
            for (var k = 0; k < iterations; k++)
            {
                at = r;
                r = RadiusAt(at);
            }
            while (r > 0 && at + r <= total + 1e-9)
            {
                var (i, f) = Locate(at);
                var center = path[i] + f * (path[i + 1] - path[i]);
                var tangent = path[i + 1] - path[i];
                var rib = (1 - f) * lines[i].Direction + f * lines[i + 1].Direction;
                var normal = Vector3d.CrossProduct(tangent, rib);
                var plane = normal.Unitize() ? new Plane(center, normal) : new Plane(center, Vector3d.ZAxis);
                circles.Add(new Circle(plane, r));
                parameters.Add(i + f);
                var next = RadiusAt(at + r + distance + r);
                for (var k = 0; k < iterations; k++)
                {
                    next = RadiusAt(at + r + distance + next);
                }
                at += r + distance + next;
                r = next;
            }
            return circles;
        }
    }
}
