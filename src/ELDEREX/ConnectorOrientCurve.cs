/*
 * Finds the region curve whose closest point lies nearest to the given point and takes its tangent
 * there. That tangent is rotated by Angle about the region plane's Z axis and returned unitized.
 * When no curve yields a closest point, the plane's X axis is rotated instead.
 */
using System.Linq;
using Rhino.Geometry;

namespace ELDEREX.MakeSlice
{
    /// <summary>Connectors turned from the tangent of the nearest curve of the region by an angle (radians) in its plane.</summary>
    public class ConnectorOrientCurve : ConnectorOrient
    {
        public ConnectorOrientCurve(double angle)
        {
            Angle = angle;
        }

        public double Angle { get; }

        public override Vector3d GetDirection(Point3d point, RegionCurves region)
        {
            var best = double.MaxValue;
            var tangent = region.Plane.XAxis;
            foreach (var curve in region.GetCurves().Where(c => c != null))
            {
                // Curves whose closest point cannot be found are skipped.
                if (!curve.ClosestPoint(point, out var t)) continue;
                var d = curve.PointAt(t).DistanceTo(point);
                // The comparison is strict, so on equal distances the earlier curve keeps its
                // tangent.
                if (d < best)
                {
                    best = d;
                    tangent = curve.TangentAt(t);
                }
            }
            tangent.Rotate(Angle, region.Plane.ZAxis);
            tangent.Unitize();
            return tangent;
        }

        /// <summary>
        /// The angle is shown in degrees: Math.PI / 2 shows as 90.
        /// </summary>
        public override string ToString() => $"Connector Orient Curve ({Angle * 180 / System.Math.PI:0.##} deg)";
    }
}
