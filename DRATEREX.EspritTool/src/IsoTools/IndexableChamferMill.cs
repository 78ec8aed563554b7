using System;
using DRATEREX.EspritTool.PropertyDefaults;
using DRATEREX.LordeVel.MiviNorReader.Output;
using DRATEREX.LordeVel.Utilities;

namespace DRATEREX.EspritTool.IsoTools
{
    /// <summary>
    ///     Chamfer mill, also known as indexable insert taper mill, taper mill, spotting mill.
    /// </summary>
    public class IndexableChamferMill : IndexableEndMill
    {
        public IndexableChamferMill(ToolAssembly inToolAssembly) : base(inToolAssembly)
        {
        }

        /// <summary>
        ///     ISO Curr. WORKING_LENGTH (CUTTING_LENGTH) (CUT_LTH): The cutting edge length (from tool tip).
        /// </summary>
        public override ValueEx<double> CuttingLength => ToolProperties.GetDouble("APMX", false);

        /// <summary>
        ///     MAXIMUM_CUTTING_DIAMETER (DCX,DC,DCN): The maximum tool diameter over the whole cutting edge length.
        ///     Value is readable by user.
        /// </summary>
        public override ValueEx<double> CuttingDiameter => ToolProperties.GetDouble("DCX,DC,DCN", false);

        /// <summary>
        ///     TIP_DIAMETER (DC,DC): The minimum tool diameter at the tool tip.
        ///     Readable value.
        /// </summary>
        public virtual ValueEx<double> TipDiameter => ToolProperties.GetDouble("DC", 0, 0, true);

        /// <summary>
        ///     CONTROL_DIAMETER: straight tool cutting diameter. Centered between min & max diameters.
        /// </summary>
        public virtual ValueEx<double> ControlDiameter =>
            ValueEx<double>.MakeFrom(TipDiameter, CuttingDiameter, (t, c) => (t + c) / 2);

        /// <summary>
        ///     Equivalent to IS: LOCAL_TOOL_LENGTH.
        ///     ISO Curr.TOOL_OFFSET (LOCAL_X): tool length along local zero point (not necessarily spindle nose).
        /// </summary>
        public override ValueEx<double> ToolLta => ToolProperties.GetDouble("LTA,LF,OAL", false);

        /// <summary>
        ///     The angle of the chamfer's side to its axle.
        /// </summary>
        public virtual ValueEx<double> ChamferAngleDeg
        {
            get
            {
                ToolProperties.GetDouble("PRFA,KAPR", 45, 45, false);
                var kapr = ToolProperties.GetDouble("KAPR", 45, 45, false);
                var prfa = ToolProperties.GetDouble("PRFA", 90, 90, false);
                
                // KAPR takes precedence over PRFA.
                if (!kapr.UsedDefaultValueSubstitutions())
                    return ValueExBase.CreateDependent(kapr.Value, kapr);
                if (!prfa.UsedDefaultValueSubstitutions())
                    return ValueExBase.CreateDependent(90.0 - prfa.Value / 2, prfa);
                
                // calculate from diameter and cutting length
                var diff = (CuttingDiameter.Value - TipDiameter.Value) / 2;
                // Equal diameters mean no taper, so this returns 90 and avoids dividing by a zero
                // step.
                if (CuttingDiameter.Value.EqualsTo(TipDiameter.Value))
                    return ValueExBase.CreateDependent(90.0, CuttingDiameter, TipDiameter);
                // atan(length / radial step) in degrees: length 10, DC 30 and tip 10 give a step
                // of 10, hence 45.
                return ValueExBase.CreateDependent(Math.Atan(CuttingLength.Value / diff) / Math.PI * 180.0, CuttingLength,
                    CuttingDiameter, TipDiameter);
            }
        }
    }
}
