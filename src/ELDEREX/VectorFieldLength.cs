using System;
using Rhino.Geometry;

namespace ELDEREX
{
    /// <summary>The length of an agnostic vector field mapped by the target domain: T0 + length * (T1 - T0).</summary>
    public class VectorFieldLength
    {
        private readonly Func<Point3d, Vector3d> vectorField;
        private readonly Interval target;

        public VectorFieldLength(Func<Point3d, Vector3d> vectorField, Interval target)
        {
            this.vectorField = vectorField;
            this.target = target;
        }

        public double Length(Point3d location)
        {
            return target.ParameterAt(vectorField(location).Length);
        }
    }
}
