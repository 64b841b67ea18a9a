using System.Collections.Generic;
using Rhino.Geometry;

namespace ELDEREX
{
    /// <summary>Maps points between two meshes of the same topology through the face and barycentric coordinates of their closest point.</summary>
    public class MeshPingPong
    {
        private readonly Mesh meshFrom;
        private readonly Mesh meshTo;

        public MeshPingPong(Mesh meshFrom, Mesh meshTo)
        {
            this.meshFrom = meshFrom;
            this.meshTo = meshTo;
        }

        // Each point's closest point on Mesh From (searched up to distance) is moved to the same face and barycentric
        // coordinates on Mesh To; unless project, the point's height above Mesh From (along the normal there) is kept
        // along Mesh To's normal. A point farther than distance gives Point3d.Unset.
        public List<Point3d> GetPointsFromTo(List<Point3d> points, double distance, bool project)
        {
            var result = new List<Point3d>();
            foreach (var point in points)
            {
                var from = meshFrom.ClosestMeshPoint(point, distance);
                if (from == null)
                {
                    result.Add(Point3d.Unset);
                    continue;
                }
                var to = meshTo.PointAt(from.FaceIndex, from.T[0], from.T[1], from.T[2], from.T[3]);
                if (!project)
                {
                    var normalFrom = meshFrom.NormalAt(from);
                    var normalTo = meshTo.NormalAt(from.FaceIndex, from.T[0], from.T[1], from.T[2], from.T[3]);
                    to += normalTo * ((point - from.Point) * normalFrom);
                }
                result.Add(to);
            }
            return result;
        }
    }
}
