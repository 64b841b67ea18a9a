using System;
using System.Collections.Generic;

namespace ELDEREX
{
    public static partial class Tools
    {
        // Fisher-Yates shuffle in place, with a generator seeded by the clock.
        public static void Shuffle<T>(this IList<T> list) => list.Shuffle(new Random());
    }
}
