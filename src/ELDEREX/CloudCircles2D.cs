using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;

namespace ELDEREX
{
    /// <summary>A cloud of circles in the plane, kept in the order asked for.</summary>
    public class CloudCircles2D
    {
        private readonly List<Circle> circles;

        // sort: 0 as given, -1 radius descending, 1 radius ascending, 2 X of the centre ascending, 3 Y of the centre
        // ascending, 4 Z of the centre ascending (stable, so equal keys keep their order); any other value keeps the list as given.
        public CloudCircles2D(List<Circle> circles, int sort)
        {
            switch (sort)
            {
                case -1:
                    this.circles = circles.OrderByDescending(c => c.Radius).ToList();
                    break;
                case 1:
                    this.circles = circles.OrderBy(c => c.Radius).ToList();
                    break;
                case 2:
                    this.circles = circles.OrderBy(c => c.Center.X).ToList();
                    break;
                case 3:
                    this.circles = circles.OrderBy(c => c.Center.Y).ToList();
                    break;
                case 4:
                    this.circles = circles.OrderBy(c => c.Center.Z).ToList();
                    break;
                default:
                    this.circles = new List<Circle>(circles);
                    break;
            }
        }

        public List<Circle> GetAllCircles() => new List<Circle>(circles);
    }
}
