using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;

namespace ELDEREX
{
    /// <summary>
    /// Egg profiles and eggs as surfaces of revolution: Moss's Euclidean egg (four circle arcs) and the
    /// Narushin-Romanov-Griffin equations for avian eggs, with L the length, B the maximum breadth, w the shift of
    /// the maximum breadth from the middle and D the diameter at L/4 from the pointed end:
    /// equation 1 is Hügelschäffer's ovoid, equation 3 the pyriform egg that equation 5 (the universal formula) blends
    /// with the ovoid so that the diameter at L/4 is D.
    /// </summary>
    public static class Egg
    {
        // The half profile of an egg: radius at x in [-L/2, L/2], blunt end at -L/2.
        private delegate double Profile(double x);

        private static double Shift(double length, double breadth, double n) => (length - breadth) / (2 * Math.Max(n, 1e-3));

        // Equation 1: y = B/2 sqrt((L² - 4x²) / (L² + 8wx + 4w²)), whose maximum B/2 is at x = -w.
        private static double Ovoid(double L, double B, double w, double x)
        {
            var den = L * L + 8 * w * x + 4 * w * w;
            return den > 0 ? B / 2 * Math.Sqrt(Math.Max(0, L * L - 4 * x * x) / den) : 0;
        }

        // The factor that narrows the ovoid towards its pointed end: 1 at the blunt end.
        private static double PyriformRoot(double L, double w, double x)
        {
            var den = 2 * (L - 2 * w) * x * x + (L * L + 8 * L * w - 4 * w * w) * x + 2 * L * w * w + L * L * w + L * L * L;
            var num = L * (L * L + 8 * w * x + 4 * w * w);
            return den > 0 ? Math.Sqrt(Math.Max(0, num / den)) : 1;
        }

        // Equation 3: the ovoid times that factor.
        private static double Pyriform(double L, double B, double w, double x) => Ovoid(L, B, w, x) * PyriformRoot(L, w, x);

        // Equation 5: ovoid * (1 - K (1 - root)), K chosen so that the diameter at x = L/4 is D.
        private static double Universal(double L, double B, double w, double D, double x)
        {
            var q = Math.Sqrt(L * L + 2 * w * L + 4 * w * w);
            var s = Math.Sqrt(5.5 * L * L + 11 * L * w + 4 * w * w);
            var den = Math.Sqrt(3) * B * L * (s - 2 * q);
            var k = Math.Abs(den) > 1e-12 ? s * (Math.Sqrt(3) * B * L - 2 * D * q) / den : 0;
            return Math.Max(0, Ovoid(L, B, w, x) * (1 - k * (1 - PyriformRoot(L, w, x))));
        }

        // Moss's egg of length L: a half circle of radius r = L / (4 - sqrt2), two arcs of radius 2r centred on the ends
        // of its diameter and a cap of radius (2 - sqrt2) r centred on the top of the circle.
        private static double Moss(double L, double x)
        {
            var r = L / (4 - Math.Sqrt(2));
            var z = x + L / 2;
            if (z <= r)
            {
                return Math.Sqrt(Math.Max(0, r * r - (z - r) * (z - r)));
            }
            if (z <= r + Math.Sqrt(2) * r)
            {
                return Math.Sqrt(Math.Max(0, 4 * r * r - (z - r) * (z - r))) - r;
            }
            var cap = (2 - Math.Sqrt(2)) * r;
            return Math.Sqrt(Math.Max(0, cap * cap - (z - 2 * r) * (z - 2 * r)));
        }

        // Points of the half profile in the world XY plane between two fractions of the length, denser at the tips.
        private static Curve ProfileCurve(Profile profile, double length, int nDiv, double start = 0, double end = 1)
        {
            nDiv = Math.Max(2, Math.Min(200, nDiv));
            var pts = new List<Point3d>();
            for (var i = 0; i <= nDiv; i++)
            {
                var f = start + (end - start) * (1 - Math.Cos(Math.PI * i / nDiv)) / 2;
                var x = length * (f - 0.5);
                pts.Add(new Point3d(x, profile(x), 0));
            }
            return Curve.CreateInterpolatedCurve(pts, 3);
        }

        // The profile turned about the plane's Z axis, the blunt tip on the plane's origin.
        private static Surface Revolve(Plane plane, Curve profile, double length)
        {
            profile.Transform(Transform.PlaneToPlane(new Plane(new Point3d(-length / 2, 0, 0), Vector3d.YAxis, Vector3d.ZAxis), plane));
            return RevSurface.Create(profile, new Line(plane.Origin, plane.Origin + plane.ZAxis * length));
        }

        public static Tuple<Curve, Curve, Curve> EggCurves(double height, double breadthRatio, double dl4Ratio, double n, int nDiv)
        {
            double L = height, B = breadthRatio * height, w = Shift(L, B, n), D = dl4Ratio * height;
            return Tuple.Create(ProfileCurve(x => Ovoid(L, B, w, x), L, nDiv), ProfileCurve(x => Pyriform(L, B, w, x), L, nDiv), ProfileCurve(x => Universal(L, B, w, D, x), L, nDiv));
        }

        public static Surface EggSurfacesEquation0(Plane plane, double height, int nDiv)
        {
            return Revolve(plane, ProfileCurve(x => Moss(height, x), height, nDiv), height);
        }

        public static Surface EggSurfacesEquation1(Plane plane, double height, double breadthRatio, double n, int nDiv)
        {
            double L = height, B = breadthRatio * height, w = Shift(L, B, n);
            return Revolve(plane, ProfileCurve(x => Ovoid(L, B, w, x), L, nDiv), L);
        }

        public static Surface EggSurfacesEquation3(Plane plane, double height, double breadthRatio, double n, int nDiv)
        {
            double L = height, B = breadthRatio * height, w = Shift(L, B, n);
            return Revolve(plane, ProfileCurve(x => Pyriform(L, B, w, x), L, nDiv), L);
        }

        public static Surface EggSurfacesEquation5(Plane plane, double height, double breadthRatio, double dl4Ratio, double n, int nDiv)
        {
            double L = height, B = breadthRatio * height, w = Shift(L, B, n), D = dl4Ratio * height;
            return Revolve(plane, ProfileCurve(x => Universal(L, B, w, D, x), L, nDiv), L);
        }

        // The egg of equation 5 between two fractions of its length from the blunt tip, open at both cuts.
        public static Brep EggSurfacesEquation5_trimmed(Plane plane, double height, double breadthRatio, double dl4Ratio, double n, int nDiv, double trimStart, double trimEnd)
        {
            double L = height, B = breadthRatio * height, w = Shift(L, B, n), D = dl4Ratio * height;
            var start = Math.Max(0, Math.Min(1, Math.Min(trimStart, trimEnd)));
            var end = Math.Max(0, Math.Min(1, Math.Max(trimStart, trimEnd)));
            if (end - start < 1e-6)
            {
                return null;
            }
            return Revolve(plane, ProfileCurve(x => Universal(L, B, w, D, x), L, nDiv, start, end), L)?.ToBrep();
        }
    }
}
