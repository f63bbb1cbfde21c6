using System.IO;
using System.Linq;
using System.Xml.Linq;
using DradeZa.Drc.Data.QuantumAQ;

namespace SyreDor.Class
{
    /// <summary>
    /// Numbered presets of IO settings (type and parameters) kept in one XML file, so a device
    /// setup can be saved and loaded again into any IO slot.
    /// </summary>
    public static class IOXml
    {
        public static string FileLocation { get { return Path.Combine(App.DRCSwimmingDataFolder ?? "", "IOSetupPresets.xml"); } }

        private static XDocument Read(string file)
        {
            return File.Exists(file) ? XDocument.Load(file) : new XDocument(new XElement("IOPresets"));
        }

        private static XElement FindPreset(XDocument doc, int id)
        {
            return doc.Root.Elements("Preset").FirstOrDefault(p => (int?)p.Attribute("Id") == id);
        }

        /// <summary>
        /// Description of preset id, or "?" when that slot is empty.
        /// </summary>
        public static string GetDescriptionFor(MvvmExtCstIOSetupOneEntry io, int id)
        {
            XElement preset = FindPreset(Read(FileLocation), id);
            return preset == null ? "?" : (string)preset.Attribute("Description");
        }

        /// <summary>
        /// Stores the IO type and every parameter of io as preset id, replacing that slot.
        /// </summary>
        public static void Save(MvvmExtCstIOSetupOneEntry io, int id, string description, string file)
        {
            if (io == null)
                return;
            XDocument doc = Read(file);
            FindPreset(doc, id)?.Remove();
            doc.Root.Add(new XElement("Preset", new XAttribute("Id", id), new XAttribute("Description", description ?? ""),
                new XAttribute("IOType", io.IOType.Value ?? ""),
                io.IOParams.Select(p => new XElement("Param", new XAttribute("Name", p.Name.Value ?? ""), new XAttribute("Value", p.Value.Value ?? "")))));
            doc.Save(file);
        }

        /// <summary>
        /// Sets io to the type and parameters of preset id; description is null when the slot is
        /// empty, and io is then left as it is.
        /// </summary>
        public static void Load(MvvmExtCstIOSetupOneEntry io, int id, out string description, string file)
        {
            description = null;
            XElement preset = FindPreset(Read(file), id);
            if (io == null || preset == null)
                return;
            description = (string)preset.Attribute("Description");
            io.DisplayedIOType.Value = io.GetDisplayedIOTypeFromString((string)preset.Attribute("IOType"));
            foreach (XElement prm in preset.Elements("Param"))
                io.SetParameter((string)prm.Attribute("Name"), (string)prm.Attribute("Value"));
        }
    }
}
