using System;
using System.Collections.Generic;

namespace ELDEREX
{
    /// <summary>Pattern of finger joints along the edge shared by two faces: which face owns which part of the edge.</summary>
    public abstract class TabsAbstract
    {
        protected TabsAbstract(double length, double thickness)
        {
            Length = Math.Abs(length);
            Thickness = Math.Abs(thickness);
        }

        // Sheet thickness (the faces are extruded by it).
        public double Thickness { get; }

        // How far a finger goes past the edge, and a notch into the face (half the thickness when the faces are the
        // middle surfaces of sheets meeting square).
        public double Length { get; }

        // Parts of an edge of the given length, read from the start of the edge as the first face (the face of lower
        // index) goes along it: (start, end, owned by the first face). edgeIndex numbers the shared edges.
        public abstract List<(double Start, double End, bool First)> GetSegments(double edgeLength, int edgeIndex);

        // Parts with the given relative lengths, scaled to the edge and owned in turn by the first and second face.
        protected static List<(double Start, double End, bool First)> Alternate(IList<double> lengths, double edgeLength)
        {
            var total = 0.0;
            foreach (var l in lengths) total += l;
            var segments = new List<(double, double, bool)>();
            var s = 0.0;
            for (var i = 0; i < lengths.Count; i++)
            {
                var e = s + lengths[i] / total * edgeLength;
                segments.Add((s, e, i % 2 == 0));
                s = e;
            }
            return segments;
        }
    }
}
