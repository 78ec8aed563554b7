using System;
using System.Globalization;
using DRATEREX.EspritTool;
using DRATEREX.LordeVel.MiviNorReader.Output;
using EspritConstants;
using EspritTechnology;

namespace DRATEREX.MiviNorExtension.EspritAPI
{
    public static class EspritTechnologyExtension
    {
        /// <summary>
        /// The unit of a tool, from its ToolUnit CL code (70 inch, 71 metric, as the ETL tool writes it).
        /// </summary>
        public static espUnitType GetToolUnit(Technology tool)
        {
            // A missing code gives null, which converts to "" and so to metric. Any value other
            // than the inch code is metric.
            var unit = Convert.ToString(tool[ClCode.ToolUnit.Code.ToString(CultureInfo.InvariantCulture)]?.Value, CultureInfo.InvariantCulture);
            return unit == ((int)ToolAssembly.UnitType.Inch).ToString(CultureInfo.InvariantCulture) ? espUnitType.espUNITINCH : espUnitType.espUNITMETRIC;
        }
    }
}
