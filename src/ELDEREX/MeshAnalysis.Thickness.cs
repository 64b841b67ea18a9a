using Rhino.Geometry;

namespace ELDEREX
{
    public static partial class MeshAnalysis
    {
        // Thickness at each vertex: the distance along the inverted vertex normal to the first face met (the ray starting
        // a tolerance inside), 0 when none is met; each circle has that segment as a diameter, in the plane of the ray and
        // a vector square to it, as the Rhino method's circles.
        public static double[] SimpleRayTracingThickness(Mesh mesh, double tolerance, ref Circle[] circles)
        {
            var normals = MeshTools.VertexNormals(mesh);
            var thicknesses = new double[mesh.Vertices.Count];
            for (var i = 0; i < thicknesses.Length; i++)
            {
                var direction = -normals[i];
                var origin = (Point3d)mesh.Vertices[i] + direction * tolerance;
                var best = double.MaxValue;
                foreach (var f in mesh.Faces)
                {
                    foreach (var (a, b, c) in f.IsQuad ? new[] { (f.A, f.B, f.C), (f.A, f.C, f.D) } : new[] { (f.A, f.B, f.C) })
                    {
                        var t = MeshToolsMeasure.RayParameter(origin, direction, mesh.Vertices[a], mesh.Vertices[b], mesh.Vertices[c]);
                        if (!double.IsNaN(t) && t > tolerance && t < best) best = t;
                    }
                }
                thicknesses[i] = best < double.MaxValue ? best + tolerance : 0;
                var plane = new Plane((Point3d)mesh.Vertices[i] + direction * (thicknesses[i] / 2), direction, Tools.LateralUnitVector(new Vector3f((float)direction.X, (float)direction.Y, (float)direction.Z)));
                circles[i] = new Circle(plane, thicknesses[i] / 2);
            }
            return thicknesses;
        }
    }
}
