namespace ELDEREX
{
    /// <summary>How Loop subdivision moves the points (the Options input of Subdivide (Loop)).</summary>
    public enum SubdivideLoopOption
    {
        FullLoop = 0,
        NoMove = 1,
        NoMoveOnNakedVertex = 2,
        JustAlongNormal = 3,
        JustAlongNormalForNakedVertex = 4
    }
}
