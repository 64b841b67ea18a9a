using System;
using System.Collections.Generic;
using System.Linq;
using Clipper2Lib;

namespace ELDEREX.MakeSlice
{
    /// <summary>
    /// Connectors on a square grid of step Distance over the area where they may stand (grid centred on the area's
    /// box), so that each keeps the others at Distance; one in the middle of the largest part when none fits.
    /// </summary>
    public class ConnectorPopulateArea : ConnectorPopulate
    {
        public ConnectorPopulateArea(double distance, double offsetRatio, double tolerance) : base(distance, offsetRatio, tolerance)
        {
        }

        protected override List<PointD> Positions(PathsD area)
        {
            var points = new List<PointD>();
            if (area.Count == 0) return points;
            var box = Clipper.GetBounds(area);
            var cx = (box.left + box.right) / 2;
            var cy = (box.top + box.bottom) / 2;
            if (Distance > 0)
            {
                var nx = (int)Math.Floor(box.Width / 2 / Distance);
                var ny = (int)Math.Floor(box.Height / 2 / Distance);
                for (var j = -ny; j <= ny; j++)
                {
                    for (var i = -nx; i <= nx; i++)
                    {
                        var p = new PointD(cx + i * Distance, cy + j * Distance);
                        if (Inside(area, p)) points.Add(p);
                    }
                }
            }
            if (points.Count == 0)
            {
                var largest = area.OrderByDescending(p => Math.Abs(Clipper.Area(p))).First();
                var c = new PointD(largest.Average(p => p.x), largest.Average(p => p.y));
                if (Inside(area, c)) points.Add(c);
            }
            return points;
        }

        public override string ToString() => $"Connector Populate Radius (distance {Distance}, offset ratio {OffsetRatio})";
    }
}
