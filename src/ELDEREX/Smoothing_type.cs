namespace ELDEREX
{
    /// <summary>How the neighbours of a vertex are weighted when weights or vectors are smoothed on a mesh.</summary>
    public enum Smoothing_type
    {
        SMOOTH_COTAN,   // cotangent weights of the two angles facing each edge
        SMOOTH_LENGTH,  // inverse edge length: nearer neighbours count more
        SMOOTH_UNIFORM, // every neighbour counts the same
        isotrope,       // same as uniform: no direction is preferred
        Local           // the vertex itself counts as one more neighbour (a gentler uniform smoothing)
    }
}
