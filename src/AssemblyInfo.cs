using System.Reflection;
using System.Runtime.InteropServices;

// General Information about an assembly is controlled through the following
// set of attributes. Change these attribute values to modify the information
// associated with an assembly.
[assembly: AssemblyTitle("BoreasM")]
[assembly: AssemblyDescription("BoreasM Components for Grasshopper")]
[assembly: AssemblyConfiguration("$Id$")]
[assembly: AssemblyCompany("ZALDENEX")]
[assembly: AssemblyProduct("BoreasM")]
[assembly: AssemblyTrademark("")]
[assembly: AssemblyCulture("")]

// This sets the default COM visibility of types in the assembly to invisible.
// If you need to expose a type to COM, use [ComVisible(true)] on that type.
[assembly: ComVisible(false)]

[assembly: AssemblyInformationalVersion("2.0.2")]
