using System;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;

namespace ELDEREX
{
    /// <summary>The gradient of a scalar field, by central differences of the given step in X, Y and Z.</summary>
    public class FieldGradientOfScalarField : IGH_FieldElement
    {
        private readonly Func<Point3d, double> scalarField;
        private readonly double step;

        public FieldGradientOfScalarField(Func<Point3d, double> scalarField, double step)
        {
            this.scalarField = scalarField;
            this.step = FieldTools.Step(step);
        }

        public Vector3d Force(Point3d location)
        {
            return FieldTools.Gradient(scalarField, location, step);
        }
    }
}
