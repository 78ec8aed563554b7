using DRATEREX.EspritTool.PropertyDefaults;
using DRATEREX.LordeVel.MiviNorReader.Output;

namespace DRATEREX.EspritTool.IsoTools
{
    /// <summary>
    ///     End mill with (almost) every conceivable cutting profile (custom shaped mill).
    /// </summary>
    public class CustomMill : MillTool
    {
        /// <summary>
        /// Only CuttingLength is overridden. Unlike the corner end mill, its lookup lists PDP
        /// alongside APMX.
        /// </summary>
        public CustomMill(ToolAssembly inToolAssembly) : base(inToolAssembly)
        {
        }

        /// <summary>
        ///     ISO Curr. WORKING_LENGTH (CUTTING_LENGTH) (CUT_LTH): The cutting edge length (from tool tip).
        /// </summary>
        public override ValueEx<double> CuttingLength =>
            MeasurementProperties.GetDouble("APMX", ToolProperties, "APMX,PDP");
    }
}
