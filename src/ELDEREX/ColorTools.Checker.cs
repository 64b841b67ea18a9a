using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace ELDEREX
{
    public static partial class ColorTools
    {
        // 0 is black, 1 is white, any other integer a transparent purple.
        public static List<Color> GetBlackAndWhiteFromIndexes(List<int> indexes)
        {
            return indexes.Select(i => i == 0 ? Color.Black : i == 1 ? Color.White : Color.FromArgb(100, Color.Purple)).ToList();
        }
    }
}
