using System;
using DRATEREX.EspritTool.PropertyDefaults;
using DRATEREX.LordeVel.MiviNorReader.Output;
using Math = System.Math;

namespace DRATEREX.EspritTool.IsoTools
{
    /// <summary>
    ///     End mill with an angled cutting profile (dove-tail).
    /// </summary>
    public class DoveTailMill : MillTool
    {
        public DoveTailMill(ToolAssembly inToolAssembly) : base(inToolAssembly)
        {
        }

        /// <summary>
        ///     TOOL_ANGLE_DEG (KAPR,KAPR): The angle in degrees between the axis and the cutting radius.
        /// </summary>
        public ValueEx<double> ToolAngleDeg
        {
            get
            {
                var angle = ToolProperties.GetDouble("KAPR", false);
                // An angle above 90 is replaced by its supplement, so KAPR 120 is used as 60.
                if (angle.Value > 90) angle = angle.Transform(a => 180.0 - a);
                return angle;
            }
        }

        /// <summary>
        ///     ISO Curr. WORKING_LENGTH (CUTTING_LENGTH) (CUT_LTH): The cutting edge length (from tool tip).
        /// </summary>
        public override ValueEx<double> CuttingLength =>
            new ValueEx<double>(0.0);

        /// <summary>
        ///     INNER_DIAMETER: The diameter at the lower end of the tool.
        /// </summary>
        protected virtual ValueEx<double> InnerDiameter
        {
            get
            {
                var loDiam = CuttingDiameter.Value;
                // Degrees are converted to radians before taking the tangent.
                var tan = ToolAngleDeg.Transform(a => Math.Tan(a / 180.0 * Math.PI));
                // A near-zero tangent would divide by zero, so a 0 angle gives an inner diameter
                // of 0.
                if (Math.Abs(tan.Value) < 0.0000000001)
                    // assume tan(0) = 0
                    return ValueExBase.CreateDependent(0.0, tan);
                // Inner diameter = d − 2·CW/tan(angle); for d 20, CW 5 and angle 45 that is 20 −
                // 10 = 10.
                return ValueEx<double>.MakeFrom(CuttingDiameter, ToolProperties.GetDouble("CW", false), tan,
                    (d, cutLen, tanVal) => d - 2.0 * cutLen / tanVal);
            }
        }

        /// <summary>
        ///     TOOL_RADIUS (RE,RE): The corner radius of the tool (between the cutting angle and the inner diameter).
        /// </summary>
        protected virtual ValueEx<double> ToolRadius => ToolProperties.GetDouble("RE", false);
    }
}
