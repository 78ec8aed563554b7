// Stand-in for the ESPRIT API: the tool assemblies of a document, imported from ETL text with a GDML holder model, and the configuration that names their folder.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using EspritProperties;

namespace Esprit
{
    public class ToolAssemblies : IEnumerable<ToolAssembly>
    {
        private readonly List<ToolAssembly> _items = new List<ToolAssembly>();

        public int Count => _items.Count;

        /// <summary>
        /// Imports an ETL tool: its name from BEGIN_OPERATION, its custom properties from the attribute lines "Name; Caption; 80; String; Value; (null);".
        /// </summary>
        public ToolAssembly Add(string etlText, string gdmlFile)
        {
            var toolAssembly = new ToolAssembly { EtlText = etlText, GdmlFile = gdmlFile };
            foreach (var fields in etlText.Split('\n').Select(l => l.Trim().Split(new[] { "; " }, System.StringSplitOptions.None)))
            {
                if (fields[0] == "BEGIN_OPERATION" && fields.Length > 2)
                {
                    toolAssembly.Name = fields[2];
                }
                else if (fields.Length == 6 && fields[2] == "80" && fields[3] == "String")
                {
                    toolAssembly.CustomProperties.Add(fields[0], fields[4]);
                }
            }

            _items.Add(toolAssembly);
            return toolAssembly;
        }

        public void Remove(ToolAssembly toolAssembly)
        {
            _items.Remove(toolAssembly);
        }

        public IEnumerator<ToolAssembly> GetEnumerator() => _items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class ToolAssembly
    {
        public string Name { get; set; }
        public string EtlText { get; set; }
        public string GdmlFile { get; set; }
        public CustomProperties CustomProperties { get; } = new CustomProperties();
        public bool Selected { get; set; }
        public bool MountedOnFirstAvailable { get; set; }
    }

    public class Configuration
    {
        public string GdmlFolder { get; set; }
    }
}
