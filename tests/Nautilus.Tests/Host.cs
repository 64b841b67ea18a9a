/*
 * Runs definition lines through NautilusHost against the built Nautilus.dll and reads the results
 * back for the tests. Run builds a fresh Definition on each call and throws with the host's text
 * output when the run fails, so the test fails with that text. Items, Get and Messages then look
 * components up by the name given before = in each line. Obj writes mesh text to a temporary file
 * and returns the ReadOBJ line that loads it.
 */
using System;
using System.IO;
using System.Linq;
using Grasshopper.Kernel;
using NautilusHost;

namespace Nautilus.Tests
{
    /// <summary>Runs definitions through the host example, as Grasshopper would.</summary>
    public static class Host
    {
        /// <summary>
        /// Loaded once per test process from the test output folder and shared by every Definition.
        /// </summary>
        public static readonly Plugin Plugin = new Plugin(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Nautilus.dll"));

        public static Definition Run(params string[] lines)
        {
            var definition = new Definition(Plugin, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "test.def"));
            var output = new StringWriter();
            definition.Run(lines, output);
            if (definition.Failed)
            {
                // The text the host wrote during the run becomes the exception message.
                throw new Exception(output.ToString());
            }
            return definition;
        }

        public static string[] Items(this Definition definition, string name, int output = 0)
        {
            // Returns every item of the output, all branches flattened, as its ToString text; a
            // null item stays null.
            return definition.Components[name].Params.Output[output].VolatileData.FlattenData().Select(g => g?.ToString()).ToArray();
        }

        public static T[] Get<T>(Definition d, string name, int output = 0)
        {
            // Unwraps each item with ScriptVariable and casts it to T, so T must match the wrapped
            // type or the cast throws.
            return d.Components[name].Params.Output[output].VolatileData.FlattenData().Select(g => (T)g.ScriptVariable()).ToArray();
        }

        // A Read OBJ line for a mesh written to the temporary folder.
        public static string Obj(string name, string text)
        {
            // The same name always gives the same path, so a later call overwrites the earlier
            // file.
            var path = Path.Combine(Path.GetTempPath(), "nautilus-" + name + ".obj");
            File.WriteAllText(path, text);
            return "ReadOBJ FlipYZ=false FileName=\"" + path + "\"";
        }

        public static string Messages(this Definition definition, string name, GH_RuntimeMessageLevel level)
        {
            // All messages of the given level on the component, one per line.
            return string.Join("\n", definition.Components[name].RuntimeMessages(level));
        }
    }
}
