/*
 * Builds a Grasshopper document from a line-based text definition and prints what each line
 * produces. Run trims each line and skips blank lines and lines starting with '#'. Lines of the
 * form name = rhino go to AddToRhino; every other line goes to Add and then Print. A line that
 * throws is reported and sets Failed, and the later lines still run. Add parses with the nested
 * Reader, creates the component through the Plugin, connects each input through Wire and solves
 * the component at once. Components and rhinoObjects are the shared name tables that Output
 * searches, so a value can only refer to names defined on earlier lines.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;

namespace NautilusHost
{
    /// <summary>
    /// A small text definition, one component a line: <c>name = "Component Name" Input=value Other=name.0</c>.
    /// Values are numbers, true/false, "text", points {x,y,z}, polyline({..},{..}), circle({x,y,z}, r), lists [a, b]
    /// or an earlier line's output (name.index or name.OutputName); transforms are translation({x,y,z}) (or
    /// move({x,y,z})) and rotation(radians). Unset inputs keep the component's default and the widgets the component
    /// puts on the canvas itself. <c>name = rhino value</c> adds the value to Rhino's document and offers its Guid as
    /// text (name.0); <c>name = rhino</c> alone lists the document.
    /// </summary>
    public class Definition
    {
        /// <summary>
        /// Supplies new component instances, looked up by class name or by display name.
        /// </summary>
        private readonly Plugin plugin;

        public Definition(Plugin plugin, string filePath = null)
        {
            this.plugin = plugin;
            Document = new GH_Document { FilePath = filePath };
        }

        public GH_Document Document { get; }

        /// <summary>
        /// Maps each line's name to its solved component. A later line with the same name replaces
        /// the entry, so references made after that line reach the newer component.
        /// </summary>
        public Dictionary<string, GH_Component> Components { get; } = new Dictionary<string, GH_Component>();

        /// <summary>
        /// Maps the names of rhino lines to the string parameter that holds the added object's
        /// Guid. Output checks this table before Components, so such a name hides a component of
        /// the same name.
        /// </summary>
        private readonly Dictionary<string, IGH_Param> rhinoObjects = new Dictionary<string, IGH_Param>();

        /// <summary>
        /// Set when any line throws and never reset; Program turns it into exit code 1.
        /// </summary>
        public bool Failed { get; private set; }

        public void Run(IEnumerable<string> lines, TextWriter output)
        {
            foreach (var raw in lines)
            {
                var line = raw.Trim();
                // '#' marks a comment only at the start of a line; a '#' later in a line is parsed
                // as part of that line.
                if (line.Length == 0 || line.StartsWith("#"))
                {
                    continue;
                }
                try
                {
                    // The name part accepts the same characters as Reader.Word. The \b makes a
                    // component whose name only begins with rhino, such as rhinox, still take the
                    // Add path.
                    if (Regex.IsMatch(line, @"^[\w.+-]+\s*=\s*rhino\b"))
                    {
                        AddToRhino(line, output);
                        continue;
                    }
                    var (name, component) = Add(line);
                    Print(name, component, output);
                }
                catch (Exception e) when (!(e is OutOfMemoryException))
                {
                    // Catching per line lets the remaining lines run. The failing line is echoed
                    // before the message so the output shows which line failed.
                    Failed = true;
                    output.WriteLine(line);
                    output.WriteLine("  failed: " + e.GetType().Name + ": " + e.Message);
                }
            }
        }

        public (string Name, GH_Component Component) Add(string line)
        {
            // Grammar: a name, '=', a component, then zero or more input=value pairs up to the end
            // of the line.
            var reader = new Reader(line);
            var name = reader.Word();
            reader.Expect('=');
            // A quoted component name may contain spaces, as in "Component Name"; a bare word is
            // limited to Word's characters.
            var component = plugin.Create(reader.Peek() == '"' ? reader.Text() : reader.Word());
            Document.AddObject(component, false);
            while (!reader.End)
            {
                var inputName = reader.Word();
                reader.Expect('=');
                // Inputs are matched by Name first, then by NickName, then by a zero-based index.
                // For example, 0=5 sets the first input; an index outside the input count throws,
                // the same as an unknown name.
                var input = component.Params.Input.FirstOrDefault(p => p.Name == inputName) ?? component.Params.Input.FirstOrDefault(p => p.NickName == inputName)
                    ?? (int.TryParse(inputName, out var index) && index >= 0 && index < component.Params.Input.Count ? component.Params.Input[index] : null)
                    ?? throw new ArgumentException(component.Name + " has no input " + inputName);
                // Each Wire call adds sources to the input, so naming the same input twice adds
                // more sources rather than replacing the first ones.
                Wire(input, reader.Value(this));
            }
            // Collecting and then computing solves the component immediately from sources that
            // earlier lines already solved, so its outputs hold data before any later line
            // connects to them.
            component.CollectData();
            component.ComputeData();
            // The component is registered only after a successful solve. A line that throws before
            // this point leaves no entry, and later references to its name fail with "No earlier
            // line named".
            Components[name] = component;
            return (name, component);
        }

        private void AddToRhino(string line, TextWriter output)
        {
            // Parses name = rhino followed by an optional value; the word rhino itself is read and
            // discarded.
            var reader = new Reader(line);
            var name = reader.Word();
            reader.Expect('=');
            reader.Word();
            // This string parameter serves as the line's only output, so a later name.anything
            // resolves to it. It is registered even when no value follows, and it then carries no
            // data.
            var guid = new Param_String { Name = "Guid", NickName = "Guid" };
            Document.AddObject(guid, false);
            rhinoObjects[name] = guid;
            var objects = Rhino.RhinoDoc.ActiveDoc.Objects;
            if (!reader.End)
            {
                var value = reader.Value(this);
                // A Circle is added with AddCircle. Any other value must be castable to
                // GeometryBase by GH_Convert; otherwise the line fails with FormatException.
                var id = value is Circle circle ? objects.AddCircle(circle) : GH_Convert.TryCast(value, out GeometryBase geometry) ? objects.Add(geometry) : throw new FormatException("cannot add " + value + " to Rhino's document");
                // The id is stored as text in branch {0}, and that text is what later references
                // to this name receive.
                guid.AddVolatileData(new GH_Path(0), id.ToString());
            }
            // The count includes objects that were already in the document. The Guid of the newly
            // added object, if any, is appended after the count.
            output.WriteLine(name + " = Rhino document (" + objects.Count + " object(s))" + string.Concat(guid.VolatileData.FlattenData().Select(g => ", added " + g)));
            foreach (var o in objects)
            {
                output.WriteLine("  " + o.Id + ": " + GH_Convert.Describe(o.Geometry));
            }
        }

        /// <summary>
        /// A mixed list does both jobs. For example, [a.0, 3, 4] makes a.0 a source and adds one
        /// literal parameter holding 3 and 4, so the input ends up with two sources.
        /// </summary>
        private void Wire(IGH_Param input, object value)
        {
            // Outputs (alone or in a list) become sources; the literals, even none ([]), go to one literal parameter.
            var items = value is List<object> list ? list : new List<object> { value };
            foreach (var output in items.OfType<IGH_Param>())
            {
                input.AddSource(output);
            }
            // Returns early only when every item is an output. An empty list falls through and
            // yields a literal parameter with no data, so the input still gets a source that
            // carries nothing.
            if (items.Count > 0 && items.All(i => i is IGH_Param))
            {
                return;
            }
            var literal = new Param_GenericObject { Name = "Literal", NickName = "Literal" };
            Document.AddObject(literal, false);
            input.AddSource(literal);
            foreach (var item in items.Where(i => !(i is IGH_Param)))
            {
                // All literals share branch {0} in their written order, so a single value becomes
                // a one-item branch.
                literal.AddVolatileData(new GH_Path(0), item);
            }
        }

        /// <summary>
        /// Resolves a component.output reference. A rhino line's name matches whatever output part
        /// is written. Otherwise an integer is used as an output index, and an index out of range
        /// throws. Any other text selects the first output whose Name or NickName matches, and
        /// First throws when none does.
        /// </summary>
        internal IGH_Param Output(string component, string output)
        {
            if (rhinoObjects.TryGetValue(component, out var guid))
            {
                return guid;
            }
            if (!Components.TryGetValue(component, out var c))
            {
                throw new ArgumentException("No earlier line named " + component);
            }
            return int.TryParse(output, out var index) ? c.Params.Output[index] : c.Params.Output.First(p => p.Name == output || p.NickName == output);
        }

        /// <summary>
        /// Output order is: the header; inputs fed from the canvas; for each output, its branch and
        /// item counts with up to 10 branches; then runtime messages from Error down to Blank.
        /// </summary>
        public static void Print(string name, GH_Component component, TextWriter output)
        {
            output.WriteLine(name + " = " + component.Name + " (" + component.GetType().Name + ")");
            // Counts an input when any of its sources is a document object that is not named
            // Literal and is not attached to a component. The line then shows the input's first
            // source.
            foreach (var input in component.Params.Input.Where(p => p.Sources.Any(s => s is GH_DocumentObject d && d.Name != "Literal" && !(d.Attributes?.GetTopLevel?.DocObject is GH_Component))))
            {
                output.WriteLine("  canvas: " + input.Name + " <- " + input.Sources[0].GetType().Name + " " + Items(input.Sources[0].VolatileData.FlattenData()));
            }
            for (var i = 0; i < component.Params.Output.Count; i++)
            {
                var param = component.Params.Output[i];
                var data = param.VolatileData;
                output.WriteLine("  " + i + " " + param.Name + ": " + data.PathCount + " branch(es), " + data.DataCount + " item(s)");
                foreach (var path in data.Paths.Take(10))
                {
                    output.WriteLine("    " + path + " (" + data[path].Count + "): " + Items(data[path]));
                }
            }
            foreach (var level in new[] { GH_RuntimeMessageLevel.Error, GH_RuntimeMessageLevel.Warning, GH_RuntimeMessageLevel.Remark, GH_RuntimeMessageLevel.Blank })
            {
                foreach (var message in component.RuntimeMessages(level))
                {
                    output.WriteLine("  [" + level + "] " + message);
                }
            }
        }

        /// <summary>
        /// Caps the list at 12 items. For example, 15 items print the first 12 joined by "; "
        /// followed by "; ... (3 more)". Nulls print as &lt;null&gt;, and newlines are escaped so
        /// each branch stays on one line.
        /// </summary>
        private static string Items(IList<IGH_Goo> items)
        {
            var shown = items.Take(12).Select(g => (g?.ToString() ?? "<null>").Replace("\n", "\\n"));
            var text = string.Join("; ", shown);
            return items.Count > 12 ? text + "; ... (" + (items.Count - 12) + " more)" : text;
        }

        /// <summary>
        /// A cursor over one line. Reads skip leading whitespace first, and the errors raised by
        /// Expect and Word report a 1-based column.
        /// </summary>
        private class Reader
        {
            private readonly string text;
            private int position;

            public Reader(string text)
            {
                this.text = text;
            }

            /// <summary>
            /// Reading End advances past whitespace, so it moves the cursor.
            /// </summary>
            public bool End
            {
                get
                {
                    SkipSpaces();
                    return position >= text.Length;
                }
            }

            public char Peek()
            {
                SkipSpaces();
                // At the end of the line this returns '\0', which matches no case in Value.
                return position < text.Length ? text[position] : '\0';
            }

            private void SkipSpaces()
            {
                while (position < text.Length && char.IsWhiteSpace(text[position]))
                {
                    position++;
                }
            }

            public void Expect(char c)
            {
                if (Peek() != c)
                {
                    throw new FormatException("expected '" + c + "' at column " + (position + 1));
                }
                position++;
            }

            public string Word()
            {
                SkipSpaces();
                var start = position;
                // Letters, digits and _-+. form one word, so numbers such as -2.5e+3, names and
                // name.output references are each read as a single word.
                while (position < text.Length && (char.IsLetterOrDigit(text[position]) || "_-+.".Contains(text[position])))
                {
                    position++;
                }
                if (start == position)
                {
                    throw new FormatException("expected a word at column " + (position + 1));
                }
                return text.Substring(start, position - start);
            }

            public string Text()
            {
                Expect('"');
                // There are no escape sequences; the text ends at the next double quote.
                var end = text.IndexOf('"', position);
                var value = text.Substring(position, end - position);
                position = end + 1;
                return value;
            }

            /// <summary>
            /// A number must be a single word. The invariant culture makes '.' the decimal
            /// separator.
            /// </summary>
            private double Number() => double.Parse(Word(), CultureInfo.InvariantCulture);

            private Point3d Point()
            {
                Expect('{');
                var x = Number();
                Expect(',');
                var y = Number();
                Expect(',');
                var z = Number();
                Expect('}');
                return new Point3d(x, y, z);
            }

            /// <summary>
            /// The first character chooses text, point or list. Otherwise a word is read and tried,
            /// in order, as a boolean, a transform keyword, circle, polyline, int, double, and
            /// finally a name.output reference.
            /// </summary>
            public object Value(Definition definition)
            {
                switch (Peek())
                {
                    case '"':
                        return Text();
                    case '{':
                        return Point();
                    case '[':
                        Expect('[');
                        var list = new List<object>();
                        // Commas between items are optional, so [1 2] reads like [1, 2]. An
                        // unclosed list ends with Word's "expected a word" error, because Peek
                        // returns '\0'.
                        while (Peek() != ']')
                        {
                            list.Add(Value(definition));
                            if (Peek() == ',')
                            {
                                Expect(',');
                            }
                        }
                        Expect(']');
                        return list;
                }
                var word = Word();
                if (word == "true" || word == "false")
                {
                    return word == "true";
                }
                if (word == "translation" || word == "move" || word == "rotation")
                {
                    // translation({x,y,z}) or move({x,y,z}); rotation(angle in radians) about the Z axis through the origin.
                    Expect('(');
                    var transform = word == "rotation" ? Transform.Rotation(Number(), Point3d.Origin) : Transform.Translation(new Vector3d(Point()));
                    Expect(')');
                    return transform;
                }
                if (word == "circle")
                {
                    Expect('(');
                    var center = Point();
                    Expect(',');
                    var radius = Number();
                    Expect(')');
                    return new Circle(center, radius);
                }
                if (word == "polyline")
                {
                    Expect('(');
                    // At least one point is required; polyline() fails at the first Point call.
                    var points = new List<Point3d> { Point() };
                    while (Peek() == ',')
                    {
                        Expect(',');
                        points.Add(Point());
                    }
                    Expect(')');
                    return new Polyline(points);
                }
                // The int parse comes before the double parse, so 3 stays an int and 3.0 becomes a
                // double.
                if (int.TryParse(word, NumberStyles.Integer, CultureInfo.InvariantCulture, out var integer))
                {
                    return integer;
                }
                if (double.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out var number))
                {
                    return number;
                }
                // The split is at the first dot, so a.b.c asks component a for output b.c. A word
                // starting with a dot is not treated as a reference.
                var dot = word.IndexOf('.');
                if (dot > 0)
                {
                    return definition.Output(word.Substring(0, dot), word.Substring(dot + 1));
                }
                throw new FormatException("cannot read value " + word);
            }
        }
    }
}
