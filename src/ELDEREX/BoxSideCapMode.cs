namespace ELDEREX
{
    /// <summary>How an isosurface is closed where it meets the sides of its box.</summary>
    public enum BoxSideCapMode
    {
        // open where the surface leaves the box
        None = 0,
        // the region below the iso value ("lower / inside") is closed by caps on the box sides
        CapLowerBound = 1,
        // the region above the iso value ("higher / outside") is closed by caps on the box sides
        CapUpperBound = 2,
        OpenLower = CapLowerBound,
        OpenHigher = CapUpperBound,
    }
}
