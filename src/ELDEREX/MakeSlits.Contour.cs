using System;
using System.Collections.Generic;
using System.Linq;
using Clipper2Lib;
using Grasshopper;
using Grasshopper.Kernel.Data;
using Rhino.Geometry;

namespace ELDEREX
{
    public static partial class MakeSlits
    {
        // The outline of a sheet of the given thickness centred on the plane, cut to follow the solid: nCuts sections
        // spread across the sheet (from shift inside one face to shift inside the other; one cut is the plane itself),
        // each a region (even-odd); intern keeps what all the sections share (the sheet stays inside the solid), else
        // what any covers. The result is offset by offset (outwards when positive) and lies on the plane.
        // Item1: the raw sections, a branch per cut; Item2: the contours.
        public static Tuple<DataTree<Curve>, List<Curve>> GetContourWithThickness(Mesh mesh, Plane plane, double thickness, double offset, bool intern, int nCuts, double shift, double tolerance)
        {
            tolerance = Math.Max(Math.Abs(tolerance), 1e-6);
            nCuts = Math.Max(1, nCuts);
            var half = Math.Max(0, Math.Abs(thickness) / 2 - Math.Abs(shift));
            var raw = new DataTree<Curve>();
            Paths64 result = null;
            for (var i = 0; i < nCuts; i++)
            {
                var d = nCuts == 1 ? 0 : -half + 2 * half * i / (nCuts - 1);
                var cut = new Plane(plane.Origin + plane.ZAxis * d, plane.XAxis, plane.YAxis);
                var section = MeshSection(mesh, cut, tolerance);
                raw.AddRange(section, new GH_Path(i));
                var region = Clipper.Union(Clipper2Rhino.ToPaths(section, plane, tolerance), FillRule.EvenOdd);
                result = result == null ? region : intern ? Clipper.Intersect(result, region, FillRule.NonZero) : Clipper.Union(result, region, FillRule.NonZero);
            }
            if (Math.Abs(offset) > 0)
            {
                result = Clipper.InflatePaths(result, offset / tolerance, JoinType.Round, EndType.Polygon, 2.0, 0.25);
            }
            return Tuple.Create(raw, Clipper2Rhino.ToCurves(result, plane, tolerance));
        }

        // The same for a Brep, through its mesh (the cuts from tolerance inside the sheet's faces).
        public static Tuple<DataTree<Curve>, List<Curve>> GetContourWithThickness(Brep brep, Plane plane, double thickness, double offset, bool intern, int nCuts, double tolerance)
        {
            var mesh = new Mesh();
            mesh.Append(Mesh.CreateFromBrep(brep, MeshingParameters.QualityRenderMesh) ?? new Mesh[0]);
            return GetContourWithThickness(mesh, plane, thickness, offset, intern, nCuts, tolerance, tolerance);
        }
    }
}
