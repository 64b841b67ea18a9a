/*
 * Reads a Grasshopper .ghx file as XML and returns five parallel lists, one entry per placed
 * object in document order. Library ids are first mapped to library names from every Library
 * chunk. Each Object chunk under DefinitionObjects then gives its name and nickname from its
 * Container chunk, its plug-in through that map, and a tab and category from the component server
 * looked up by its GUID. A file that does not parse as XML gives five empty lists after a log
 * message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Grasshopper;

namespace ELDEREX
{
    /// <summary>
    /// The components placed in a Grasshopper file (.ghx, the XML form of the archive): name and nickname as saved,
    /// the plug-in from the file's library list, tab and category from the component server when it knows them.
    /// </summary>
    public static class ComponentInformation
    {
        public static Tuple<List<string>, List<string>, List<string>, List<string>, List<string>> GetPluginNameNicknameFromFileList(string file)
        {
            var names = new List<string>();
            var nickNames = new List<string>();
            var plugins = new List<string>();
            var tabs = new List<string>();
            var categories = new List<string>();
            XDocument document;
            try
            {
                document = XDocument.Load(file);
            }
            catch (System.Xml.XmlException e)
            {
                Tools.LogPrint("Component Names in File: " + file + " is not a .ghx (XML) file: " + e.Message);
                return Tuple.Create(names, nickNames, plugins, tabs, categories);
            }
            // Item returns the trimmed value of the named item in a chunk's items list, or null
            // when the chunk, the list or the item is missing, which lets the calls below chain ??
            // fallbacks.
            string Item(XElement chunk, string name) => chunk?.Element("items")?.Elements("item").FirstOrDefault(i => (string)i.Attribute("name") == name)?.Value.Trim();
            // Descendants searches at every depth, so nested chunks with the name match too.
            IEnumerable<XElement> Chunks(XContainer parent, string name) => parent.Descendants("chunk").Where(c => (string)c.Attribute("name") == name);

            // Ids are compared ignoring case. A later Library chunk with the same id overwrites
            // the earlier one.
            var libraries = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (var library in Chunks(document, "Library"))
            {
                var id = Item(library, "Id");
                if (id != null)
                {
                    libraries[id] = Item(library, "Name");
                }
            }
            foreach (var definitionObjects in Chunks(document, "DefinitionObjects"))
            {
                // Only direct Object children are taken; a DefinitionObjects chunk without a
                // chunks element adds nothing.
                foreach (var obj in definitionObjects.Element("chunks")?.Elements("chunk").Where(c => (string)c.Attribute("name") == "Object") ?? Enumerable.Empty<XElement>())
                {
                    var container = obj.Element("chunks")?.Elements("chunk").FirstOrDefault(c => (string)c.Attribute("name") == "Container");
                    // Without a Container chunk the object's own Name item is used; if both are
                    // missing the entry is null.
                    names.Add(Item(container, "Name") ?? Item(obj, "Name"));
                    nickNames.Add(Item(container, "NickName") ?? "");
                    var lib = Item(obj, "Lib");
                    // An object with no Lib item, or with an id missing from the libraries, is
                    // reported as Grasshopper.
                    plugins.Add(lib != null && libraries.TryGetValue(lib, out var plugin) ? plugin : "Grasshopper");
                    // The proxy is null when the GUID item is missing or does not parse; tab and
                    // category then stay empty strings.
                    var proxy = Guid.TryParse(Item(obj, "GUID"), out var guid) ? Instances.ComponentServer.EmitObjectProxy(guid) : null;
                    tabs.Add(proxy?.Desc.Category ?? "");
                    categories.Add(proxy?.Desc.SubCategory ?? "");
                }
            }
            return Tuple.Create(names, nickNames, plugins, tabs, categories);
        }
    }
}
