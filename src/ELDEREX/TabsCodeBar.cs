using System;
using System.Collections.Generic;
using System.Linq;

namespace ELDEREX
{
    /// <summary>
    /// Finger joints as a bar code: shared edge k gets code k of the bidirectional codes of nBits bits (shuffled with the
    /// seed when asked), each bit a part of the edge as long as 1 (bit 0) or the ratio (bit 1), owned in turn by the
    /// two faces. A code read from either face is the same code, so each edge finds its partner.
    /// </summary>
    public class TabsCodeBar : TabsAbstract
    {
        private List<string> codes;

        public TabsCodeBar(double ratio, int nBits, bool shuffle, int seed, double length, double thickness) : base(length, thickness)
        {
            Ratio = ratio;
            Bits = Math.Min(30, Math.Max(nBits, 2));
            Shuffle = shuffle;
            Seed = seed;
            Possibilities = BidirectionalCode.GetMaxPossibleTags(Bits);
        }

        public double Ratio { get; }
        public int Bits { get; }
        public bool Shuffle { get; }
        public int Seed { get; }
        public int Possibilities { get; }

        // Code of the shared edge of the given index (cycling when there are more edges than codes).
        public string GetCode(int edgeIndex)
        {
            if (Shuffle)
            {
                var all = Codes();
                return all[edgeIndex % all.Count];
            }
            return BidirectionalCode.GenerateFixedLengthUniqueBidirectionalTags(edgeIndex % Possibilities + 1, Bits, "0", "1").Last();
        }

        private List<string> Codes()
        {
            if (codes == null)
            {
                codes = BidirectionalCode.GenerateFixedLengthUniqueBidirectionalTags(Possibilities, Bits, "0", "1");
                codes.Shuffle(new Random(Seed));
            }
            return codes;
        }

        public override List<(double Start, double End, bool First)> GetSegments(double edgeLength, int edgeIndex)
        {
            return Alternate(GetCode(edgeIndex).Select(c => c == '1' ? Ratio : 1.0).ToList(), edgeLength);
        }

        public override string ToString() => $"Finger Joint Bits ({Bits} bits, ratio {Ratio}, length {Length}, thickness {Thickness})";
    }
}
