/*
 * Gives both ends of the shared connector outline the same plain tenon, so the outline is
 * symmetric from top to bottom.
 */
using System.Collections.Generic;
using Rhino.Geometry;

namespace ELDEREX.Make
{
    /// <summary>Basic connector: a rectangular section whose tenons slide into both slices.</summary>
    public class SliceConnectorBasic : SliceConnector
    {
        public SliceConnectorBasic(double width, double slotWidth, double thickness, double sheetThickness, double sheetDistance, double offsetInSheet)
            : base(width, slotWidth, thickness, sheetThickness, sheetDistance, offsetInSheet)
        {
        }

        /// <summary>
        /// Ignores top: each tenon is SlotWidth wide and ends flush with the far face of its slice.
        /// </summary>
        protected override List<Point3d> EndHalf(bool top) => BasicEnd();

        /// <summary>
        /// OffsetInSheet is not shown.
        /// </summary>
        public override string ToString() => $"Connector Basic (width {Width}, slot {SlotWidth}, thickness {Thickness}, sheets {SheetThickness} every {SheetDistance})";
    }
}
