using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Special;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;

namespace ELDEREX
{
    public static partial class GrasshopperTools
    {
        /// <summary>
        /// A function y = f(x) from what an input holds: the graph of a Graph Mapper wired to it, a Func&lt;double, double&gt;,
        /// a curve in the XY plane (sampled at n points, y read at x), an equation in x as text, or a number (a constant).
        /// Null when none of these.
        /// </summary>
        public static Func<double, double> GetAgnosticFunctionFromParam(IGH_Param param, IGH_Goo goo, int n)
        {
            if (param != null && param.SourceCount > 0 && param.Sources[0] is GH_GraphMapper mapper && mapper.Graph != null)
            {
                var graph = mapper.Graph;
                return x => graph.ValueAt(x);
            }
            var value = goo?.ScriptVariable();
            switch (value)
            {
                case Func<double, double> function:
                    return function;
                case double number:
                    return x => number;
                case int integer:
                    return x => integer;
                case string text when double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out var constant):
                    return x => constant;
                case string text when !string.IsNullOrWhiteSpace(text):
                    var equation = new FunctionFromText(text, new List<string> { "x" });
                    return x => equation.Evaluate(x);
            }
            Curve curve = null;
            if (goo != null && goo.CastTo(out curve) && curve != null)
            {
                return FunctionFromCurve(curve, n);
            }
            return null;
        }

        // y at x along the curve, from n points sorted by x and joined by straight lines; the end values outside.
        private static Func<double, double> FunctionFromCurve(Curve curve, int n)
        {
            curve.DivideByCount(Math.Max(1, n - 1), true, out var points);
            var xs = points.Select(p => p.X).ToArray();
            var ys = points.Select(p => p.Y).ToArray();
            Array.Sort(xs, ys);
            return x =>
            {
                if (x <= xs[0])
                {
                    return ys[0];
                }
                if (x >= xs[xs.Length - 1])
                {
                    return ys[ys.Length - 1];
                }
                var i = Array.BinarySearch(xs, x);
                if (i >= 0)
                {
                    return ys[i];
                }
                i = ~i;
                var f = (x - xs[i - 1]) / (xs[i] - xs[i - 1]);
                return ys[i - 1] + f * (ys[i] - ys[i - 1]);
            };
        }
    }
}
