/*
 * Lists every ordering of an int array by backtracking: the private overload moves each remaining
 * value in turn onto one shared prefix, recurses on the others, then takes that value back off.
 */
using System.Collections.Generic;
using System.Linq;

namespace ELDEREX
{
    public static partial class MathTools
    {
        // Every ordering of the values, in lexicographic order of their positions (n! lists).
        public static List<List<int>> Permute(int[] values)
        {
            var result = new List<List<int>>();
            Permute(values.ToList(), new List<int>(), result);
            return result;
        }

        private static void Permute(List<int> rest, List<int> prefix, List<List<int>> result)
        {
            if (rest.Count == 0)
            {
                // Copied because the shared prefix keeps changing. An empty input yields one empty
                // ordering, and repeated values give repeated orderings.
                result.Add(new List<int>(prefix));
                return;
            }
            for (var i = 0; i < rest.Count; i++)
            {
                prefix.Add(rest[i]);
                var others = new List<int>(rest);
                others.RemoveAt(i);
                Permute(others, prefix, result);
                // Taking the value back off restores the prefix before the next value is tried.
                prefix.RemoveAt(prefix.Count - 1);
            }
        }
    }
}
