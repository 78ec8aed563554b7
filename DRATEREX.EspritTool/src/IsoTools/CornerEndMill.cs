using DRATEREX.EspritTool.PropertyDefaults;
using DRATEREX.LordeVel.MiviNorReader.Output;
using DRATEREX.LordeVel.Utilities;

namespace DRATEREX.EspritTool.IsoTools
{
    /// <summary>
    ///     End mill with diameter reductions on cutting lead angle end (corner end mill).
    /// </summary>
    public class CornerEndMill : EndMill
    {
        /// <summary>
        /// Adds no state. CornerRadius, UpperDiameter and CuttingLength are read from the
        /// measurement properties on each access. CuttingLength is looked up under APMX only, and
        /// CornerRadius under the combined PRFRAD,RE key.
        /// </summary>
        public CornerEndMill(ToolAssembly inToolAssembly) : base(inToolAssembly)
        {
        }

        /// <summary>
        ///     UPPER_DIAMETER (DCX): The tool diameter at the upper end of the cutting edge (above main reduction length).
        /// </summary>
        protected virtual ValueEx<double> UpperDiameter
            => MeasurementProperties.GetDouble("DCX", ToolProperties, "DCX");

        /// <summary>
        ///     TIP_RADIUS (PRFRAD,RE): The radius of the cutter at the lower end.
        /// </summary>
        public override ValueEx<double> CornerRadius => MeasurementProperties.GetDouble(
            "PRFRAD,RE",
            ToolProperties,
            "PRFRAD,RE");

        /// <summary>
        ///     ISO Curr. WORKING_LENGTH (CUTTING_LENGTH) (CUT_LTH): The cutting edge length (from tool tip).
        /// </summary>
        public override ValueEx<double> CuttingLength => MeasurementProperties.GetDouble("APMX", ToolProperties, "APMX");
    }
}
