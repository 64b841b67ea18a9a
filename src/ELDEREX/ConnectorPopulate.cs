using System;
using System.Collections.Generic;
using System.Linq;
using Clipper2Lib;
using ELDEREX.Make;
using Rhino.Geometry;

namespace ELDEREX.MakeSlice
{
    /// <summary>
    /// Where connectors go between two neighbouring slices: inside both regions (the first's plane), kept from their
    /// curves by OffsetRatio times the radius of the connector's footprint (half the diagonal of width by thickness).
    /// </summary>
    public abstract class ConnectorPopulate
    {
        protected ConnectorPopulate(double distance, double offsetRatio, double tolerance)
        {
            Distance = Math.Abs(distance);
            OffsetRatio = offsetRatio;
            Tolerance = Math.Max(Math.Abs(tolerance), 1e-8);
        }

        public double Distance { get; }
        public double OffsetRatio { get; }
        public double Tolerance { get; }

        // Positions (in the plane's coordinates) of the connectors in the area where they may stand.
        protected abstract List<PointD> Positions(PathsD area);

        // Planes of the holes: on the first region's plane (Item1) and on the second's (Item2), the Z axis going from the
        // first slice to the second, the X axis as the orientation gives it.
        public Tuple<List<Plane>, List<Plane>> GetHolesPosition(SliceConnector connector, ConnectorOrient orient, RegionCurves first, RegionCurves second)
        {
            var plane = first.Plane;
            var precision = RegionCurves.Precision(Tolerance);
            var common = Clipper.Intersect(first.ToPaths(plane), second.ToPaths(plane), FillRule.EvenOdd, precision);
            var radius = 0.5 * Math.Sqrt(connector.Width * connector.Width + connector.Thickness * connector.Thickness);
            var area = Clipper.InflatePaths(common, -OffsetRatio * radius, JoinType.Miter, EndType.Polygon, 2, precision, 0);
            var up = (second.Plane.Origin - plane.Origin) * plane.ZAxis >= 0 ? plane.ZAxis : -plane.ZAxis;
            var gap = (second.Plane.Origin - plane.Origin) * up;
            var planes1 = new List<Plane>();
            var planes2 = new List<Plane>();
            foreach (var p in Positions(area))
            {
                var origin = plane.PointAt(p.x, p.y);
                var x = orient.GetDirection(origin, first);
                var hole = new Plane(origin, x, Vector3d.CrossProduct(up, x));
                planes1.Add(hole);
                hole.Origin = origin + up * gap;
                planes2.Add(hole);
            }
            return Tuple.Create(planes1, planes2);
        }

        protected static bool Inside(PathsD area, PointD p) => area.Count(path => Clipper.PointInPolygon(p, path) != PointInPolygonResult.IsOutside) % 2 == 1;
    }
}
