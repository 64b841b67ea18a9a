using System;
using System.Collections.Generic;
using System.Linq;

namespace ELDEREX
{
    /// <summary>Regular finger joints: an odd number of equal fingers, as wide as the given width as near as can be.</summary>
    public class TabsRegular : TabsAbstract
    {
        public TabsRegular(double width, double length, double thickness) : base(length, thickness)
        {
            Width = Math.Abs(width);
        }

        public double Width { get; }

        public override List<(double Start, double End, bool First)> GetSegments(double edgeLength, int edgeIndex)
        {
            var n = Width > 0 ? Math.Max(1, 2 * (int)Math.Round((edgeLength / Width - 1) / 2) + 1) : 1;
            return Alternate(Enumerable.Repeat(1.0, n).ToList(), edgeLength);
        }

        public override string ToString() => $"Finger Joint Regular (width {Width}, length {Length}, thickness {Thickness})";
    }
}
