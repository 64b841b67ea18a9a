using System;
using System.Collections.Generic;
using Grasshopper;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;

namespace ELDEREX
{
    public static partial class GrasshopperTools
    {
        public static DataTree<Point3d> GH_Structure_Point_to_DataTree(GH_Structure<GH_Point> structure) => ToDataTree(structure, p => p == null ? Point3d.Unset : p.Value);

        /// <summary>
        /// A scalar field from whatever an input holds: a Func&lt;Point3d, double&gt;; the length of a vector field
        /// (Func&lt;Point3d, Vector3d&gt; or Grasshopper field); an equation of x, y and z; a number; a mesh with texture
        /// coordinates, whose U at the closest point is the value. Anything else, or nothing, gives the default value.
        /// </summary>
        public static Func<Point3d, double> GetAgnosticScalarField(IGH_Goo goo, double defaultValue)
        {
            if (goo == null)
            {
                return p => defaultValue;
            }
            if (goo.CastTo(out Func<Point3d, double> scalarField))
            {
                return scalarField;
            }
            if (goo.CastTo(out Func<Point3d, Vector3d> vectorField))
            {
                return p => vectorField(p).Length;
            }
            if (goo.CastTo(out GH_Field field))
            {
                return p => field.TensorAt(p).Length;
            }
            if (goo is GH_String text)
            {
                var equation = new FunctionFromText(text.Value, new List<string> { "x", "y", "z" });
                return p => equation.Evaluate(p.X, p.Y, p.Z);
            }
            if (goo.CastTo(out double number))
            {
                return p => number;
            }
            if (goo.CastTo(out Mesh mesh) && mesh.Vertices.Count > 0 && mesh.TextureCoordinates.Count == mesh.Vertices.Count)
            {
                return p => TextureUAt(mesh, p);
            }
            return p => defaultValue;
        }

        /// <summary>
        /// A vector field from whatever an input holds: a Func&lt;Point3d, Vector3d&gt;; a Grasshopper field; three
        /// equations of x, y and z separated by commas ("y, -x, 0"); a vector. Anything else, or nothing, gives the
        /// default vector.
        /// </summary>
        public static Func<Point3d, Vector3d> GetAgnosticVectorField(IGH_Goo goo, Vector3d defaultValue)
        {
            if (goo == null)
            {
                return p => defaultValue;
            }
            if (goo.CastTo(out Func<Point3d, Vector3d> vectorField))
            {
                return vectorField;
            }
            if (goo.CastTo(out GH_Field field))
            {
                return field.TensorAt;
            }
            if (goo is GH_String text)
            {
                var equations = text.Value.Split(',');
                if (equations.Length != 3)
                {
                    throw new ArgumentException("A vector field equation is three equations of x, y and z separated by commas, not \"" + text.Value + "\"");
                }
                return new FieldFromEquation(equations[0], equations[1], equations[2]).Force;
            }
            if (goo.CastTo(out Vector3d vector))
            {
                return p => vector;
            }
            return p => defaultValue;
        }

        private static double TextureUAt(Mesh mesh, Point3d point)
        {
            var meshPoint = mesh.ClosestMeshPoint(point, 0);
            var face = mesh.Faces[meshPoint.FaceIndex];
            var corners = new[] { face.A, face.B, face.C, face.D };
            var u = 0.0;
            for (var i = 0; i < 4; i++)
            {
                u += meshPoint.T[i] * mesh.TextureCoordinates[corners[i]].X;
            }
            return u;
        }
    }
}
