using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;

namespace ELDEREX
{
    /// <summary>Hexagons drawn in the parameters of a surface closed in one direction, so that they go round its seam.</summary>
    public static class HexagonMapping
    {
        // Rings of count hexagons go round the closed direction; the number of rings (at most 1000) makes the hexagons
        // about regular on the surface (mean length round against mean length across). With alignWithSeam two sides of
        // each hexagon run along the seam (hexagons pointing across the rings), else two sides run round the ring.
        // Each hexagon is a closed polyline of surface points; the parts beyond the open ends lie on the edges.
        public static List<Curve> HexagonsOnSurfaceWithSeam(Surface surface, int count, bool alignWithSeam)
        {
            var hexagons = new List<Curve>();
            if (surface == null)
            {
                return hexagons;
            }
            // Round is the closed direction (its ends meet), across the other one.
            var round = Closed(surface, 1) && !Closed(surface, 0) ? 1 : 0;
            Interval du = surface.Domain(round), dv = surface.Domain(1 - round);
            Point3d At(double a, double b)
            {
                a = du.T0 + (((a - du.T0) % du.Length) + du.Length) % du.Length;
                b = Math.Max(dv.T0, Math.Min(dv.T1, b));
                return round == 0 ? surface.PointAt(a, b) : surface.PointAt(b, a);
            }
            double MeanLength(bool roundDirection)
            {
                var total = 0.0;
                for (var k = 0; k < 5; k++)
                {
                    var fixedAt = (k + 0.5) / 5;
                    var previous = Point3d.Unset;
                    for (var i = 0; i <= 32; i++)
                    {
                        var p = roundDirection ? At(du.ParameterAt(i / 32.0), dv.ParameterAt(fixedAt)) : At(du.ParameterAt(fixedAt), dv.ParameterAt(i / 32.0));
                        if (i > 0) total += p.DistanceTo(previous);
                        previous = p;
                    }
                }
                return total / 5;
            }
            double around = MeanLength(true), across = MeanLength(false);
            if (around <= 0 || across <= 0)
            {
                return hexagons;
            }
            // In units of the hexagon's side s: pointing across, a column is sqrt(3) s wide and rows are 1.5 s apart;
            // else a column is 1.5 s wide and rows sqrt(3) s apart.
            double columnWidth = alignWithSeam ? Math.Sqrt(3) : 1.5, rowStep = alignWithSeam ? 1.5 : Math.Sqrt(3);
            var side = around / (count * columnWidth);
            var rows = Math.Max(1, Math.Min(1000, (int)Math.Round(across / (rowStep * side))));
            var su = du.Length / (count * columnWidth);
            var sv = dv.Length / (rows * rowStep);
            for (var r = 0; r <= rows; r++)
            {
                for (var c = 0; c < count; c++)
                {
                    double cu, cv;
                    if (alignWithSeam)
                    {
                        cu = du.T0 + (c + (r % 2 == 1 ? 0.5 : 0)) * columnWidth * su;
                        cv = dv.T0 + r * rowStep * sv;
                    }
                    else
                    {
                        cu = du.T0 + c * columnWidth * su;
                        cv = dv.T0 + (r + (c % 2 == 1 ? 0.5 : 0)) * rowStep * sv;
                    }
                    if (cv - sv * (alignWithSeam ? 1 : Math.Sqrt(3) / 2) >= dv.T1 - 1e-12) continue;
                    var polyline = new Polyline();
                    for (var k = 0; k <= 6; k++)
                    {
                        var angle = (alignWithSeam ? Math.PI / 6 : 0) + (k % 6) * Math.PI / 3;
                        polyline.Add(At(cu + Math.Cos(angle) * su, cv + Math.Sin(angle) * sv));
                    }
                    hexagons.Add(new PolylineCurve(polyline));
                }
            }
            return hexagons;
        }

        private static bool Closed(Surface surface, int direction)
        {
            Interval d = surface.Domain(direction), o = surface.Domain(1 - direction);
            return Enumerable.Range(0, 5).All(i =>
            {
                var t = o.ParameterAt((i + 0.5) / 5);
                var a = direction == 0 ? surface.PointAt(d.T0, t) : surface.PointAt(t, d.T0);
                var b = direction == 0 ? surface.PointAt(d.T1, t) : surface.PointAt(t, d.T1);
                return a.DistanceTo(b) < 1e-9 * Math.Max(1, a.DistanceTo(Point3d.Origin));
            });
        }
    }
}
