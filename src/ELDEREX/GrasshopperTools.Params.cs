using Grasshopper.Kernel;

namespace ELDEREX
{
    public static partial class GrasshopperTools
    {
        // Turns off the preview of the component's output parameter of that index (when it has one).
        public static void HideParameter(this GH_ComponentParamServer parameters, int index)
        {
            if (index >= 0 && index < parameters.Output.Count && parameters.Output[index] is IGH_PreviewObject preview)
            {
                preview.Hidden = true;
            }
        }
    }
}
