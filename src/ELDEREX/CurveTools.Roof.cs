using System;
using System.Collections.Generic;
using System.Linq;
using Rhino;
using Rhino.Geometry;

namespace ELDEREX
{
    /// <summary>Curves made of lines and arcs, as the roofs over a region take them.</summary>
    public static partial class CurveTools
    {
        // One poly-curve of lines and arcs: straight segments become lines, circular ones arcs, the others are fitted
        // by Curve.ToArcsAndLines within the tolerances. Empty when nothing is left.
        public static List<Curve> CurveToLinesAndArcs(this Curve curve, double tolerance, double angleTolerance, double minimumLength, double maximumLength)
        {
            var result = new List<Curve>();
            if (curve == null)
            {
                return result;
            }
            var poly = new PolyCurve();
            foreach (var segment in curve.DuplicateSegments())
            {
                if (segment.IsLinear(tolerance))
                {
                    poly.Append(new Line(segment.PointAtStart, segment.PointAtEnd));
                }
                else if (segment.TryGetArc(out var arc, tolerance))
                {
                    poly.Append(arc);
                }
                else
                {
                    var fitted = segment.ToArcsAndLines(tolerance, angleTolerance, minimumLength, maximumLength);
                    if (fitted != null)
                    {
                        poly.Append(fitted);
                    }
                }
            }
            if (poly.SegmentCount > 0)
            {
                result.Add(poly);
            }
            return result;
        }

        // Drops segments shorter than minimumLength (a line after one starts where the kept curve ends) and merges
        // consecutive lines whose directions differ by less than angleTolerance (radians) into one line.
        public static Curve HealTangencyArcAndLinesCurve(Curve curve, double minimumLength, double angleTolerance)
        {
            if (curve == null)
            {
                return null;
            }
            var kept = new List<Curve>();
            foreach (var segment in curve.DuplicateSegments())
            {
                if (segment.GetLength() < minimumLength && curve.GetLength() > minimumLength)
                {
                    continue;
                }
                var last = kept.Count > 0 ? kept[kept.Count - 1] : null;
                var isLine = segment.IsLinear(RhinoMath.SqrtEpsilon);
                if (last != null && isLine && last.IsLinear(RhinoMath.SqrtEpsilon) && Vector3d.VectorAngle(last.TangentAtEnd, segment.TangentAtStart) < angleTolerance)
                {
                    kept[kept.Count - 1] = new LineCurve(last.PointAtStart, segment.PointAtEnd);
                }
                else if (last != null && isLine)
                {
                    kept.Add(new LineCurve(last.PointAtEnd, segment.PointAtEnd));
                }
                else
                {
                    kept.Add(segment);
                }
            }
            if (kept.Count > 1 && curve.IsClosed && kept[0].IsLinear(RhinoMath.SqrtEpsilon) && kept[kept.Count - 1].IsLinear(RhinoMath.SqrtEpsilon)
                && Vector3d.VectorAngle(kept[kept.Count - 1].TangentAtEnd, kept[0].TangentAtStart) < angleTolerance)
            {
                kept[0] = new LineCurve(kept[kept.Count - 1].PointAtStart, kept[0].PointAtEnd);
                kept.RemoveAt(kept.Count - 1);
            }
            var poly = new PolyCurve();
            foreach (var c in kept) poly.Append(c);
            return poly.SegmentCount > 0 ? poly : curve.DuplicateCurve();
        }

        // Points of the curve whose chords stay within tolerance of it: polylines as they are, other segments halved
        // until the middle of each piece is within tolerance of its chord.
        internal static Polyline ToPolylineWithin(Curve curve, double tolerance)
        {
            if (curve.TryGetPolyline(out var polyline))
            {
                return polyline;
            }
            var pts = new Polyline { curve.PointAtStart };
            foreach (var segment in curve.DuplicateSegments())
            {
                if (segment.TryGetPolyline(out var pl))
                {
                    pts.AddRange(pl.Skip(1));
                    continue;
                }
                var d = segment.Domain;
                var stack = new Stack<(double, double, int)>();
                for (var i = 3; i >= 0; i--) stack.Push((d.ParameterAt(i / 4.0), d.ParameterAt((i + 1) / 4.0), 0));
                while (stack.Count > 0)
                {
                    var (a, b, depth) = stack.Pop();
                    var mid = segment.PointAt((a + b) / 2);
                    if (depth < 10 && new Line(segment.PointAt(a), segment.PointAt(b)).DistanceTo(mid, true) > tolerance)
                    {
                        stack.Push(((a + b) / 2, b, depth + 1));
                        stack.Push((a, (a + b) / 2, depth + 1));
                    }
                    else
                    {
                        pts.Add(segment.PointAt(b));
                    }
                }
            }
            return pts;
        }
    }
}
