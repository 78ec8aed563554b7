/*
 * Drill variants read cutting diameter, usable depth and point angle from the assembly's
 * properties, and the stepped drill adds a tip depth made of its step length plus its point
 * length.
 */
using DRATEREX.EspritTool.PropertyDefaults;
using DRATEREX.LordeVel.MiviNorReader.Output;

namespace DRATEREX.EspritTool.IsoTools
{
    public class SolidDrill : Drill
    {

        public SolidDrill(ToolAssembly inToolAssembly)
            : base(inToolAssembly)
        {
        }

        public override ValueEx<double> CuttingDiameter
        {
            get
            {
                // A measured DC takes precedence; the tool-property key list is read only when no
                // measured DC exists.
                if (MeasurementProperties.Contains("DC"))
                    return MeasurementProperties.GetDouble("DC");
                return ToolProperties.GetDouble("DC,DCN,DCX");
            }
        }


        public override ValueEx<double> DepthOfCutMaximum => ToolProperties.GetDouble("LU,LUX,APMX,LCF,OAL");


        public override ValueEx<double> PointAngle => ToolProperties.GetDouble("SIG", 180, 180);
    }

    public class DRILL_SOLID_STEP : SolidDrill
    {
        public DRILL_SOLID_STEP(ToolAssembly inToolAssembly) : base(inToolAssembly)
        {
        }

        public ValueEx<double> TipDepth
        {
            get
            {
                var tipDepth = StepDiameterLength.Add(PointLength());
                // When the step-plus-point sum relied on defaults, a real LU or LUX value replaces
                // it; otherwise the sum is kept even if it was defaulted.
                if (tipDepth.UsedDefaultValueSubstitutions() && ToolProperties.Contains("LU,LUX"))
                    tipDepth = ToolProperties.GetDouble("LU,LUX");
                return tipDepth;
            }
        }
    }

}
