/*
 * Stores five grip settings and passes them unchanged to the base class's barbed-end builder for
 * both ends. As a result, top and bottom snap in the same way, each with a single barb and no
 * relief hole.
 */
using System.Collections.Generic;
using Rhino.Geometry;

namespace ELDEREX.Make
{
    /// <summary>Click connector: both ends snap into their slices with split, barbed tenons.</summary>
    public class SliceConnectorClick : SliceConnector
    {
        public SliceConnectorClick(double width, double slotWidth, double thickness, double gripLateralMovement, double gripDepth, double gripHeight,
            double gripAngle, double gripUnderAngle, double sheetThickness, double sheetDistance, double offsetInSheet)
            : base(width, slotWidth, thickness, sheetThickness, sheetDistance, offsetInSheet)
        {
            // Stored as given: ClickEnd later clamps the lateral movement to between 0 and 0.9 of
            // half the slot, and reads both angles in radians.
            GripLateralMovement = gripLateralMovement;
            GripDepth = gripDepth;
            GripHeight = gripHeight;
            GripAngle = gripAngle;
            GripUnderAngle = gripUnderAngle;
        }

        public double GripLateralMovement { get; }
        public double GripDepth { get; }
        public double GripHeight { get; }
        public double GripAngle { get; }
        public double GripUnderAngle { get; }

        /// <summary>
        /// Example: a sheet of 6 and a slot of 10 give t = 3 and s = 5; with lateral 1, height 2,
        /// under angle 0 and grip angle pi/4, the barb's underside sits at 3, its tip at 5, and its
        /// top meets the slot edge again at 6.
        /// </summary>
        protected override List<Point3d> EndHalf(bool top) => ClickEnd(GripLateralMovement, GripDepth, GripHeight, GripAngle, GripUnderAngle);

        public override string ToString() => $"Connector Click (width {Width}, slot {SlotWidth}, thickness {Thickness}, sheets {SheetThickness} every {SheetDistance})";
    }
}
