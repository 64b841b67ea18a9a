using System.Collections.Generic;
using Rhino.Geometry;

namespace ELDEREX.Make
{
    /// <summary>Click and basic connector: slides into the first slice and snaps into the second.</summary>
    public class SliceConnectorClickpAndBasic : SliceConnectorClick
    {
        public SliceConnectorClickpAndBasic(double width, double slotWidth, double thickness, double gripLateralMovement, double gripDepth, double gripHeight,
            double gripAngle, double gripUnderAngle, double sheetThickness, double sheetDistance, double offsetInSheet)
            : base(width, slotWidth, thickness, gripLateralMovement, gripDepth, gripHeight, gripAngle, gripUnderAngle, sheetThickness, sheetDistance, offsetInSheet)
        {
        }

        protected override List<Point3d> EndHalf(bool top) => top ? base.EndHalf(true) : BasicEnd();

        // Its one outline, solid and slot (the lists of the base class hold just these).
        public new Curve GetCurve2D() => base.GetCurve2D()[0];

        public new Brep GetObject3D(Plane plane)
        {
            var breps = base.GetObject3D(plane);
            return breps.Count > 0 ? breps[0] : null;
        }

        public new Curve GetHole2D() => base.GetHole2D()[0];

        public override string ToString() => $"Connector Click & Basic (width {Width}, slot {SlotWidth}, thickness {Thickness}, sheets {SheetThickness} every {SheetDistance})";
    }
}
