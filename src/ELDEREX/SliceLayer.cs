using System.Collections.Generic;
using Rhino.Geometry;

namespace ELDEREX
{
    /// <summary>One slice of a stack: its middle plane and the regions cut from it.</summary>
    public class SliceLayer
    {
        public SliceLayer(Plane plane, List<RegionCurves> regions)
        {
            Plane = plane;
            Regions = regions ?? new List<RegionCurves>();
        }

        public Plane Plane { get; }

        public List<RegionCurves> Regions { get; }
    }
}
