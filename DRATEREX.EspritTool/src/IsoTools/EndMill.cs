using DRATEREX.EspritTool.PropertyDefaults;

namespace DRATEREX.EspritTool.IsoTools
{
    /// <summary>
    ///     An end mill tool.
    /// </summary>
    public abstract class EndMill : MillTool
    {
        /// <summary>
        ///     Specialized constructor just passes to base constructor.
        /// </summary>
        protected EndMill(LordeVel.MiviNorReader.Output.ToolAssembly inToolAssembly) : base(inToolAssembly)
        {
        }

        /// <summary>
        ///     TOOL_LEAD_ANGLE (PSIR,PSIR): Tool cutting lead including angle.
        /// </summary>
        public virtual ValueEx<double> ToolLeadAngle => ToolProperties.GetDouble("PSIR", 0, 0, false);

        /// <summary>
        ///     TOOL_CUTTING_EDGE_ANGLE (PRFA,KAPR): Between tool cutting edge and feed directions.
        ///     Can be included or excluded (180degree from included).
        /// </summary>
        public virtual ValueEx<double> ToolCuttingEdgeAngle => ToolProperties.GetDouble("PRFA,KAPR", 90, 90, false);

        /// <summary>
        ///     Rounded part radius (inclusive), (RE,RE).
        /// </summary>
        public abstract ValueEx<double> CornerRadius { get; }
    }
}
