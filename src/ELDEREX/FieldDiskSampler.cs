using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;

namespace ELDEREX.Cloud
{
    /// <summary>
    /// Dart throwing with a radius set by a scalar field: a candidate is kept when no kept point is closer than the larger
    /// of their two radii. Candidates come by batches; the sampling ends when a whole batch brings nothing or at nMax points.
    /// </summary>
    internal class FieldDiskSampler
    {
        private readonly Func<Point3d, double> field;
        private readonly Interval fieldInterval;
        private readonly Interval radiusInterval;

        public FieldDiskSampler(Func<Point3d, double> field, Interval fieldInterval, Interval radiusInterval)
        {
            this.field = field;
            this.fieldInterval = fieldInterval;
            this.radiusInterval = radiusInterval;
        }

        // The field clamped to its interval, mapped onto the radius interval.
        public double RadiusAt(Point3d p)
        {
            var value = Math.Max(fieldInterval.Min, Math.Min(fieldInterval.Max, field(p)));
            var t = fieldInterval.Length == 0 ? 0 : (value - fieldInterval.Min) / (fieldInterval.Max - fieldInterval.Min);
            return radiusInterval.ParameterAt(double.IsNaN(t) ? 0 : t);
        }

        // draw gives a random candidate (a point and a value carried along it, e.g. a normal).
        public List<(Point3d Point, T Tag, double Radius)> Generate<T>(Func<Random, (Point3d, T)> draw, int nMax, int nPerTest)
        {
            var kept = new List<(Point3d Point, T Tag, double Radius)>();
            var cell = Math.Max(radiusInterval.Max, radiusInterval.Min);
            if (!(cell > 0))
            {
                return kept;
            }
            var grid = new Dictionary<(long, long, long), List<int>>();
            (long, long, long) Key(Point3d p) => ((long)Math.Floor(p.X / cell), (long)Math.Floor(p.Y / cell), (long)Math.Floor(p.Z / cell));
            var random = new Random(1);
            var added = true;
            while (added && kept.Count < nMax)
            {
                added = false;
                for (var n = 0; n < Math.Max(1, nPerTest) && kept.Count < nMax; n++)
                {
                    var (p, tag) = draw(random);
                    var r = RadiusAt(p);
                    var (x, y, z) = Key(p);
                    var free = true;
                    for (var i = -1; i <= 1 && free; i++)
                    {
                        for (var j = -1; j <= 1 && free; j++)
                        {
                            for (var k = -1; k <= 1 && free; k++)
                            {
                                free = !grid.TryGetValue((x + i, y + j, z + k), out var near) || near.All(q => kept[q].Point.DistanceTo(p) >= Math.Max(r, kept[q].Radius));
                            }
                        }
                    }
                    if (!free)
                    {
                        continue;
                    }
                    if (!grid.TryGetValue((x, y, z), out var list))
                    {
                        grid[(x, y, z)] = list = new List<int>();
                    }
                    list.Add(kept.Count);
                    kept.Add((p, tag, r));
                    added = true;
                }
            }
            return kept;
        }
    }
}
