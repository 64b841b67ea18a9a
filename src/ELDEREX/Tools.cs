/*
 * Sends text to the shared log held by SingletonLog.Instance.
 */
namespace ELDEREX
{
    public static partial class Tools
    {
        public static void LogPrint(string text)
        {
            SingletonLog.Instance.AddLog(text);
        }
    }
}
