using System;
using DRATEREX.EspritTool.PropertyDefaults;
using DRATEREX.LordeVel.MiviNorReader.Output;

namespace DRATEREX.EspritTool.IsoTools
{
    /// <summary>
    ///     Mill for cutting along lateral (side) of its cutting edge (Groove Mill, Slitting Saw, Thin Mill, Woodruff Cutter).
    /// </summary>
    public class GroovingMill : MillTool
    {
        /// <summary>
        /// Adds no state. CornerRadius yields 0 when the insert has no RE, so tools without that
        /// key still resolve. CuttingLength also lists the keys CW, CWX and CWN.
        /// </summary>
        public GroovingMill(ToolAssembly inToolAssembly) : base(inToolAssembly)
        {
        }

        /// <summary>
        ///     ISO Curr. WORKING_LENGTH (CUTTING_LENGTH) (CUT_LTH): The cutting edge length (from tool tip).
        /// </summary>
        public override ValueEx<double> CuttingLength => MeasurementProperties.GetDouble("APMX", ToolProperties, "APMX,CW,CWX,CWN");

        /// <summary>
        ///     CORNER_RADIUS (RE,RE): The radius of the edge at the lower (close to tool tip) end.
        /// </summary>
        protected virtual ValueEx<double> CornerRadius =>
            !InsertProperties.Contains("RE") ? new ValueEx<double>(0.0) : InsertProperties.GetDouble("RE", false);
    }
}
