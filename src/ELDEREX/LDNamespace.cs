namespace LD
{
    /// <summary>Holds the namespace LD that Shatter Angle imports; nothing of it is used.</summary>
    internal static class LDNamespace
    {
    }
}
