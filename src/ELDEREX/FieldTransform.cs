using Grasshopper.Kernel.Types;
using Rhino.Geometry;

namespace ELDEREX
{
    /// <summary>
    /// A Grasshopper field moved by a transform: at p it gives the field's vector at the inverse image of p, transformed
    /// (a translation moves the field, a rotation turns its vectors too).
    /// </summary>
    public class FieldTransform : IGH_FieldElement
    {
        private readonly GH_Field field;
        private readonly Transform transform;
        private readonly Transform inverse;

        public FieldTransform(GH_Field field, Transform transform)
        {
            this.field = field;
            this.transform = transform;
            if (!transform.TryGetInverse(out inverse))
            {
                inverse = Transform.Identity;
            }
        }

        public Vector3d Force(Point3d location)
        {
            var vector = field.TensorAt(inverse * location);
            vector.Transform(transform);
            return vector;
        }
    }
}
