/*
 * Finds where a curve's tangent has turned by each multiple of a set angle, and gives running
 * length and turning totals at a polyline's vertices. Both polyline totals start at 0 on the first
 * vertex and add one value per later vertex. The curve division first samples tangents, halving
 * intervals where they turn too much. It then adds up the turning between samples and places
 * points by linear interpolation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;

namespace ELDEREX
{
    public static partial class CurveTools
    {
        // Length travelled at each vertex.
        public static List<double> PolylineCummulativeLength(this Polyline polyline)
        {
            var result = new List<double> { 0 };
            for (var i = 1; i < polyline.Count; i++)
            {
                result.Add(result[i - 1] + polyline[i].DistanceTo(polyline[i - 1]));
            }
            return result;
        }

        // Angle the direction has turned at each vertex, the turn at a corner included at that corner.
        public static List<double> PolylineCummulativeAngleRadians(this Polyline polyline)
        {
            var result = new VertexMeasure { 0 };
            for (var i = 1; i < polyline.Count; i++)
            {
                // Angle between the incoming and outgoing segments. The last vertex has no
                // outgoing segment and adds 0. A zero-length segment gives NaN and also adds 0. On
                // a square, each inner corner adds π/2.
                var turn = i + 1 < polyline.Count ? Vector3d.VectorAngle(polyline[i] - polyline[i - 1], polyline[i + 1] - polyline[i]) : 0;
                result.Add(result[i - 1] + (double.IsNaN(turn) ? 0 : turn));
            }
            return result;
        }

        // Points where the tangent has turned by a multiple of angleTotalDeg. The tangent is sampled so that it turns by
        // at most precisionDeg between samples (at most maxCount samples) and the rotation is interpolated between them.
        // Returns points, tangents, parameters and the curve the parameters belong to.
        public static Tuple<List<Point3d>, List<Vector3d>, List<double>, Curve> DivideCurveByCumulativeRotation(Curve curve, double angleTotalDeg, double precisionDeg, int maxCount)
        {
            var total = angleTotalDeg * Math.PI / 180;
            var precision = Math.Max(1e-6, precisionDeg) * Math.PI / 180;
            maxCount = Math.Max(2, maxCount);
            var domain = curve.Domain;
            // 33 evenly spaced parameters give 32 starting intervals.
            var ts = Enumerable.Range(0, 33).Select(i => domain.ParameterAt(i / 32.0)).ToList();
            var refined = true;
            // Each pass puts a midpoint into every interval whose end tangents differ by more than
            // the precision. The loop stops when a pass adds nothing or the count reaches
            // maxCount.
            while (refined && ts.Count < maxCount)
            {
                refined = false;
                var next = new List<double> { ts[0] };
                for (var i = 1; i < ts.Count; i++)
                {
                    // Intervals shorter than a millionth of the domain are not halved, so a sharp
                    // kink cannot force endless splitting.
                    if (next.Count + ts.Count - i < maxCount && ts[i] - ts[i - 1] > domain.Length * 1e-6 && Vector3d.VectorAngle(curve.TangentAt(ts[i - 1]), curve.TangentAt(ts[i])) > precision)
                    {
                        next.Add(0.5 * (ts[i - 1] + ts[i]));
                        refined = true;
                    }
                    next.Add(ts[i]);
                }
                ts = next;
            }
            var points = new List<Point3d> { curve.PointAt(ts[0]) };
            var tangents = new List<Vector3d> { curve.TangentAt(ts[0]) };
            var parameters = new List<double> { ts[0] };
            var rotation = 0.0;
            var target = total;
            for (var i = 1; i < ts.Count; i++)
            {
                var turn = Vector3d.VectorAngle(curve.TangentAt(ts[i - 1]), curve.TangentAt(ts[i]));
                if (double.IsNaN(turn))
                {
                    turn = 0;
                }
                // A loop rather than an if, because one interval can pass several targets.
                while (turn > 0 && rotation + turn >= target)
                {
                    // Example: rotation 0.5, turn 0.2, target 0.6 give the fraction 0.5, so t lies
                    // midway between the two samples.
                    var t = ts[i - 1] + (target - rotation) / turn * (ts[i] - ts[i - 1]);
                    points.Add(curve.PointAt(t));
                    tangents.Add(curve.TangentAt(t));
                    parameters.Add(t);
                    target += total;
                }
                rotation += turn;
            }
            // An open curve also gets its end point, unless the last division already lies on it.
            if (!curve.IsClosed && parameters[parameters.Count - 1] < domain.T1 - 1e-12)
            {
                points.Add(curve.PointAtEnd);
                tangents.Add(curve.TangentAtEnd);
                parameters.Add(domain.T1);
            }
            return Tuple.Create(points, tangents, parameters, curve.DuplicateCurve());
        }
    }
}
