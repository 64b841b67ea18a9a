/*
 * Declares an empty class whose only member is a parameterless constructor.
 */
namespace Nautilus
{
    public class SuppressInnerPoints
    {
        public SuppressInnerPoints()
        { }
    }
}
