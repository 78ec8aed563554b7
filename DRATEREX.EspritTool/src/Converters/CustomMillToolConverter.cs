/*
 * Converts a CustomMill into an ETL tool of type CustomMill. The tool carries the shared mill
 * values from CreateMillTool and, when the assembly provides an SVG file, the profile geometry
 * read from that file's "tool" group.
 */
using DRATEREX.EspritTool.Etl;
using DRATEREX.EspritTool.Etl.EspritEnums;
using DRATEREX.EspritTool.IsoTools;
using DRATEREX.LordeVel.Errors;
using DRATEREX.LordeVel.MiviNorReader.Profile;

namespace DRATEREX.EspritTool.Converters
{
    /// <summary>
    ///     Custom mill: the mill values and, when the assembly has an SVG profile, the tool geometry from its "tool" group.
    /// </summary>
    public class CustomMillToolConverter : ToolConverter
    {
        /// <summary>
        /// Passed to ImportSvg as the name of the SVG group to read.
        /// </summary>
        private const string ToolProfileGroupName = "tool";

        public override bool CanConvert(IsoToolBase isoTool)
        {
            return isoTool is CustomMill;
        }

        public override EtlTool Convert(IsoToolBase isoTool, IErrorLogger errorLogger)
        {
            var customMill = (CustomMill)isoTool;
            var etlTool = CreateMillTool(ToolTechnologyType.CustomMill, customMill);
            var svgFilename = customMill.CloudAssembly.GetSvgFilename();
            // Without an SVG file the tool keeps only the values from CreateMillTool and gets no
            // geometry.
            if (svgFilename != null)
            {
                etlTool.ToolGeometry = new SvgReader().ImportSvg(svgFilename, ToolProfileGroupName,
                    removeClosingElementOnYAxis: true, unit: (int)customMill.CloudAssembly.DocumentUnit);
                etlTool.AddOrUpdateParameter(new EtlParameter(ClCode.ToolGeometry, (decimal?)null));
            }

            return etlTool;
        }
    }
}
