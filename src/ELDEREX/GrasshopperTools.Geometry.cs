using System;
using System.Collections.Generic;
using System.Linq;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;

namespace ELDEREX
{
    public static partial class GrasshopperTools
    {
        // Points standing for geometries: points as they are, mesh vertices, the vertices of the meshes of
        // breps, surfaces and boxes, polyline vertices, other curves divided every tolerance.
        public static List<Point3d> GetPointsFromIGH_geometry(List<IGH_GeometricGoo> geometries, double tolerance)
        {
            var points = new List<Point3d>();
            foreach (var goo in geometries.Where(g => g != null))
            {
                var raw = goo.ScriptVariable();
                if (raw is Point3d point)
                {
                    points.Add(point);
                }
                else if (ToMesh(raw) is Mesh mesh)
                {
                    points.AddRange(mesh.Vertices.Select(v => (Point3d)v));
                }
                else if (goo.CastTo(out Curve curve))
                {
                    if (curve.TryGetPolyline(out var polyline))
                    {
                        points.AddRange(polyline);
                    }
                    else
                    {
                        curve.DivideByLength(tolerance, true, out var division);
                        points.AddRange(division ?? new Point3d[0]);
                        points.Add(curve.PointAtEnd);
                    }
                }
            }
            return points;
        }

        // One mesh for each mesh, brep, surface or box (a brep's face meshes joined); curves and points give none.
        public static List<Mesh> GetMeshesFromIGH_geometry(List<IGH_GeometricGoo> geometries, double tolerance)
        {
            return geometries.Where(g => g != null).Select(g => ToMesh(g.ScriptVariable())).Where(m => m != null).ToList();
        }

        // Moves each geometry away from a centre, like Rhino's ScalePositions in 3D: the centre of its bounding box
        // goes to centre + (1 + factor) * (its centre - centre). The centre is given relative to the bounding box of
        // all the geometries: (0,0,0) its middle, (-1,-1,-1) its lower corner, (1,1,1) its upper one.
        public static Tuple<List<IGH_GeometricGoo>, List<Transform>> ExplodeIGH_geometry(List<IGH_GeometricGoo> geometries, double factor, Point3d center)
        {
            var all = BoundingBox.Empty;
            foreach (var goo in geometries.Where(g => g != null)) all.Union(goo.Boundingbox);
            var half = 0.5 * all.Diagonal;
            var origin = all.Center + new Vector3d(center.X * half.X, center.Y * half.Y, center.Z * half.Z);
            var moved = new List<IGH_GeometricGoo>();
            var transforms = new List<Transform>();
            foreach (var goo in geometries)
            {
                var xform = goo == null ? Transform.Identity : Transform.Translation((goo.Boundingbox.Center - origin) * factor);
                transforms.Add(xform);
                moved.Add(goo?.DuplicateGeometry().Transform(xform));
            }
            return Tuple.Create(moved, transforms);
        }

        private static Mesh ToMesh(object raw)
        {
            if (raw is Mesh m)
            {
                return m.DuplicateMesh();
            }
            var brep = raw switch
            {
                Brep b => b,
                Surface s => s.ToBrep(),
                Box box => box.ToBrep(),
                _ => null
            };
            var faces = brep == null ? null : Mesh.CreateFromBrep(brep);
            if (faces == null)
            {
                return null;
            }
            var joined = new Mesh();
            joined.Append(faces);
            joined.Vertices.CombineIdentical(true, true);
            return joined;
        }
    }
}
