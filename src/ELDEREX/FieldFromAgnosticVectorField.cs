using System;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;

namespace ELDEREX
{
    /// <summary>A Grasshopper field element giving the vectors of an agnostic vector field Func&lt;Point3d, Vector3d&gt;.</summary>
    public class FieldFromAgnosticVectorField : IGH_FieldElement
    {
        private readonly Func<Point3d, Vector3d> vectorField;

        public FieldFromAgnosticVectorField(Func<Point3d, Vector3d> vectorField)
        {
            this.vectorField = vectorField;
        }

        public Vector3d Force(Point3d location)
        {
            return vectorField(location);
        }
    }
}
