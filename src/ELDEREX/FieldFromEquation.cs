/*
 * Builds a vector field from three text equations: the constructor parses each one with
 * FunctionFromText over the variables x, y and z, so a bad equation or an unknown name throws
 * there, and Force evaluates all three at the location.
 */
using System.Collections.Generic;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;

namespace ELDEREX
{
    /// <summary>A vector field whose X, Y and Z are three equations of the variables x, y and z.</summary>
    public class FieldFromEquation : IGH_FieldElement
    {
        private readonly FunctionFromText equationX;
        private readonly FunctionFromText equationY;
        private readonly FunctionFromText equationZ;

        public FieldFromEquation(string equationX, string equationY, string equationZ)
        {
            var variables = new List<string> { "x", "y", "z" };
            this.equationX = new FunctionFromText(equationX, variables);
            this.equationY = new FunctionFromText(equationY, variables);
            this.equationZ = new FunctionFromText(equationZ, variables);
        }

        public Vector3d Force(Point3d location)
        {
            // Each component is evaluated on its own, with the coordinates bound to x, y and z by
            // position.
            return new Vector3d(
                equationX.Evaluate(location.X, location.Y, location.Z),
                equationY.Evaluate(location.X, location.Y, location.Z),
                equationZ.Evaluate(location.X, location.Y, location.Z));
        }
    }
}
