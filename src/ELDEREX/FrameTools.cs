namespace ELDEREX
{
    /// <summary>Tools on frames; the Dubins and Shatter components import it with no member used.</summary>
    public static partial class FrameTools
    {
    }
}
