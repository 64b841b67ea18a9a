using System.Collections.Generic;
using System.Linq;

namespace ELDEREX
{
    public static partial class Tools
    {
        /// <summary>The list brought to count items: cut, or lengthened by repeating its last item (the default when it is empty).</summary>
        public static List<T> FillListRepeatLast<T>(this List<T> list, int count, T defaultValue)
        {
            var result = list.Take(count).ToList();
            var last = result.Count > 0 ? result[result.Count - 1] : defaultValue;
            while (result.Count < count)
            {
                result.Add(last);
            }
            return result;
        }
    }
}
