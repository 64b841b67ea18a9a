using Grasshopper.Kernel.Types;
using Rhino.Geometry;

namespace ELDEREX
{
    /// <summary>
    /// The gradient of a FastNoiseLite noise, by central differences of a hundredth of a unit; with a warp noise, the
    /// noise is read at each point moved by that noise's domain warp.
    /// </summary>
    public class FieldFromFastNoiseLite : IGH_FieldElement
    {
        private const double Step = 0.01;
        private readonly FastNoiseLite noise;
        private readonly FastNoiseLite warp;

        public FieldFromFastNoiseLite(FastNoiseLite noise, FastNoiseLite warp = null)
        {
            this.noise = noise;
            this.warp = warp;
        }

        public Vector3d Force(Point3d location)
        {
            return FieldTools.Gradient(p =>
            {
                float x = (float)p.X, y = (float)p.Y, z = (float)p.Z;
                warp?.DomainWarp(ref x, ref y, ref z);
                return noise.GetNoise(x, y, z);
            }, location, Step);
        }
    }
}
