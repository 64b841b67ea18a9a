/*
 * Loads a Grasshopper plug-in assembly from a path and repeats the work Grasshopper does at load
 * time. The constructor creates the assembly's GH_AssemblyInfo and runs PriorityLoad for each
 * priority type. It then collects the concrete components that have a public parameterless
 * constructor and registers a proxy for each with the component server. Create and List work only
 * from that ComponentTypes list, creating fresh instances by reflection on every call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Grasshopper.Kernel;

namespace NautilusHost
{
    /// <summary>
    /// What Grasshopper does with a plug-in: loads the assembly, reads its GH_AssemblyInfo, calls PriorityLoad
    /// and creates every component through its parameterless constructor, known to the component server.
    /// </summary>
    public class Plugin
    {
        public Plugin(string path)
        {
            Assembly = Assembly.LoadFrom(path);
            // Only non-abstract types are kept. The following First throws when the assembly
            // contains no GH_AssemblyInfo.
            var types = Assembly.GetTypes().Where(t => !t.IsAbstract).ToList();
            Info = (GH_AssemblyInfo)Activator.CreateInstance(types.First(t => typeof(GH_AssemblyInfo).IsAssignableFrom(t)));
            foreach (var priority in types.Where(t => typeof(GH_AssemblyPriority).IsAssignableFrom(t)))
            {
                // Priority types run in turn, and Loading keeps the result of the last one.
                Loading = ((GH_AssemblyPriority)Activator.CreateInstance(priority)).PriorityLoad();
            }
            // Components without a public parameterless constructor are excluded from both the
            // component server and Create.
            ComponentTypes = types.Where(t => typeof(GH_Component).IsAssignableFrom(t) && t.GetConstructor(Type.EmptyTypes) != null).ToList();
            foreach (var type in ComponentTypes)
            {
                Grasshopper.Instances.ComponentServer.AddProxy(new GH_ObjectProxy((GH_Component)Activator.CreateInstance(type)));
            }
        }

        public Assembly Assembly { get; }

        public GH_AssemblyInfo Info { get; }

        public GH_LoadingInstruction Loading { get; }

        public List<Type> ComponentTypes { get; }

        public GH_Component Create(string name)
        {
            // Matches the class name first. Failing that, it creates an instance of each type and
            // compares Name or NickName. Either path returns a new instance, never one that was
            // used for matching.
            var type = ComponentTypes.FirstOrDefault(t => t.Name == name) ?? ComponentTypes.Select(t => (GH_Component)Activator.CreateInstance(t)).Where(c => c.Name == name || c.NickName == name).Select(c => c.GetType()).FirstOrDefault();
            if (type == null)
            {
                throw new ArgumentException("No component named " + name);
            }
            return (GH_Component)Activator.CreateInstance(type);
        }

        public void List(TextWriter output)
        {
            output.WriteLine(Info.Name + " " + Info.Version + " (" + Info.Id + ")");
            output.WriteLine(Info.Description);
            output.WriteLine("Author: " + Info.AuthorName + ", " + Info.AuthorContact);
            var icon = Info.Icon;
            output.WriteLine("Loading: " + Loading + "; icon " + icon?.Width + "x" + icon?.Height + "; category icons: " + string.Join(", ", Grasshopper.Instances.ComponentServer.CategoryIcons.Keys) + " '" + string.Join("", Grasshopper.Instances.ComponentServer.CategorySymbols.Values) + "'");
            // Components are listed sorted by subcategory, then by name.
            var components = ComponentTypes.Select(t => (GH_Component)Activator.CreateInstance(t)).OrderBy(c => c.SubCategory).ThenBy(c => c.Name).ToList();
            output.WriteLine(components.Count + " components");
            foreach (var c in components)
            {
                // Each parameter prints as Name:Type:Access, with the GH_ and IGH_ prefixes
                // removed and '?' appended when the parameter is optional.
                string Params(IEnumerable<IGH_Param> ps) => string.Join(", ", ps.Select(p => p.Name + ":" + p.Type.Name.Replace("GH_", "").Replace("IGH_", "") + ":" + p.Access + (p.Optional ? "?" : "")));
                var size = c.Icon_24x24 == null ? "none" : c.Icon_24x24.Width + "x" + c.Icon_24x24.Height;
                output.WriteLine(c.SubCategory + " | " + c.Name + " (" + c.NickName + ") [" + c.GetType().Name + ", icon " + size + "]");
                output.WriteLine("    in:  " + Params(c.Params.Input));
                output.WriteLine("    out: " + Params(c.Params.Output));
            }
        }
    }
}
