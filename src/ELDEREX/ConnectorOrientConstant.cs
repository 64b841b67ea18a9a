using Rhino.Geometry;

namespace ELDEREX.MakeSlice
{
    /// <summary>Connectors all turned along one vector (projected on the slice's plane; its X axis if square to it).</summary>
    public class ConnectorOrientConstant : ConnectorOrient
    {
        public ConnectorOrientConstant(Vector3d vector)
        {
            Vector = vector;
        }

        public Vector3d Vector { get; }

        public override Vector3d GetDirection(Point3d point, RegionCurves region)
        {
            var normal = region.Plane.ZAxis;
            var v = Vector - (Vector * normal) * normal;
            return v.Unitize() ? v : region.Plane.XAxis;
        }

        public override string ToString() => $"Connector Orient On Vector {Vector}";
    }
}
