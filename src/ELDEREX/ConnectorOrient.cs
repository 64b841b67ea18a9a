using Rhino.Geometry;

namespace ELDEREX.MakeSlice
{
    /// <summary>How a connector is turned in the plane of the slice it stands on.</summary>
    public abstract class ConnectorOrient
    {
        // Direction (unit, in the region's plane) of the connector's width at the point of the region.
        public abstract Vector3d GetDirection(Point3d point, RegionCurves region);
    }
}
