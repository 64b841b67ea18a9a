using System;
using System.Collections.Generic;
using System.Linq;
using Clipper2Lib;
using ELDEREX.Topology.Graph;
using Grasshopper;
using Grasshopper.Kernel.Data;
using Rhino.Geometry;

namespace ELDEREX
{
    /// <summary>
    /// Faces of a polyhedron given as closed planar polylines (counter-clockwise seen from outside, so that their
    /// normals point out), with finger joints on the edges two faces share. Each face is worked in its own plane:
    /// along a shared edge the parts its face owns get fingers going Length past the edge, the parts of the other face
    /// notches going Length into it (Length is half the sheet thickness for sheets meeting square).
    /// Planar booleans are done by Clipper2.
    /// </summary>
    public class PlanarPolygonWithTabs
    {
        private readonly List<List<Point3d>> faces = new List<List<Point3d>>();
        private readonly List<Plane> planes = new List<Plane>();
        // For each face and each of its edges, the shared edge on it (null on a naked edge).
        private readonly List<EdgeTabs[]> edgesOfFaces = new List<EdgeTabs[]>();

        public PlanarPolygonWithTabs(List<Curve> curves, double tolerance)
        {
            Tolerance = Math.Max(tolerance, 1e-9);
            foreach (var curve in curves)
            {
                if (curve == null || !curve.TryGetPolyline(out var polyline) || polyline.Count < 3) continue;
                var points = polyline.ToList();
                if (points[0].DistanceTo(points[points.Count - 1]) <= Tolerance) points.RemoveAt(points.Count - 1);
                if (points.Count < 3) continue;
                faces.Add(points);
                planes.Add(FacePlane(points));
            }
            AllEdges = new List<EdgeTabs>();
            for (var i = 0; i < faces.Count; i++) edgesOfFaces.Add(new EdgeTabs[faces[i].Count]);
            for (var i = 0; i < faces.Count; i++)
            {
                for (var j = 0; j < faces[i].Count; j++)
                {
                    if (edgesOfFaces[i][j] != null) continue;
                    var a = faces[i][j];
                    var b = faces[i][(j + 1) % faces[i].Count];
                    for (var k = i + 1; k < faces.Count && edgesOfFaces[i][j] == null; k++)
                    {
                        for (var m = 0; m < faces[k].Count; m++)
                        {
                            var c = faces[k][m];
                            var d = faces[k][(m + 1) % faces[k].Count];
                            var opposite = a.DistanceTo(d) <= Tolerance && b.DistanceTo(c) <= Tolerance;
                            var same = a.DistanceTo(c) <= Tolerance && b.DistanceTo(d) <= Tolerance;
                            if (edgesOfFaces[k][m] != null || (!opposite && !same)) continue;
                            var edge = new EdgeTabs(AllEdges.Count, i, j, k, m, new Line(a, b), same, planes[i], planes[k], Centre(faces[i]), Centre(faces[k]));
                            AllEdges.Add(edge);
                            edgesOfFaces[i][j] = edge;
                            edgesOfFaces[k][m] = edge;
                            break;
                        }
                    }
                }
            }
        }

        public double Tolerance { get; }

        // The edges shared by two faces, in the order they are met going through the faces.
        public List<EdgeTabs> AllEdges { get; }

        public int FaceCount => faces.Count;

