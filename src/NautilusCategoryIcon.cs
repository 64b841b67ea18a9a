/*
 * Registers an icon and the single-letter symbol N for the Nautilus toolbar category when
 * Grasshopper loads the assembly, before any component is built. The category string must match
 * the one every component passes to its base constructor.
 */
using System.Windows.Forms;
using Grasshopper.Kernel;
using Rhino;
using Rhino.Display;
using Rhino.Geometry;
using Rhino.UI;

using GH_IO;

namespace Nautilus
{
    public class NautilusCategoryIcon : GH_AssemblyPriority
    {
        public override GH_LoadingInstruction PriorityLoad()
        {
            Grasshopper.Instances.ComponentServer.AddCategoryIcon("Nautilus", Properties.Resources.NautilusCategoryIcon);
            Grasshopper.Instances.ComponentServer.AddCategorySymbolName("Nautilus", 'N');
            return GH_LoadingInstruction.Proceed;
        }
    }
}
