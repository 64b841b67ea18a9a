using Grasshopper.Kernel.Types;
using Rhino.Geometry;

namespace ELDEREX
{
    /// <summary>The length of a Grasshopper field mapped by the target domain: T0 + length * (T1 - T0).</summary>
    public class GhVectorFieldLength
    {
        private readonly GH_Field field;
        private readonly Interval target;

        public GhVectorFieldLength(GH_Field field, Interval target)
        {
            this.field = field;
            this.target = target;
        }

        public double Length(Point3d location)
        {
            return target.ParameterAt(field.TensorAt(location).Length);
        }
    }
}
