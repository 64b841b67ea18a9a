using Rhino.Geometry;

namespace ELDEREX
{
    /// <summary>FastNoiseLite sampled at Rhino points (a scalar field Func&lt;Point3d, double&gt;).</summary>
    public static partial class FastNoiseLiteExtensions
    {
        public static double GetNoisePoint3d(this FastNoiseLite noise, Point3d point)
        {
            return ToIntervalOut(noise, noise.GetNoise((float)point.X, (float)point.Y, (float)point.Z));
        }
    }
}
