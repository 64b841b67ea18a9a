using System;
using Rhino.Geometry;

namespace ELDEREX.Topology.Graph
{
    /// <summary>An edge shared by two planar faces: a link of the graph of faces, on which the finger joints are made.</summary>
    public class EdgeTabs
    {
        public EdgeTabs(int index, int faceA, int edgeA, int faceB, int edgeB, Line line, bool sameDirection, Plane planeA, Plane planeB, Point3d centreA, Point3d centreB)
        {
            Index = index;
            FaceA = faceA;
            EdgeA = edgeA;
            FaceB = faceB;
            EdgeB = edgeB;
            Line = line;
            SameDirection = sameDirection;
            PlaneA = planeA;
            PlaneB = planeB;
            CentreA = centreA;
            CentreB = centreB;
        }

        // Number of the edge among the shared edges.
        public int Index { get; }

        // First face (lower index) and the index of the edge in it; the line runs as that face goes along it.
        public int FaceA { get; }
        public int EdgeA { get; }

        public int FaceB { get; }
        public int EdgeB { get; }

        public Line Line { get; }

        // True when the second face goes along the edge in the same direction as the first (inconsistent orientation).
        public bool SameDirection { get; }

        public Plane PlaneA { get; }
        public Plane PlaneB { get; }
        public Point3d CentreA { get; }
        public Point3d CentreB { get; }

        public Line GetEdgeAsLine() => Line;

        // Dihedral angle (radians) between the two faces, measured inside the solid their normals point out of:
        // PI/2 on a cube, PI for coplanar faces, more than PI at a reflex edge.
        public double GetAngleBetweenFaces()
        {
            var direction = Line.Direction;
            direction.Unitize();
            var intoA = Inward(CentreA, direction);
            var intoB = Inward(CentreB, direction);
            var angle = Vector3d.VectorAngle(intoA, intoB);
            var normalA = PlaneA.ZAxis;
            // B bends away from A's outer side: convex edge; towards it: reflex.
            return normalA * intoB <= 0 ? angle : 2 * Math.PI - angle;
        }

        // Unit vector square to the edge, in the face, pointing into the face from the edge.
        private Vector3d Inward(Point3d centre, Vector3d direction)
        {
            var v = centre - Line.From;
            v -= (v * direction) * direction;
            v.Unitize();
            return v;
        }

        public override string ToString() => $"Edge {Index} of faces {FaceA} and {FaceB}";
    }
}
