// Stand-in for the ESPRIT API: the tool assemblies of a document, imported from ETL text with a GDML holder model as tools, and the configuration that names their folder.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using EspritTechnology;

namespace Esprit
{
    public class ToolAssemblies : IEnumerable<ToolAssembly>
    {
        private readonly List<ToolAssembly> _items = new List<ToolAssembly>();

        public int Count => _items.Count;

        /// <summary>
        /// Imports an ETL tool: its name from BEGIN_OPERATION, its CL-code values from the lines "Name; Code; Value;" and their
        /// BEGIN_STRING blocks, its custom properties from the attribute lines "Name; Caption; 80; String; Value; (null);".
        /// </summary>
        public ToolAssembly Add(string etlText, string gdmlFile)
        {
            var toolAssembly = new ToolAssembly { EtlText = etlText, GdmlFile = gdmlFile };
            int? stringCode = null;
            var stringLines = new List<string>();
            foreach (var line in etlText.Split('\n').Select(l => l.Trim()))
            {
                if (stringCode.HasValue)
                {
                    if (line == "END_STRING;")
                    {
                        toolAssembly.Tool[stringCode.Value.ToString()].Value = string.Join("\n", stringLines);
                        stringCode = null;
                    }
                    else
                    {
                        stringLines.Add(line.Substring(1));
                    }

                    continue;
                }

                var fields = line.TrimEnd(';').Split(new[] { "; " }, System.StringSplitOptions.None);
                if (fields[0] == "BEGIN_OPERATION" && fields.Length > 2)
                {
                    toolAssembly.Name = fields[2];
                }
                else if (fields[0] == "BEGIN_STRING")
                {
                    stringCode = int.Parse(fields[1]);
                    stringLines.Clear();
                }
                else if (fields.Length == 6 && fields[2] == "80" && fields[3] == "String")
                {
                    toolAssembly.Tool.CustomProperties.Add(fields[0], fields[4]);
                }
                else if (fields.Length == 3 && int.TryParse(fields[1], out var code))
                {
                    toolAssembly.Tool.Add(fields[0], code, fields[2]);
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
        /// <summary>
        /// The tool of the assembly, with the ETL tool's CL-code values and custom properties.
        /// </summary>
        public Technology Tool { get; } = new Technology();
        public bool Selected { get; set; }
        public bool MountedOnFirstAvailable { get; set; }
    }

    public class Configuration
    {
        public string GdmlFolder { get; set; }
    }
}
