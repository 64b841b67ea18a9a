/*
 * Command-line entry point. "list" prints the plug-in's components and returns 0. "run FILE"
 * executes a definition file and returns 1 if any line failed, otherwise 0. Any other arguments
 * print usage and return 2.
 */
using System;
using System.IO;
using System.Linq;

namespace NautilusHost
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            // Using the invariant culture on this thread makes printed numbers use '.', matching
            // how Reader parses them.
            System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
            var plugin = new Plugin(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Nautilus.dll"));
            if (args.Length == 1 && args[0] == "list")
            {
                plugin.List(Console.Out);
                return 0;
            }
            if (args.Length == 2 && args[0] == "run")
            {
                var definition = new Definition(plugin, Path.GetFullPath(args[1]));
                definition.Run(File.ReadAllLines(args[1]), Console.Out);
                return definition.Failed ? 1 : 0;
            }
            Console.Error.WriteLine("usage: NautilusHost list | run FILE");
            return 2;
        }
    }
}
