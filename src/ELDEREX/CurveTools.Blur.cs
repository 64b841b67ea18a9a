using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;

namespace ELDEREX
{
    public static partial class CurveTools
    {
        // Each line becomes a polyline with its ends kept: bent as a quadratic Bezier whose middle control point moves
        // sideways by a random part (up to coeff1 / 2) of the length, then each inner point blurred sideways by a
        // random part (up to coeff2 / 2) of a segment. The longest line gets divisions segments, the others in
        // proportion (at least 2).
        public static List<Polyline> BlurLines(List<Line> lines, double coeff1, double coeff2, int divisions, Random random)
        {
            var longest = lines.Count > 0 ? lines.Max(l => l.Length) : 0;
            var result = new List<Polyline>();
            foreach (var line in lines)
            {
                var length = line.Length;
                var n = Math.Max(2, (int)Math.Round(divisions * length / Math.Max(longest, 1e-12)));
                var side = Vector3d.CrossProduct(Vector3d.ZAxis, line.Direction);
                if (!side.Unitize())
                {
                    side = Vector3d.XAxis;
                }
                var control = line.PointAt(0.5) + (random.NextDouble() - 0.5) * coeff1 * length * side;
                var polyline = new Polyline();
                for (var i = 0; i <= n; i++)
                {
                    var t = i / (double)n;
                    var p = (1 - t) * (1 - t) * line.From + 2 * t * (1 - t) * control + t * t * line.To;
                    if (i > 0 && i < n)
                    {
                        p += (random.NextDouble() - 0.5) * coeff2 * length / n * side;
                    }
                    polyline.Add(p);
                }
                result.Add(polyline);
            }
            return result;
        }
    }
}
