using System;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;

namespace ELDEREX
{
    /// <summary>
    /// The normal of a mesh at the closest point, tilted towards the slope and turned around the normal by angles in
    /// degrees, its length the fall-off function of the distance to the mesh.
    /// </summary>
    public class FieldNormal : IGH_FieldElement
    {
        private readonly Mesh mesh;
        private readonly Func<double, double> falloff;
        private readonly double angleToSlopeDeg;
        private readonly double angleAroundDeg;

        public FieldNormal(Mesh mesh, Func<double, double> falloff, double angleToSlopeDeg, double angleAroundDeg)
        {
            this.mesh = mesh;
            this.falloff = falloff;
            this.angleToSlopeDeg = angleToSlopeDeg;
            this.angleAroundDeg = angleAroundDeg;
        }

        public Vector3d Force(Point3d location)
        {
            var meshPoint = mesh.ClosestMeshPoint(location, 0);
            if (meshPoint == null)
            {
                return Vector3d.Zero;
            }
            var normal = mesh.NormalAt(meshPoint);
            var distance = location.DistanceTo(mesh.PointAt(meshPoint));
            var perpendicular = Vector3d.CrossProduct(normal, Vector3d.ZAxis);
            var vector = normal;
            if (perpendicular.Length > double.Epsilon)
            {
                vector.Rotate(angleToSlopeDeg * Math.PI / 180.0, perpendicular);
                vector.Rotate(angleAroundDeg * Math.PI / 180.0, normal);
            }
            return vector * falloff(distance);
        }
    }
}
