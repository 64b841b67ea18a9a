using Rhino.Geometry;

namespace ELDEREX
{
    public static partial class Tools
    {
        /// <summary>A unit vector square to the given one (the world Z crossed with it, or X for a vertical vector).</summary>
        public static Vector3d LateralUnitVector(Vector3f vector)
        {
            var v = new Vector3d(vector.X, vector.Y, vector.Z);
            var lateral = Vector3d.CrossProduct(Vector3d.ZAxis, v);
            if (lateral.Length < 1e-9 * v.Length || lateral.IsZero)
            {
                lateral = Vector3d.CrossProduct(Vector3d.XAxis, v);
            }
            lateral.Unitize();
            return lateral;
        }
    }
}
