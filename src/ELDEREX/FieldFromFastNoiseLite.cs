using Grasshopper.Kernel.Types;
using Rhino.Geometry;

namespace ELDEREX
{
    /// <summary>The gradient of a FastNoiseLite noise, by central differences of a hundredth of a unit.</summary>
    public class FieldFromFastNoiseLite : IGH_FieldElement
    {
        private const double Step = 0.01;
        private readonly FastNoiseLite noise;

        public FieldFromFastNoiseLite(FastNoiseLite noise)
        {
            this.noise = noise;
        }

        public Vector3d Force(Point3d location)
        {
            return FieldTools.Gradient(p => noise.GetNoise((float)p.X, (float)p.Y, (float)p.Z), location, Step);
        }
    }
}
