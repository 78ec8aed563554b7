/*
 * Holds a tool technology type together with its display name, built either from a tuple or from
 * two separate values.
 */
using System;
using DRATEREX.EspritTool.Etl.EspritEnums;

namespace DRATEREX.LordeVel.Converter.Domain
{
    public class EspritToolType
    {
        /// <summary>
        /// Unpacks the tuple's two elements into EspritType and Name, the same result as the
        /// two-argument constructor.
        /// </summary>
        public EspritToolType((ToolTechnologyType espritType, string name) item)
        {
            this.EspritType = item.espritType;
            this.Name = item.name;
        }

        public EspritToolType(ToolTechnologyType espritType, string name)
        {
            this.EspritType = espritType;
            this.Name = name;
        }

        public ToolTechnologyType EspritType { get; set; }
        public string Name { get; set; }
    }
}
