using System;
using Rhino.Geometry;

namespace ELDEREX
{
    /// <summary>The divergence of an agnostic vector field, by central differences of the given step.</summary>
    public class DivergenceOfVectorField
    {
        private readonly Func<Point3d, Vector3d> vectorField;
        private readonly double step;

        public DivergenceOfVectorField(Func<Point3d, Vector3d> vectorField, double step)
        {
            this.vectorField = vectorField;
            this.step = FieldTools.Step(step);
        }

        public double Divergence(Point3d location)
        {
            return FieldTools.Divergence(vectorField, location, step);
        }
    }
}
