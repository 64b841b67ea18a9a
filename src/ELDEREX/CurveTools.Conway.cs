using System;
using System.Collections.Generic;
using Rhino.Geometry;

namespace ELDEREX
{
    public static partial class CurveTools
    {
        // Conway circle of triangle ABC: each side is extended beyond both of its ends by the length of the side
        // opposite that end; the six points lie on a circle around the incentre of radius sqrt(r^2 + s^2) (r inradius,
        // s semiperimeter). The six points joined by arcs centred on the vertices (radii a, a+b, b, b+c, c, c+a) make a
        // curve of constant width a+b+c, as two arcs on the same vertex have radii summing to the perimeter.
        public static void ConwayCircle(Point3d a, Point3d b, Point3d c, out Polyline triangle, out List<Line> lines, out Circle inCircle, out Circle conwayCircle, out PolyCurve constantWidth)
        {
            triangle = new Polyline(new[] { a, b, c, a });
            var la = b.DistanceTo(c);
            var lb = c.DistanceTo(a);
            var lc = a.DistanceTo(b);
            var s = (la + lb + lc) / 2;
            var area = Vector3d.CrossProduct(b - a, c - a).Length / 2;
            var r = area / s;
            var center = (la * a + lb * b + lc * c) / (2 * s);
            var plane = new Plane(center, b - a, c - a);
            inCircle = new Circle(plane, r);
            conwayCircle = new Circle(plane, Math.Sqrt(r * r + s * s));

            Point3d Beyond(Point3d from, Point3d end, double length)
            {
                var v = end - from;
                v.Unitize();
                return end + length * v;
            }
            var aAB = Beyond(b, a, la);
            var aAC = Beyond(c, a, la);
            var bBC = Beyond(c, b, lb);
            var bBA = Beyond(a, b, lb);
            var cCA = Beyond(a, c, lc);
            var cCB = Beyond(b, c, lc);
            lines = new List<Line> { new Line(aAB, bBA), new Line(bBC, cCB), new Line(cCA, aAC) };

            Arc ArcAround(Point3d o, Point3d from, Point3d to)
            {
                var u = from - o;
                var v = to - o;
                var radius = u.Length;
                u.Unitize();
                v.Unitize();
                var m = u + v;
                m.Unitize();
                return new Arc(from, o + radius * m, to);
            }
            constantWidth = new PolyCurve();
            constantWidth.Append(ArcAround(a, aAB, aAC));
            constantWidth.Append(ArcAround(c, aAC, bBC));
            constantWidth.Append(ArcAround(b, bBC, bBA));
            constantWidth.Append(ArcAround(a, bBA, cCA));
            constantWidth.Append(ArcAround(c, cCA, cCB));
            constantWidth.Append(ArcAround(b, cCB, aAB));
        }
    }
}
