namespace ELDEREX
{
    /// <summary>How Loop subdivision computes the weights of the new vertices (the WeightOptions input of Subdivide (Loop)).</summary>
    public enum SubdivideLoopWeightOption
    {
        Linear = 0,
        Loop = 1,
        InverseDistanceWeighting = 2
    }
}
