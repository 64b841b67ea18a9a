using System;
using System.Collections.Generic;
using Rhino.Geometry;

namespace ELDEREX
{
    public static partial class BrepTools
    {
        /// <summary>
        /// Holes of a solid: cylindrical faces with air on their axis. For each: Plane0 at the opening (Z out of the
        /// hole), Plane1 at the other end (the bottom unless the hole goes through), the radius, whether it goes through
        /// (air beyond both ends), whether it is partial, the ratio of the face area over the full cylinder's and the axis
        /// from Plane0 to Plane1. Holes whose ratio is below ratioMin are left out.
        /// </summary>
        public static Tuple<List<Plane>, List<Plane>, List<double>, List<bool>, List<bool>, List<double>, List<Line>> FindHolesInBrep(Brep brep, double tolerance, double ratioMin)
        {
            var planes0 = new List<Plane>();
            var planes1 = new List<Plane>();
            var radii = new List<double>();
            var bothSides = new List<bool>();
            var partials = new List<bool>();
            var ratios = new List<double>();
            var axes = new List<Line>();
            foreach (var face in brep.Faces)
            {
                if (!face.TryGetFiniteCylinder(out var cylinder, tolerance))
                {
                    continue;
                }
                var bottom = cylinder.CircleAt(cylinder.Height1).Center;
                var top = cylinder.CircleAt(cylinder.Height2).Center;
                if (brep.IsPointInside(0.5 * (bottom + top), tolerance, false))
                {
                    continue;
                }
                var ratio = face.DuplicateFace(false).GetArea() / (2 * Math.PI * cylinder.Radius * cylinder.TotalHeight);
                if (ratio < ratioMin)
                {
                    continue;
                }
                var step = Math.Max(2 * tolerance, 1e-3 * cylinder.TotalHeight);
                var topOpen = !brep.IsPointInside(top + cylinder.Axis * step, tolerance, false);
                var bottomOpen = !brep.IsPointInside(bottom - cylinder.Axis * step, tolerance, false);
                if (!topOpen && bottomOpen)
                {
                    (top, bottom) = (bottom, top);
                }
                var outward = top - bottom;
                outward.Unitize();
                planes0.Add(new Plane(top, outward));
                planes1.Add(new Plane(bottom, outward));
                radii.Add(cylinder.Radius);
                bothSides.Add(topOpen && bottomOpen);
                partials.Add(ratio < 1 - tolerance);
                ratios.Add(ratio);
                axes.Add(new Line(top, bottom));
            }
            return Tuple.Create(planes0, planes1, radii, bothSides, partials, ratios, axes);
        }
    }
}
