/*
 * Describes the Nautilus plugin to Grasshopper: its display name, icon, description, a fixed
 * identifier, and a version read from the assembly at run time.
 */
using System;

using Grasshopper.Kernel;
using System.Reflection;
using System.Drawing;
using System.Security.Policy;

namespace Nautilus
{
    public class NautilusInfo : GH_AssemblyInfo
    {
        public override string Name => "Nautilus";
        public override Bitmap Icon => Properties.Resources.NautilusIcon;
        public override string Description => "Nautilus contains components developped other the years by the author";
        /// <summary>
        /// Keep this Guid unchanged, because Grasshopper identifies the plugin by it.
        /// </summary>
        public override Guid Id => new Guid("DE542C5B-7E56-4A06-8116-00E2B9B676C0");
        public override string AuthorName => "Sample Author";
        public override string AuthorContact => "contact@plugin.example";
        public override string Version => AssemblyVersion;
        public override string AssemblyVersion
        {
            get
            {
                // Parses the executing assembly's full name to read its version, so Version always
                // matches the built assembly.
                System.Reflection.AssemblyName assemblyName = new System.Reflection.AssemblyName(System.Reflection.Assembly.GetExecutingAssembly().FullName);
                return assemblyName.Version.ToString();
            }
        }
    }
}
