using Rhino.Geometry;

namespace ELDEREX
{
    public static partial class Tools
    {
        // Plane at the centre of a rectangle (closed polyline of 4 corners) with its normal along plane's, its X
        // along the rectangle side closest to plane's X; gives back that plane and the side lengths along X and Y.
        public static (Plane, double, double) FitPlaneFromPolylineRectangle(Polyline rectangle, Plane plane)
        {
            var center = 0.25 * (rectangle[0] + rectangle[1] + rectangle[2] + rectangle[3]);
            Vector3d side1 = rectangle[1] - rectangle[0], side2 = rectangle[2] - rectangle[1];
            var x = System.Math.Abs(side1 * plane.XAxis) * side2.Length >= System.Math.Abs(side2 * plane.XAxis) * side1.Length ? side1 : side2;
            var y = x == side1 ? side2 : side1;
            if (x * plane.XAxis < 0) x = -x;
            var result = new Plane(center, x, Vector3d.CrossProduct(plane.ZAxis, x));
            return (result, x.Length, y.Length);
        }
    }
}