        // Contours made by uniting each face with the fingers it owns, then taking away the notches (and, with
        // addCutters, a square of side 2 Length at each corner between two shared edges; with corner, the face
        // owning both fingers at such a corner keeps that square instead). Without boolean, the face and its fingers
        // are given as they are, the notches as negative curves. Item1: contours of each face in a branch,
        // Item2: face planes, Item3: negative curves (what is taken away).
        public Tuple<DataTree<Curve>, DataTree<Plane>, DataTree<Curve>> GetTabedUsingUnion(TabsAbstract tab, double tolerance, bool useClipper, bool addCutters, bool boolean, bool corner)
        {
            var contours = new DataTree<Curve>();
            var planeTree = new DataTree<Plane>();
            var negatives = new DataTree<Curve>();
            var precision = Precision(useClipper ? tolerance : tolerance / 10);
            for (var i = 0; i < faces.Count; i++)
            {
                var path = new GH_Path(i);
                var plane = planes[i];
                var polygon = Polygon2D(i);
                var added = new PathsD();
                var cutters = new PathsD();
                if (tab != null)
                {
                    var n = polygon.Count;
                    var ownsStart = new bool?[n];
                    var ownsEnd = new bool?[n];
                    for (var j = 0; j < n; j++)
                    {
                        var edge = edgesOfFaces[i][j];
                        if (edge == null) continue;
                        var segments = Segments(tab, i, j);
                        foreach (var (s0, s1, own) in segments)
                        {
                            (own ? added : cutters).Add(EdgeRectangle(polygon, j, s0, s1, -tab.Length, tab.Length));
                        }
                        ownsStart[j] = segments[0].Own;
                        ownsEnd[j] = segments[segments.Count - 1].Own;
                    }
                    for (var j = 0; j < n; j++)
                    {
                        var before = (j + n - 1) % n;
                        if (ownsEnd[before] == null || ownsStart[j] == null) continue;
                        var square = Square(polygon[j], tab.Length);
                        if (corner && ownsEnd[before] == true && ownsStart[j] == true)
                        {
                            added.Add(square);
                        }
                        else if (addCutters)
                        {
                            cutters.Add(square);
                        }
                    }
                }
                if (boolean)
                {
                    var united = Clipper.Union(new PathsD { polygon }, added, FillRule.NonZero, precision);
                    var result = cutters.Count > 0 ? Clipper.Difference(united, cutters, FillRule.NonZero, precision) : united;
                    contours.AddRange(result.Select(p => ToCurve(p, plane)), path);
                }
                else
                {
                    contours.Add(ToCurve(polygon, plane), path);
                    contours.AddRange(added.Select(p => ToCurve(p, plane)), path);
                }
                negatives.AddRange(cutters.Select(p => ToCurve(p, plane)), path);
                planeTree.Add(plane, path);
            }
            return Tuple.Create(contours, planeTree, negatives);
        }

        // Contours made by walking along each face: on a shared edge the outline steps out by Length on the face's own
        // parts and in by Length on the other's, corners meeting where the neighbouring offset lines cross. With
        // boolean the outline is cleaned of self-crossings (a union by Clipper2). Item3: the notches.
        public Tuple<DataTree<Curve>, DataTree<Plane>, DataTree<Curve>> GetTabed(TabsAbstract tab, double tolerance, bool useClipper, bool boolean)
        {
            var contours = new DataTree<Curve>();
            var planeTree = new DataTree<Plane>();
            var negatives = new DataTree<Curve>();
            var precision = Precision(useClipper ? tolerance : tolerance / 10);
            for (var i = 0; i < faces.Count; i++)
            {
                var path = new GH_Path(i);
                var plane = planes[i];
                var polygon = Polygon2D(i);
                var n = polygon.Count;
                // Outline of each edge as pieces (offset, from, to) along the edge.
                var pieces = new List<List<(double Offset, double S0, double S1)>>();
                for (var j = 0; j < n; j++)
                {
                    var length = Distance(polygon[j], polygon[(j + 1) % n]);
                    if (tab == null || edgesOfFaces[i][j] == null)
                    {
                        pieces.Add(new List<(double, double, double)> { (0.0, 0.0, length) });
                        continue;
                    }
                    var list = new List<(double, double, double)>();
                    foreach (var (s0, s1, own) in Segments(tab, i, j))
                    {
                        list.Add((own ? tab.Length : -tab.Length, s0, s1));
                        if (!own) negatives.Add(ToCurve(EdgeRectangle(polygon, j, s0, s1, -tab.Length, 0), plane), path);
                    }
                    pieces.Add(list);
                }
                var outline = new PathD();
                for (var j = 0; j < n; j++)
                {
                    var edgePieces = pieces[j];
                    for (var p = 0; p < edgePieces.Count; p++)
                    {
                        var (offset, s0, s1) = edgePieces[p];
                        if (p == 0)
                        {
                            var before = (j + n - 1) % n;
                            var last = pieces[before][pieces[before].Count - 1];
                            outline.Add(Corner(polygon, before, last.Offset, j, offset));
                        }
                        else
                        {
                            outline.Add(Along(polygon, j, s0, offset));
                        }
                        if (p < edgePieces.Count - 1) outline.Add(Along(polygon, j, s1, offset));
                    }
                }
                var result = boolean ? Clipper.Union(new PathsD { outline }, new PathsD(), FillRule.NonZero, precision) : new PathsD { outline };
                contours.AddRange(result.Select(p => ToCurve(p, plane)), path);
                planeTree.Add(plane, path);
            }
            return Tuple.Create(contours, planeTree, negatives);
        }

