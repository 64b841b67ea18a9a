using System;
using System.Collections.Generic;
using Rhino.Geometry;

namespace ELDEREX
{
    /// <summary>Cuts a polyline in one pass each time a measure accumulated along it crosses a multiple of a step.</summary>
    public static class SinglePassStepSampler
    {
        // cumulative[i] is the measure (length, angle of turn...) reached at vertex i; it grows linearly along each
        // segment, so a cut falls inside the segment where the measure crosses k * step (a VertexMeasure grows at the
        // vertices only: the cut falls on the vertex where it crosses).
        public static List<Polyline> GetPolylines(Polyline polyline, IList<double> cumulative, double step, double tolerance = 1e-10)
        {
            var result = new List<Polyline>();
            if (polyline == null || polyline.Count < 2 || cumulative.Count != polyline.Count || step <= tolerance)
            {
                return result;
            }
            var current = new Polyline { polyline[0] };
            var next = cumulative[0] + step;
            for (var i = 0; i + 1 < polyline.Count; i++)
            {
                double v0 = cumulative[i], v1 = cumulative[i + 1];
                while (next <= v1 + tolerance)
                {
                    var f = v1 - v0 > tolerance && !(cumulative is VertexMeasure) ? Math.Min(1, Math.Max(0, (next - v0) / (v1 - v0))) : 1;
                    var cut = polyline[i] + f * (polyline[i + 1] - polyline[i]);
                    if (cut.DistanceTo(current[current.Count - 1]) > tolerance)
                    {
                        current.Add(cut);
                    }
                    if (current.Count > 1)
                    {
                        result.Add(current);
                    }
                    current = new Polyline { cut };
                    next += step;
                }
                if (polyline[i + 1].DistanceTo(current[current.Count - 1]) > tolerance)
                {
                    current.Add(polyline[i + 1]);
                }
            }
            if (current.Count > 1)
            {
                result.Add(current);
            }
            return result;
        }
    }

    /// <summary>A measure that grows only at the vertices (the angle of turn of a polyline): cuts fall on the vertices.</summary>
    public class VertexMeasure : List<double>
    {
    }
}
