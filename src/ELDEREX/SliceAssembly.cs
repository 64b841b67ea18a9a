using System.Collections.Generic;
using Rhino.Geometry;

namespace ELDEREX
{
    /// <summary>A stack of slices of one thickness, bottom first, each layer with its regions.</summary>
    public class SliceAssembly
    {
        public SliceAssembly(double thickness, double tolerance)
        {
            Thickness = thickness;
            Tolerance = tolerance;
        }

        public double Thickness { get; }

        public double Tolerance { get; }

        public List<SliceLayer> Layers { get; } = new List<SliceLayer>();

        public void AddLayer(Plane plane, List<RegionCurves> regions) => Layers.Add(new SliceLayer(plane, regions));
    }
}
