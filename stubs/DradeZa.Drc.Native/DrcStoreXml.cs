// Stand-in for the native data engine: a file's node tree written to and read from XML.
using System;
using System.Globalization;
using System.IO;
using System.Xml;

public static unsafe partial class DrcNative
{
    private static bool Save(DrcStoreFile f, string csPath)
    {
        try
        {
            string dir = Path.GetDirectoryName(Path.GetFullPath(csPath));
            if (!Directory.Exists(dir)) Directory.CreateDirectory(dir);
            var doc = new XmlDocument();
            XmlElement top = doc.CreateElement("DrcFile");
            doc.AppendChild(top);
            WriteNode(doc, top, s_Nodes[f.Root]);
            doc.Save(csPath);
            return true;
        }
        catch (IOException) { return false; }
        catch (UnauthorizedAccessException) { return false; }
    }

    private static bool Load(DrcStoreFile f, string csPath)
    {
        var doc = new XmlDocument();
        try { doc.Load(csPath); }
        catch (XmlException) { return false; }
        catch (IOException) { return false; }
        DrcStoreNode root = s_Nodes[f.Root];
        foreach (object v in root.Members.Values)
        {
            if (v is DrcStoreNode sub) Forget(sub);
            else if (v is DrcStoreList l) foreach (DrcStoreNode i in l.Items) Forget(i);
        }
        root.Members.Clear();
        ReadNode((XmlElement)doc.DocumentElement.FirstChild, root);
        return true;
    }

    private static void WriteNode(XmlDocument doc, XmlElement parent, DrcStoreNode n)
    {
        XmlElement e = doc.CreateElement("N");
        parent.AppendChild(e);
        if (n.Key != null)
        {
            e.SetAttribute("k", Convert.ToString(n.Key, CultureInfo.InvariantCulture));
            e.SetAttribute("kt", n.Key is string ? "s" : "u");
        }
        foreach (var m in n.Members)
        {
            XmlElement c;
            if (m.Value is DrcStoreNode sub)
            {
                c = doc.CreateElement("S");
                WriteNode(doc, c, sub);
            }
            else if (m.Value is DrcStoreList l)
            {
                c = doc.CreateElement("L");
                c.SetAttribute("map", l.IsMap ? "1" : "0");
                foreach (DrcStoreNode i in l.Items) WriteNode(doc, c, i);
            }
            else
            {
                c = doc.CreateElement("V");
                c.SetAttribute("t", TypeTag(m.Value));
                c.InnerText = ValueText(m.Value);
            }
            c.SetAttribute("n", m.Key);
            e.AppendChild(c);
        }
    }

    private static void ReadNode(XmlElement e, DrcStoreNode n)
    {
        foreach (XmlNode x in e.ChildNodes)
        {
            var c = x as XmlElement;
            if (c == null) continue;
            string name = c.GetAttribute("n");
            if (c.Name == "S")
            {
                DrcStoreNode sub = NewNode(null, null, n.File);
                ReadNode((XmlElement)c.FirstChild, sub);
                n.Members[name] = sub;
            }
            else if (c.Name == "L")
            {
                var l = new DrcStoreList { IsMap = c.GetAttribute("map") == "1" };
                foreach (XmlNode y in c.ChildNodes)
                {
                    var ie = y as XmlElement;
                    if (ie == null) continue;
                    object key = null;
                    if (ie.HasAttribute("kt")) key = ie.GetAttribute("kt") == "s" ? (object)ie.GetAttribute("k") : ulong.Parse(ie.GetAttribute("k"), CultureInfo.InvariantCulture);
                    DrcStoreNode item = NewNode(key, l, n.File);
                    ReadNode(ie, item);
                    l.Items.Add(item);
                }
                n.Members[name] = l;
            }
            else if (c.Name == "V")
            {
                n.Members[name] = ParseValue(c.GetAttribute("t"), c.InnerText);
            }
        }
    }

    private static string TypeTag(object v)
    {
        if (v == null) return "n";
        if (v is string) return "s";
        if (v is int) return "i";
        if (v is uint) return "u";
        if (v is long) return "l";
        if (v is ulong) return "w";
        if (v is bool) return "b";
        if (v is DateTime) return "d";
        return v.GetType().AssemblyQualifiedName;
    }

    private static string ValueText(object v)
    {
        if (v == null) return "";
        if (v is DateTime d) return d.Ticks.ToString(CultureInfo.InvariantCulture);
        if (v is IFormattable fv && v.GetType().IsPrimitive) return fv.ToString(null, CultureInfo.InvariantCulture);
        return v.ToString();
    }

    /// <summary>Other value types come back through their static Parse(string).</summary>
    private static object ParseValue(string t, string s)
    {
        switch (t)
        {
            case "n": return null;
            case "s": return s;
            case "i": return int.Parse(s, CultureInfo.InvariantCulture);
            case "u": return uint.Parse(s, CultureInfo.InvariantCulture);
            case "l": return long.Parse(s, CultureInfo.InvariantCulture);
            case "w": return ulong.Parse(s, CultureInfo.InvariantCulture);
            case "b": return bool.Parse(s);
            case "d": return new DateTime(long.Parse(s, CultureInfo.InvariantCulture));
        }
        Type type = Type.GetType(t);
        var parse = type?.GetMethod("Parse", new[] { typeof(string) });
        return parse != null && parse.IsStatic ? parse.Invoke(null, new object[] { s }) : s;
    }
}
