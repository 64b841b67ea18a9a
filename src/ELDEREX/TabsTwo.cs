using System;
using System.Collections.Generic;

namespace ELDEREX.Topology
{
    /// <summary>Three fingers of one face and two of the other along each edge: parts R1, R2, R3, R2, R1 of the edge.</summary>
    public class TabsTwo : TabsAbstract
    {
        // Ratios clamped to [0.01, 0.5]; R3 = 1 - 2 R1 - 2 R2, and when that is less than Min(R1, R2) the three are
        // scaled so that 2 R1 + 2 R2 + R3 = 1 with R3 = Min(R1, R2).
        public TabsTwo(double ratio1, double ratio2, double length, double thickness) : base(length, thickness)
        {
            Ratio1 = Math.Min(0.5, Math.Max(0.01, ratio1));
            Ratio2 = Math.Min(0.5, Math.Max(0.01, ratio2));
            Ratio3 = 1 - 2 * Ratio1 - 2 * Ratio2;
            var min = Math.Min(Ratio1, Ratio2);
            if (Ratio3 < min)
            {
                var sum = 2 * Ratio1 + 2 * Ratio2 + min;
                Ratio1 /= sum;
                Ratio2 /= sum;
                Ratio3 = min / sum;
            }
        }

        public double Ratio1 { get; }
        public double Ratio2 { get; }
        public double Ratio3 { get; }

        public override List<(double Start, double End, bool First)> GetSegments(double edgeLength, int edgeIndex)
        {
            return Alternate(new[] { Ratio1, Ratio2, Ratio3, Ratio2, Ratio1 }, edgeLength);
        }

        public override string ToString() => $"Finger Joint Two (ratios {Ratio1:0.###}, {Ratio2:0.###}, {Ratio3:0.###}, length {Length}, thickness {Thickness})";
    }
}
