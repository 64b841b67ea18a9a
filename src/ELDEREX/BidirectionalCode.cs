using System.Collections.Generic;
using System.Text;

namespace ELDEREX
{
    /// <summary>Codes of fixed length that stay unique when read backwards: a code and its reverse count as one tag.</summary>
    public static class BidirectionalCode
    {
        // Strings of n bits up to reversal: (2^n + 2^ceil(n/2)) / 2, the palindromes counted once.
        public static int GetMaxPossibleTags(int nBits)
        {
            return (int)(((1L << nBits) + (1L << ((nBits + 1) / 2))) / 2);
        }

        // The first count tags of nBits symbols (zero, one), in increasing binary order, each the smaller of itself and
        // its reverse.
        public static List<string> GenerateFixedLengthUniqueBidirectionalTags(int count, int nBits, string zero, string one)
        {
            var tags = new List<string>();
            for (long value = 0; value < (1L << nBits) && tags.Count < count; value++)
            {
                var reversed = 0L;
                for (var b = 0; b < nBits; b++)
                {
                    reversed |= ((value >> b) & 1) << (nBits - 1 - b);
                }
                if (reversed < value) continue;
                var text = new StringBuilder();
                for (var b = nBits - 1; b >= 0; b--)
                {
                    text.Append(((value >> b) & 1) == 1 ? one : zero);
                }
                tags.Add(text.ToString());
            }
            return tags;
        }
    }
}
