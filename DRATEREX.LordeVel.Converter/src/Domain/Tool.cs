/*
 * Holds a tool's id, name and unit, plus a map of user values keyed by integer that is never null
 * after construction.
 */
using System.Collections.Generic;
using DRATEREX.LordeVel.MiviNorReader.Output;

namespace DRATEREX.LordeVel.Converter.Domain
{
    public class Tool
    {
        public Tool(int id, string name, ToolAssembly.UnitType unit, Dictionary<int, string> userValues = null)
        {
            Id = id;
            Name = name;
            Unit = unit;
            // A null or omitted map is replaced with an empty dictionary, so callers can read or
            // add user values without a null check.
            UserValues = userValues ?? new Dictionary<int, string>();
        }

        public int Id { get; set; }
        public string Name { get; set; }
        public ToolAssembly.UnitType Unit { get; set; }
        public Dictionary<int, string> UserValues { get; set; }
    }
}
