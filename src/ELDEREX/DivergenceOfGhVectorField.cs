using Grasshopper.Kernel.Types;
using Rhino.Geometry;

namespace ELDEREX
{
    /// <summary>The divergence of a Grasshopper field, by central differences of the given step.</summary>
    public class DivergenceOfGhVectorField
    {
        private readonly GH_Field field;
        private readonly double step;

        public DivergenceOfGhVectorField(GH_Field field, double step)
        {
            this.field = field;
            this.step = FieldTools.Step(step);
        }

        public double Divergence(Point3d location)
        {
            return FieldTools.Divergence(field.TensorAt, location, step);
        }
    }
}
