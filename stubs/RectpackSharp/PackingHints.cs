// Small replacement for the RectpackSharp library, written from the plug-in's callers: the orders in which the packer
// may place the rectangles (largest first by the named measure); it tries each flag given and keeps the best.
using System;

namespace RectpackSharp
{
    [Flags]
    public enum PackingHints
    {
        TryByArea = 1,
        TryByPerimeter = 2,
        TryByBiggerSide = 4,
        TryByWidth = 8,
        TryByHeight = 16,
        TryByPathologicalMultiplier = 32,
        FindBest = TryByArea | TryByPerimeter | TryByBiggerSide | TryByWidth | TryByHeight | TryByPathologicalMultiplier
    }
}
