using System.Linq;
using DRATEREX.EspritTool.PropertyDefaults;
using DRATEREX.LordeVel.MiviNorReader.Output;

namespace DRATEREX.EspritTool.IsoTools
{
    public abstract class MillTool : IsoToolBase
    {
        protected MillTool(ToolAssembly inToolAssembly)
            : base(inToolAssembly)
        {
        }

        public abstract ValueEx<double> CuttingLength { get; }

        public virtual ValueEx<double> CuttingDiameter => MeasurementProperties.GetDouble("DC", ToolProperties, "DC");

        public virtual ValueEx<double> ShankDiameter =>
            ToolProperties.GetDouble("DCON,BD,DCONMS,DMM,DF,BDX,DHUB,DCX,DC");

        public virtual ValueEx<double> ToolLta => ToolProperties.GetDouble("LTA");

        public ValueEx<double> ToolLength
        {
            get
            {
                var toolLengthRes = ToolProperties.GetDouble("LF");
                var unit = ToolProperties.Unit;
                // An LF read from the STP model wins when it is positive. The result still depends
                // on the LF property so its origin is tracked.
                GetSTPLengths(CloudAssembly.MainTool, unit, out _, out _, out var stpLf, out _, out _);
                if (stpLf > 0)
                {
                    return ValueExBase.CreateDependent(stpLf, toolLengthRes);
                }

                // Fallback order is LF, LPR, LTA plus LSCMS, then OAL. Each of the first three is
                // used only if it was not filled by a default.
                if (!toolLengthRes.UsedDefaultValueSubstitutions())
                    return toolLengthRes;

                var lprRes = ToolProperties.GetDouble("LPR");
                if (!lprRes.UsedDefaultValueSubstitutions())
                    return lprRes;
                // Evaluate LTA and LSC which for some tools has model length
                var ltaRes = ToolProperties.GetDouble("LTA");

                var lscRes = ToolProperties.GetDouble("LSCMS");
                if (!ltaRes.UsedDefaultValueSubstitutions())
                    return ltaRes.Add(lscRes);
                return ToolProperties.GetDouble("OAL");
            }
        }

        /// <summary>
        ///     Gather the Thread Pitch from possible options
        /// </summary>
        /// <returns>A <see cref="ValueEx{T}" /> containing the thread pitch value</returns>
        public ValueEx<double> GetThreadPitch()
        {
            // if either TPI or TP is present, act on it, rather than look for both in the current location
            // up to the Insert, then a second search both at the same time
            var tpiPresent = ToolProperties.Contains("TPI") || InsertProperties.Contains("TPI");
            // TP wins when either the item or the insert has it. TPI is used only when no TP
            // exists anywhere.
            var tpPresent = ToolProperties.Contains("TP") || InsertProperties.Contains("TP");

            // use if available, then Insert
            if (tpPresent)
                return GetItemThenInsertDoublePropertyEx("TP", "TP");
            if (tpiPresent)
                return GetItemThenInsertDoublePropertyEx("TPI", "TPI").Transform(v => 25.4 / v);
            // When neither property is present, this returns the TP lookup with its substituted
            // default.
            return GetItemThenInsertDoublePropertyEx("TP", "TP");
        }
    }
}
