using System.Collections.Generic;
using Rhino.Geometry;

namespace ELDEREX
{
    public static partial class Clipper2Rhino
    {
        // The closest points of two closed polylines and the two joined into one closed polyline by parallel bridges
        // width apart (see BridgeNestedPaths_Curve), for the single line fills.
        internal static double LoopsDistance(Polyline a, Polyline b) => ClosestPair(a, b).Distance;

        internal static bool SpliceLoops(Polyline a, Polyline b, double width, out Polyline joined, List<Polyline> bridges)
        {
            if (!Splice(a, b, width, out joined, out _))
            {
                return false;
            }
            // The two bridges are the segments of joined going from a to b and back.
            bool On(Polyline loop, Point3d p) => loop.ClosestPoint(p).DistanceTo(p) < 1e-9;
            for (var i = 1; i < joined.Count; i++)
            {
                if (On(a, joined[i - 1]) != On(a, joined[i]) && On(b, joined[i - 1]) != On(b, joined[i]))
                {
                    bridges.Add(new Polyline { joined[i - 1], joined[i] });
                }
            }
            return true;
        }
    }
}
