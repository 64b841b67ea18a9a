namespace ELDEREX.Properties
{
    /// <summary>Holds the namespace ELDEREX.Properties that Shatter Angle imports; nothing of it is used.</summary>
    internal static class PropertiesNamespace
    {
    }
}