        // Segments of edge j of face i as that face goes along it, with whether the face owns them.
        private List<(double S0, double S1, bool Own)> Segments(TabsAbstract tab, int i, int j)
        {
            var edge = edgesOfFaces[i][j];
            var length = edge.Line.Length;
            var first = edge.FaceA == i;
            var reversed = !first && !edge.SameDirection;
            var result = new List<(double, double, bool)>();
            foreach (var (s0, s1, owner) in tab.GetSegments(length, edge.Index))
            {
                result.Add(reversed ? (length - s1, length - s0, owner == first) : (s0, s1, owner == first));
            }
            if (reversed) result.Reverse();
            return result;
        }

        private static Point3d Centre(List<Point3d> points)
        {
            var c = Point3d.Origin;
            foreach (var p in points) c += p;
            return c / points.Count;
        }

        // Plane at the centre of the face, normal by Newell's method (so the face turns counter-clockwise around it),
        // X axis along the first edge.
        private static Plane FacePlane(List<Point3d> points)
        {
            var normal = Vector3d.Zero;
            for (var i = 0; i < points.Count; i++)
            {
                var a = points[i];
                var b = points[(i + 1) % points.Count];
                normal += new Vector3d((a.Y - b.Y) * (a.Z + b.Z), (a.Z - b.Z) * (a.X + b.X), (a.X - b.X) * (a.Y + b.Y));
            }
            normal.Unitize();
            var x = points[1] - points[0];
            x -= (x * normal) * normal;
            x.Unitize();
            return new Plane(Centre(points), x, Vector3d.CrossProduct(normal, x));
        }

        private PathD Polygon2D(int i)
        {
            var plane = planes[i];
            var path = new PathD();
            foreach (var p in faces[i])
            {
                plane.ClosestParameter(p, out var u, out var v);
                path.Add(new PointD(u, v));
            }
            return path;
        }

        private static double Distance(PointD a, PointD b) => Math.Sqrt((b.x - a.x) * (b.x - a.x) + (b.y - a.y) * (b.y - a.y));

        // Unit direction of edge j and its outward normal (the polygon turning counter-clockwise).
        private static (PointD Direction, PointD Out) Frame(PathD polygon, int j)
        {
            var a = polygon[j];
            var b = polygon[(j + 1) % polygon.Count];
            var l = Distance(a, b);
            var d = new PointD((b.x - a.x) / l, (b.y - a.y) / l);
            return (d, new PointD(d.y, -d.x));
        }

        private static PointD Along(PathD polygon, int j, double s, double offset)
        {
            var (d, o) = Frame(polygon, j);
            var a = polygon[j];
            return new PointD(a.x + d.x * s + o.x * offset, a.y + d.y * s + o.y * offset);
        }

        // Where the line of edge j0 moved out by offset0 crosses that of edge j1 moved out by offset1.
        private static PointD Corner(PathD polygon, int j0, double offset0, int j1, double offset1)
        {
            var (d0, _) = Frame(polygon, j0);
            var (d1, _) = Frame(polygon, j1);
            var p0 = Along(polygon, j0, 0, offset0);
            var p1 = Along(polygon, j1, 0, offset1);
            var cross = d0.x * d1.y - d0.y * d1.x;
            if (Math.Abs(cross) < 1e-9) return p1;
            var t = ((p1.x - p0.x) * d1.y - (p1.y - p0.y) * d1.x) / cross;
            return new PointD(p0.x + d0.x * t, p0.y + d0.y * t);
        }

        // Counter-clockwise, as the faces and the corner squares, so that overlapping pieces add up.
        private static PathD EdgeRectangle(PathD polygon, int j, double s0, double s1, double offset0, double offset1)
        {
            return new PathD { Along(polygon, j, s0, offset0), Along(polygon, j, s0, offset1), Along(polygon, j, s1, offset1), Along(polygon, j, s1, offset0) };
        }

        private static PathD Square(PointD c, double half)
        {
            return new PathD { new PointD(c.x - half, c.y - half), new PointD(c.x + half, c.y - half), new PointD(c.x + half, c.y + half), new PointD(c.x - half, c.y + half) };
        }

        // Decimal places kept by Clipper2 for the tolerance (it keeps at most 8).
        private static int Precision(double tolerance) => Math.Max(0, Math.Min(8, (int)Math.Ceiling(-Math.Log10(Math.Max(tolerance, 1e-8)))));

        private static Curve ToCurve(PathD path, Plane plane)
        {
            var polyline = new Polyline(path.Select(p => plane.PointAt(p.x, p.y)));
            polyline.Add(polyline[0]);
            return new PolylineCurve(polyline);
        }
    }
}
