using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;

namespace ELDEREX.Make
{
    /// <summary>
    /// A flat connector (cut from a sheet of its Thickness) standing square between two parallel slices of
    /// SheetThickness whose middle planes are SheetDistance apart: a body of Width between the slices and, at each end,
    /// a tenon of SlotWidth through a slot of the slice, the slot OffsetInSheet larger on each side.
    /// Drawn in a local frame: x across the connector, y along the slices' normal, y = 0 on the first slice's middle
    /// plane and y = SheetDistance on the second's. Placed on a plane: x along its X axis, y along its Z axis, the
    /// connector's thickness along its Y axis.
    /// </summary>
    public abstract class SliceConnector
    {
        protected SliceConnector(double width, double slotWidth, double thickness, double sheetThickness, double sheetDistance, double offsetInSheet)
        {
            Width = Math.Abs(width);
            SlotWidth = Math.Min(Math.Abs(slotWidth), Width);
            Thickness = Math.Abs(thickness);
            SheetThickness = Math.Abs(sheetThickness);
            SheetDistance = Math.Max(Math.Abs(sheetDistance), SheetThickness);
            OffsetInSheet = offsetInSheet;
        }

        public double Width { get; }
        public double SlotWidth { get; }
        public double Thickness { get; }
        public double SheetThickness { get; }
        public double SheetDistance { get; }
        public double OffsetInSheet { get; }

        public double GetSheetThickness() => SheetThickness;

        public double GetSheetDistance() => SheetDistance;

        // Right half (x >= 0) of an end, in the frame of its slice (y = 0 on the slice's middle plane, y growing out of
        // the connector): from the corner of the body's shoulder to the axis x = 0.
        protected abstract List<Point3d> EndHalf(bool top);

        // The connector's outline in the local frame, counter-clockwise.
        public Polyline Outline()
        {
            var bottom = EndHalf(false).Select(p => new Point3d(p.X, -p.Y, 0)).ToList();
            var top = EndHalf(true).Select(p => new Point3d(p.X, SheetDistance + p.Y, 0)).ToList();
            var points = new List<Point3d>();
            points.AddRange(Enumerable.Reverse(bottom));
            points.AddRange(top);
            points.AddRange(Enumerable.Reverse(top).Select(p => new Point3d(-p.X, p.Y, 0)));
            points.AddRange(bottom.Select(p => new Point3d(-p.X, p.Y, 0)));
            var outline = new Polyline();
            foreach (var p in points)
            {
                if (outline.Count == 0 || outline[outline.Count - 1].DistanceTo(p) > 1e-9) outline.Add(p);
            }
            if (outline[0].DistanceTo(outline[outline.Count - 1]) > 1e-9) outline.Add(outline[0]);
            return outline;
        }

        // The slot cut in a slice: SlotWidth by Thickness, OffsetInSheet larger on each side, centred on the origin.
        public Polyline Hole()
        {
            var x = SlotWidth / 2 + OffsetInSheet;
            var y = Thickness / 2 + OffsetInSheet;
            return new Polyline { new Point3d(-x, -y, 0), new Point3d(x, -y, 0), new Point3d(x, y, 0), new Point3d(-x, y, 0), new Point3d(-x, -y, 0) };
        }

        public List<Curve> GetCurve2D() => new List<Curve> { new PolylineCurve(Outline()) };

        public List<Curve> GetHole2D() => new List<Curve> { new PolylineCurve(Hole()) };

        // The outline standing on the plane (x along X, y along Z), in the middle of the connector's thickness.
        public List<Curve> GetCurve3D(Plane plane) => new List<Curve> { new PolylineCurve(Outline().Select(p => plane.Origin + p.X * plane.XAxis + p.Y * plane.ZAxis)) };

        // The connector as a solid: its outline extruded by Thickness along the plane's Y axis, centred on the plane.
        public List<Brep> GetObject3D(Plane plane)
        {
            var curve = GetCurve3D(plane)[0];
            curve.Translate(plane.YAxis * (-Thickness / 2));
            curve.TryGetPlane(out var curvePlane);
            var extrusion = Extrusion.Create(curve, curvePlane.ZAxis * plane.YAxis >= 0 ? Thickness : -Thickness, true);
            return extrusion == null ? new List<Brep>() : new List<Brep> { extrusion.ToBrep() };
        }

