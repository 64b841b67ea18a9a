using System.Collections.Generic;

namespace ELDEREX
{
    public static partial class Tools
    {
        // Cyclic shift: item i of the result is item i + shift of the list (wrapping both ways), as Grasshopper's Shift List.
        public static List<T> Shift<T>(this List<T> list, int shift)
        {
            var result = new List<T>(list.Count);
            for (var i = 0; i < list.Count; i++)
            {
                result.Add(list[(((i + shift) % list.Count) + list.Count) % list.Count]);
            }
            return result;
        }
    }
}
