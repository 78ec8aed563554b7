/*
 * Keeps the import options in memory, keyed by tool id, and mirrors them to an XML file. The
 * constructor loads the file once if it exists. GetAssemblySetting answers from memory, and
 * SaveAssemblySetting rewrites the whole file from every entry held.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace DRATEREX.LordeVel.Converter.Settings
{
    /// <summary>
    /// Keeps the import options of each tool assembly in an XML file:
    /// &lt;toolAssemblySettings&gt;&lt;toolAssembly id="…" importAsCustom="…" manualImport="…" manualImportToolType="…"/&gt;…
    /// </summary>
    public class SettingsRepository : ISettingsRepository
    {
        private readonly string _settingsFile;
        private readonly Dictionary<int, ToolAssemblySettings> _settings = new Dictionary<int, ToolAssemblySettings>();

        public SettingsRepository(string settingsFile)
        {
            _settingsFile = settingsFile;
            if (File.Exists(settingsFile))
            {
                // The int and bool casts throw if id, importAsCustom or manualImport is missing. A
                // missing manualImportToolType gives null, and a repeated id keeps the last
                // element.
                foreach (var element in XDocument.Load(settingsFile).Root.Elements("toolAssembly"))
                {
                    var settings = new ToolAssemblySettings((int)element.Attribute("id"), (bool)element.Attribute("importAsCustom"),
                        (bool)element.Attribute("manualImport"), (string)element.Attribute("manualImportToolType"));
                    _settings[settings.ToolId] = settings;
                }
            }
        }

        public ToolAssemblySettings GetAssemblySetting(int toolAssemblyId)
        {
            // A default is built fresh on each call and never stored, so asking changes nothing.
            return _settings.TryGetValue(toolAssemblyId, out var settings)
                ? settings
                : new ToolAssemblySettings(toolAssemblyId, false, false, null);
        }

        public void SaveAssemblySetting(ToolAssemblySettings settings)
        {
            _settings[settings.ToolId] = settings;

            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(_settingsFile)));
            // Entries are written sorted by ToolId. A null tool type yields no attribute, which
            // the loader reads back as null.
            new XDocument(new XElement("toolAssemblySettings",
                _settings.Values.OrderBy(s => s.ToolId).Select(s => new XElement("toolAssembly",
                    new XAttribute("id", s.ToolId),
                    new XAttribute("importAsCustom", s.ImportAsCustom),
                    new XAttribute("manualImport", s.ManualImport),
                    s.ManualImportToolType == null ? null : new XAttribute("manualImportToolType", s.ManualImportToolType))))).Save(_settingsFile);
        }
    }
}
