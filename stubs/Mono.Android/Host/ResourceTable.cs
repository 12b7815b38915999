// Stand-in for the compiled resources of an Android app: the app's Resource class joined with its Resources/values/*.xml.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Android.Util;

namespace Host
{
    public sealed class ResourceTable
    {
        // Nested class of Resource → resource type name in "@type/name".
        static readonly Dictionary<string, string> _TypeNames = new Dictionary<string, string>
        {
            ["Id"] = "id", ["Layout"] = "layout", ["String"] = "string", ["Style"] = "style", ["Attribute"] = "attr",
            ["Drawable"] = "drawable", ["Animation"] = "anim", ["Animator"] = "animator", ["Color"] = "color", ["Array"] = "array",
            ["Dimension"] = "dimen", ["Boolean"] = "bool", ["Integer"] = "integer", ["Mipmap"] = "mipmap", ["Menu"] = "menu",
            ["Xml"] = "xml", ["Raw"] = "raw", ["Font"] = "font", ["Interpolator"] = "interpolator", ["Plurals"] = "plurals",
            ["Transition"] = "transition", ["Fraction"] = "fraction"
        };

        readonly Dictionary<string, int> _Ids = new Dictionary<string, int>();
        readonly Dictionary<int, (string Type, string Name)> _Names = new Dictionary<int, (string, string)>();
        readonly Dictionary<string, XElement> _Values = new Dictionary<string, XElement>();
        readonly Dictionary<string, int> _EnumValues = new Dictionary<string, int>();
        int _NextId = 0x7f400000;

        public string ResourcesDir { get; }

        public ResourceTable(Assembly appAssembly, string resourcesDir)
        {
            ResourcesDir = resourcesDir;
            var resource = appAssembly?.GetTypes().FirstOrDefault(t => t.Name == "Resource" && t.GetNestedType("Id") != null)
                ?? appAssembly?.GetTypes().FirstOrDefault(t => t.Name == "Resource");
            if (resource != null)
            {
                foreach (var nested in resource.GetNestedTypes())
                {
                    if (!_TypeNames.TryGetValue(nested.Name, out var type))
                    {
                        continue;
                    }
                    foreach (var field in nested.GetFields(BindingFlags.Public | BindingFlags.Static))
                    {
                        if (field.FieldType == typeof(int))
                        {
                            int id = (int)field.GetValue(null);
                            _Ids[type + "/" + field.Name] = id;
                            _Names[id] = (type, field.Name);
                        }
                    }
                }
            }
            var values = Path.Combine(resourcesDir ?? "", "values");
            if (Directory.Exists(values))
            {
                // Only the unqualified values folder is read, so values-de, values-night and other
                // qualified folders never apply, unlike Android, which picks among them by the
                // device configuration.
                foreach (var file in Directory.GetFiles(values, "*.xml").OrderBy(f => f, StringComparer.Ordinal))
                {
                    LoadValues(XDocument.Load(file).Root);
                }
            }
        }

        void LoadValues(XElement root)
        {
            foreach (var element in root.Elements())
            {
                string name = (string)element.Attribute("name");
                if (name == null)
                {
                    continue;
                }
                string kind = element.Name.LocalName;
                switch (kind)
                {
                    case "string-array":
                    case "integer-array":
                        kind = "array";
                        break;
                    case "item":
                        kind = (string)element.Attribute("type") ?? "item";
                        break;
                    case "declare-styleable":
                        foreach (var attr in element.Elements("attr"))
                        {
                            LoadEnums(attr);
                        }
                        continue;
                    case "attr":
                        LoadEnums(element);
                        continue;
                }
                // A later file with the same type and name replaces the earlier entry, with the
                // files taken in ordinal name order.
                _Values[kind + "/" + Key(name)] = element;
            }
        }

