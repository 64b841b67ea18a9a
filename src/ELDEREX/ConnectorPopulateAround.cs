/*
 * Spreads n points evenly along the summed perimeter of every closed path of the area. Each point
 * takes the middle of one of n equal arc-length slots. The slot is located by subtracting whole
 * path perimeters until the remaining length falls on one path, and then by walking that path's
 * segments.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Clipper2Lib;

namespace ELDEREX.MakeSlice
{
    /// <summary>
    /// Connectors along the curves bounding the area where they may stand, about Distance apart along them, at least
    /// Min and at most Max of them, evenly spaced along the curves put end to end.
    /// </summary>
    public class ConnectorPopulateAround : ConnectorPopulate
    {
        public ConnectorPopulateAround(double distance, double offsetRatio, double tolerance, int min, int max) : base(distance, offsetRatio, tolerance)
        {
            // Min and Max are put in order, and Min is at least zero: min 5 and max 2 give Min 2
            // and Max 5.
            Min = Math.Max(0, Math.Min(min, max));
            Max = Math.Max(min, max);
        }

        public int Min { get; }
        public int Max { get; }

        protected override List<PointD> Positions(PathsD area)
        {
            var points = new List<PointD>();
            var lengths = area.Select(Perimeter).ToList();
            var total = lengths.Sum();
            if (total <= 0) return points;
            // The count is total length over Distance, rounded and clamped to Min and Max.
            // Example: total 100 with Distance 30 gives 3, raised to 4 when Min is 4. A Distance
            // of zero takes Max.
            var n = Math.Max(Min, Math.Min(Max, Distance > 0 ? (int)Math.Round(total / Distance) : Max));
            for (var k = 0; k < n; k++)
            {
                // The half-slot offset keeps points off the joints between paths: with n = 4 and
                // total 100, s is 12.5, 37.5, 62.5 and 87.5.
                var s = (k + 0.5) * total / n;
                var i = 0;
                // The index stops at the last path, so any remainder left by rounding falls on
                // that path.
                while (i < lengths.Count - 1 && s > lengths[i])
                {
                    s -= lengths[i];
                    i++;
                }
                points.Add(At(area[i], s));
            }
            return points;
        }

        private static double Perimeter(PathD path)
        {
            var l = 0.0;
            // The segment from the last point back to the first is included, since the paths are
            // closed.
            for (var i = 0; i < path.Count; i++) l += Length(path[i], path[(i + 1) % path.Count]);
            return l;
        }

        private static double Length(PointD a, PointD b) => Math.Sqrt((b.x - a.x) * (b.x - a.x) + (b.y - a.y) * (b.y - a.y));

        private static PointD At(PathD path, double s)
        {
            for (var i = 0; i < path.Count; i++)
            {
                PointD a = path[i], b = path[(i + 1) % path.Count];
                var l = Length(a, b);
                // The last segment takes any leftover length, and f is clamped to 1, so an
                // overshoot ends on the path's first point; a zero-length segment gives f = 0.
                if (s <= l || i == path.Count - 1)
                {
                    var f = l > 0 ? Math.Min(1, s / l) : 0;
                    return new PointD(a.x + (b.x - a.x) * f, a.y + (b.y - a.y) * f);
                }
                s -= l;
            }
            return path[0];
        }

        public override string ToString() => $"Connectors Populate Around (distance {Distance}, offset ratio {OffsetRatio}, {Min} to {Max})";
    }
}
