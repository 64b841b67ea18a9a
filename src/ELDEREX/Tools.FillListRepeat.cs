using System.Collections.Generic;
using System.Linq;

namespace ELDEREX
{
    public static partial class Tools
    {
        /// <summary>The list brought to count items by repeating it from its start (the default when it is empty).</summary>
        public static List<T> FillListRepeat<T>(List<T> list, int count, T defaultValue)
        {
            return Enumerable.Range(0, count).Select(i => list.Count > 0 ? list[i % list.Count] : defaultValue).ToList();
        }

        /// <summary>The list brought to count items, its last item repeated (the default when it is empty), as an array.</summary>
        public static T[] FillListRepeatLastToArray<T>(List<T> list, int count, T defaultValue)
        {
            return list.FillListRepeatLast(count, defaultValue).ToArray();
        }
    }
}