        void LoadEnums(XElement attr)
        {
            foreach (var item in attr.Elements().Where(e => e.Name.LocalName == "enum" || e.Name.LocalName == "flag"))
            {
                var value = (string)item.Attribute(XName.Get("value"));
                if (value != null && TryParseInt(value, out int number))
                {
                    // Enum and flag names share one table across all attributes, so the same name
                    // under two attributes keeps the last value read, whereas Android resolves
                    // them per attribute.
                    _EnumValues[(string)item.Attribute("name")] = number;
                }
            }
        }

        static string Key(string name) => name.Replace('.', '_');

        static bool TryParseInt(string text, out int value)
        {
            if (text.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
            {
                return int.TryParse(text.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out value);
            }
            return int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
        }

        /// <summary>"name", "type/name", "@type/name", "@+id/name" or "pkg:type/name" → id (0 when unknown).</summary>
        public int GetIdentifier(string name, string defType)
        {
            if (string.IsNullOrEmpty(name))
            {
                return 0;
            }
            string n = name.TrimStart('@', '+');
            int colon = n.IndexOf(':');
            if (colon >= 0)
            {
                n = n.Substring(colon + 1);
            }
            int slash = n.IndexOf('/');
            string type = slash >= 0 ? n.Substring(0, slash) : defType;
            n = Key(slash >= 0 ? n.Substring(slash + 1) : n);
            return _Ids.TryGetValue(type + "/" + n, out int id) ? id : 0;
        }

        /// <summary>The id of "@+id/x"; one not in the Resource class gets a new id of its own.</summary>
        public int GetOrAddId(string reference)
        {
            int id = GetIdentifier(reference, "id");
            if (id == 0)
            {
                string name = Key(reference.Substring(reference.IndexOf('/') + 1));
                id = _NextId++;
                _Ids["id/" + name] = id;
                _Names[id] = ("id", name);
            }
            return id;
        }

        public string GetName(int id) => _Names.TryGetValue(id, out var n) ? n.Name : null;

        public string GetLayoutPath(int id)
        {
            if (!_Names.TryGetValue(id, out var n) || n.Type != "layout")
            {
                return null;
            }
            return Path.Combine(ResourcesDir, "layout", n.Name + ".xml");
        }

        XElement Value(int id)
        {
            return _Names.TryGetValue(id, out var n) && _Values.TryGetValue(n.Type + "/" + n.Name, out var e) ? e : null;
        }

        public string GetString(int id)
        {
            var element = Value(id);
            return element == null ? null : Resolve(Unescape(element.Value));
        }

        public int? GetEnumValue(string name) => _EnumValues.TryGetValue(name, out int v) ? v : (int?)null;

        /// <summary>Resolves "@string/x", "@color/x" and the like to their text; other text is returned as is.</summary>
        public string Resolve(string value)
        {
            // References are followed at most 8 levels deep. Past that, or at an unknown name, the
            // reference text itself is returned.
            for (int depth = 0; depth < 8 && value != null && value.StartsWith("@") && !value.StartsWith("@+"); depth++)
            {
                string n = value.Substring(1);
                int colon = n.IndexOf(':');
                if (colon >= 0)
                {
                    n = n.Substring(colon + 1);
                }
                int slash = n.IndexOf('/');
                if (slash < 0 || !_Values.TryGetValue(n.Substring(0, slash) + "/" + Key(n.Substring(slash + 1)), out var element))
                {
                    return value;
                }
                value = Unescape(element.Value);
            }
            return value;
        }

        static string Unescape(string text)
        {
            text = text.Trim();
            if (text.Length >= 2 && text[0] == '"' && text[text.Length - 1] == '"')
            {
                text = text.Substring(1, text.Length - 2);
            }
            var sb = new StringBuilder();
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (c == '\\' && i + 1 < text.Length)
                {
                    char next = text[++i];
                    sb.Append(next == 'n' ? '\n' : next == 't' ? '\t' : next);
                }
                else
                {
                    sb.Append(c);
                }
            }
            return sb.ToString();
        }
    }
}
