using Rhino.Geometry;

namespace ELDEREX
{
    public static partial class CurveTools
    {
        // The same polyline as the Clipper2 conversion: within tolerance of the curve.
        public static bool ConvertCurveToPolyline(Curve curve, double tolerance, out Polyline polyline) => Clipper2Rhino.ConvertCurveToPolyline(curve, tolerance, out polyline);
    }
}
