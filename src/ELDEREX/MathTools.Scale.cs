using System.Collections.Generic;
using System.Linq;

namespace ELDEREX
{
    public static partial class MathTools
    {
        /// <summary>The values mapped linearly from their own range onto [min, max] (all min when they are all equal).</summary>
        public static List<double> Scale(List<double> values, double min, double max)
        {
            if (values.Count == 0)
            {
                return new List<double>();
            }
            var low = values.Min();
            var range = values.Max() - low;
            return values.Select(v => range > 0 ? min + (v - low) / range * (max - min) : min).ToList();
        }
    }
}
