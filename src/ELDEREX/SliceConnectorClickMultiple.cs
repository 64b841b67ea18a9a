using System;
using System.Collections.Generic;
using Rhino.Geometry;

namespace ELDEREX.Make
{
    /// <summary>
    /// Click connector clicking at several depths: the two arms of each end carry N barbs (1 to 10) one above the other,
    /// each as the single click's; the slit goes L (the arms' bending length) further down and ends in a round relief
    /// of radius R.
    /// </summary>
    public class SliceConnectorClickMultiple : SliceConnectorClick
    {
        public SliceConnectorClickMultiple(double width, double slotWidth, double thickness, double gripLateralMovement, double gripDepth, double gripHeight,
            double gripAngle, double gripUnderAngle, double sheetThickness, double sheetDistance, double offsetInSheet, int n, double r, double l)
            : base(width, slotWidth, thickness, gripLateralMovement, gripDepth, gripHeight, gripAngle, gripUnderAngle, sheetThickness, sheetDistance, offsetInSheet)
        {
            N = Math.Max(1, Math.Min(n, 10));
            R = r;
            L = l;
        }

        public int N { get; }
        public double R { get; }
        public double L { get; }

        protected override List<Point3d> EndHalf(bool top) => ClickEnd(GripLateralMovement, GripDepth, GripHeight, GripAngle, GripUnderAngle, N, L, R);

        public override string ToString() => $"Connector Click Multiple ({N} clicks, width {Width}, slot {SlotWidth}, thickness {Thickness}, sheets {SheetThickness} every {SheetDistance})";
    }
}
