using Grasshopper.Kernel.Types;
using Rhino.Geometry;

namespace ELDEREX.Extensions
{
    /// <summary>The curl of a Grasshopper field, by central differences of the given step.</summary>
    public class FieldCurl : IGH_FieldElement
    {
        private readonly GH_Field field;
        private readonly double step;

        public FieldCurl(GH_Field field, double step)
        {
            this.field = field;
            this.step = FieldTools.Step(step);
        }

        public Vector3d Force(Point3d location)
        {
            return FieldTools.Curl(field.TensorAt, location, step);
        }
    }
}
