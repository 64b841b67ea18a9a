namespace ELDEREX
{
    /// <summary>Tools on data trees; Shatter Angle imports it with no member used.</summary>
    public static partial class DataTreeTools
    {
    }
}
