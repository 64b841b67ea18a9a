using Rhino.Geometry;

namespace ELDEREX
{
    /// <summary>A distance between two points; power is used by the Minkowski distance only.</summary>
    public delegate double DistanceFunction(Point3d a, Point3d b, double power);
}
