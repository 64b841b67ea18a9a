using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;
using Rhino.Geometry.Intersect;

namespace ELDEREX
{
    public static partial class MeshTools
    {
        // For each polyline, the minimum ellipse around its points gives the two horizontal radii (times scale) of an
        // ellipsoid whose height is heightRatio times the smaller one. Without a mesh the ellipsoid sits at the ellipse's
        // centre and plane; with a mesh its centre goes to the point of the mesh along the ellipse's normal (the closest
        // point when the line misses) and its vertical axis to the mesh normal there. With deform, every vertex is moved
        // along that axis by the height of the mesh under it (under its point of the main axis only with followX), so that
        // the ellipsoid follows the mesh. Precision is the angular step of the meshing (radians, rounded so that the axes' ends are vertices).
        public static List<Mesh> EllipsoidFromPolylinesOnMesh(List<Polyline> polylines, Mesh mesh, double heightRatio, double scale, double precision, bool deform, bool followX)
        {
            var ellipsoids = new List<Mesh>();
            var size = mesh == null ? 0 : mesh.GetBoundingBox(true).Diagonal.Length;
            var around = 4 * Math.Max(2, (int)Math.Ceiling(Math.PI / 2 / Math.Max(precision, 1e-3)));
            var up = Math.Max(4, around / 2);
            foreach (var polyline in polylines)
            {
                var points = polyline.ToList();
                if (points.Count > 2 && points[0].DistanceTo(points[points.Count - 1]) < 1e-9) points.RemoveAt(points.Count - 1);
                var ellipse = CurveTools.MinimumEllipseFromPoints(points, 1e-9);
                if (!ellipse.IsValid) continue;
                double a = ellipse.Radius1 * scale, b = ellipse.Radius2 * scale, c = heightRatio * Math.Min(a, b);
                var plane = ellipse.Plane;
                var reach = size + plane.Origin.DistanceTo(mesh == null ? plane.Origin : mesh.ClosestPoint(plane.Origin)) + a;
                if (mesh != null)
                {
                    var point = HitAlong(mesh, plane.Origin, plane.ZAxis, reach, out var face) ?? mesh.ClosestPoint(plane.Origin);
                    if (face < 0) face = mesh.ClosestMeshPoint(point, 0).FaceIndex;
                    var f = mesh.Faces[face];
                    var normal = Vector3d.CrossProduct(mesh.Vertices[f.C] - mesh.Vertices[f.A], mesh.Vertices[f.D] - mesh.Vertices[f.B]);
                    normal.Unitize();
                    var x = plane.XAxis - normal * (plane.XAxis * normal);
                    plane = x.IsTiny() ? new Plane(point, normal) : new Plane(point, x, Vector3d.CrossProduct(normal, x));
                }
                var ellipsoid = new Mesh();
                for (var j = 0; j <= up; j++)
                {
                    var phi = -Math.PI / 2 + Math.PI * j / up;
                    for (var i = 0; i < around; i++)
                    {
                        var theta = 2 * Math.PI * i / around;
                        double px = a * Math.Cos(theta) * Math.Cos(phi), py = b * Math.Sin(theta) * Math.Cos(phi), pz = c * Math.Sin(phi);
                        if (mesh != null && deform)
                        {
                            var under = plane.PointAt(px, followX ? 0 : py);
                            var hit = HitAlong(mesh, under, plane.ZAxis, reach, out _);
                            if (hit != null) pz += (hit.Value - under) * plane.ZAxis;
                        }
                        ellipsoid.Vertices.Add(plane.PointAt(px, py, pz));
                    }
                }
                for (var j = 0; j < up; j++)
                {
                    for (var i = 0; i < around; i++)
                    {
                        int k = j * around + i, next = j * around + (i + 1) % around;
                        ellipsoid.Faces.AddFace(k, next, next + around, k + around);
                    }
                }
                // The rings of the poles are single points: weld them and drop the faces that collapse.
                ellipsoid = WeldVerticesWithTolerance_Optimized(ellipsoid, 1e-9 + 1e-6 * Math.Min(a, b));
                ellipsoid.Normals.ComputeNormals();
                ellipsoids.Add(ellipsoid);
            }
            return ellipsoids;
        }

        // The mesh point on the line through the point along the direction that is nearest to the point (and its face), or null.
        private static Point3d? HitAlong(Mesh mesh, Point3d point, Vector3d direction, double reach, out int face)
        {
            var d = direction;
            d.Unitize();
            var hits = Intersection.MeshLine(mesh, new Line(point - d * reach, point + d * reach), out var faces);
            face = -1;
            if (hits.Length == 0) return null;
            var nearest = Enumerable.Range(0, hits.Length).OrderBy(i => hits[i].DistanceTo(point)).First();
            face = faces[nearest];
            return hits[nearest];
        }
    }
}
