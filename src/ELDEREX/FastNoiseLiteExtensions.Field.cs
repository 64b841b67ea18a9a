using System.Runtime.CompilerServices;
using Rhino.Geometry;

namespace ELDEREX
{
    public static partial class FastNoiseLiteExtensions
    {
        private static readonly ConditionalWeakTable<FastNoiseLite, StrongBox<Interval>> intervalsOut = new ConditionalWeakTable<FastNoiseLite, StrongBox<Interval>>();

        /// <summary>From now on GetNoisePoint3d maps the noise from [-1, 1] to this interval.</summary>
        public static void SetIntervalOut(this FastNoiseLite noise, Interval target)
        {
            intervalsOut.Remove(noise);
            intervalsOut.Add(noise, new StrongBox<Interval>(target));
        }

        /// <summary>How far the domain warp moves the point: the warped point minus the point.</summary>
        public static Vector3d GetWarpAsVector(this FastNoiseLite noise, Point3d point)
        {
            float x = (float)point.X, y = (float)point.Y, z = (float)point.Z;
            noise.DomainWarp(ref x, ref y, ref z);
            return new Point3d(x, y, z) - point;
        }

        private static double ToIntervalOut(FastNoiseLite noise, double value)
        {
            return intervalsOut.TryGetValue(noise, out var target) ? target.Value.ParameterAt(0.5 * value + 0.5) : value;
        }
    }
}
