namespace ELDEREX
{
    /// <summary>The distances a component can measure with (the order of the Distance Type value list).</summary>
    public enum DistanceType
    {
        Euclidean = 0,
        Manhattan = 1,
        Chebyshev = 2,
        Minkowski = 3,
    }
}