        // The slot to cut in the slice lying on the plane (x along X, y along Y): where the slice must not be.
        public List<Curve> GetNoCut3D(Plane plane) => new List<Curve> { new PolylineCurve(Hole().Select(p => plane.PointAt(p.X, p.Y))) };

        // A plain tenon through the slice, flush with its far face.
        protected List<Point3d> BasicEnd()
        {
            var t = SheetThickness / 2;
            return new List<Point3d> { new Point3d(Width / 2, -t, 0), new Point3d(SlotWidth / 2, -t, 0), new Point3d(SlotWidth / 2, t, 0), new Point3d(0, t, 0) };
        }

        // A tenon through the slice ending in two barbs past its far face: the tenon is split by a slit as wide as
        // twice the lateral movement and gripDepth deep, so that the arms can close and the barbs (gripLateralMovement
        // wide, gripHeight high) pass the slot. The barbs' undersides rise outwards by underAngle (radians) to take up a
        // thinner or thicker sheet, their outer faces lean in by gripAngle (radians) to enter the slot.
        // With more barbs, each arm carries them one above the other (clicking at as many depths); the slit then goes bend
        // further down and, for a relief above 0, ends in a round hole of that radius (at least the slit's half width).
        protected List<Point3d> ClickEnd(double lateral, double gripDepth, double gripHeight, double gripAngle, double underAngle, int barbs = 1, double bend = 0, double relief = 0)
        {
            var t = SheetThickness / 2;
            var s = SlotWidth / 2;
            lateral = Math.Max(0, Math.Min(lateral, s * 0.9));
            var yUnder = t + lateral * Math.Tan(underAngle);
            var yBarb = Math.Max(t + gripHeight, yUnder);
            var yTop = yBarb + (gripAngle > 1e-6 ? lateral / Math.Tan(gripAngle) : 0);
            var points = new List<Point3d> { new Point3d(Width / 2, -t, 0), new Point3d(s, -t, 0), new Point3d(s, t, 0) };
            for (var k = 0; k < barbs; k++)
            {
                var dy = k * (yTop - t);
                points.Add(new Point3d(s + lateral, yUnder + dy, 0));
                points.Add(new Point3d(s + lateral, yBarb + dy, 0));
                points.Add(new Point3d(s, yTop + dy, 0));
            }
            var yEnd = yTop + (barbs - 1) * (yTop - t);
            if (lateral > 0 && gripDepth + bend > 0)
            {
                var yBottom = Math.Max(yTop - gripDepth - bend, -SheetDistance / 2);
                points.Add(new Point3d(lateral, yEnd, 0));
                if (relief > 0)
                {
                    // The hole stays in the body where it is wider than the slot, and half an arm clear of the connector's middle.
                    var r = Math.Min(Math.Max(relief, lateral), 0.9 * Width / 2);
                    if (r > 0.9 * s) yBottom = Math.Min(yBottom, -t - Math.Sqrt(r * r - 0.81 * s * s));
                    yBottom = Math.Max(yBottom, -SheetDistance / 2 + r + (s - lateral) / 2);
                    var a0 = Math.Asin(lateral / r);
                    var segments = (int)Math.Ceiling((Math.PI - a0) / (Math.PI / 16));
                    for (var i = 0; i <= segments; i++)
                    {
                        var a = a0 + (Math.PI - a0) * i / segments;
                        points.Add(new Point3d(i == segments ? 0 : r * Math.Sin(a), yBottom + r * Math.Cos(a), 0));
                    }
                    return points;
                }
                points.Add(new Point3d(lateral, yBottom, 0));
                points.Add(new Point3d(0, yBottom, 0));
            }
            else
            {
                points.Add(new Point3d(0, yEnd, 0));
            }
            return points;
        }
    }
}
