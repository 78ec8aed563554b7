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
                getSTPLengths(CloudAssembly.MainTool, unit, out var _, out var _, out var ltCat, out var _, out var _);
                if (ltCat > 0)
                {
                    toolLengthRes = ValueExBase.CreateDependent(ltCat, toolLengthRes);
                    return toolLengthRes;
                }

                if (!toolLengthRes.UsedDefaultValueSubstitutions())
                    return toolLengthRes;

                var lprRes = ToolProperties.GetDouble("LPR");
                if (!lprRes.UsedDefaultValueSubstitutions())
                    return lprRes;
                // Evaluate LTA and LSC which for some tools has model length
                var ltaRes = ToolProperties.GetDouble("LTA");

                var lscRes = ToolProperties.GetDouble("LSCMS");
                if (!ltaRes.UsedDefaultValueSubstitutions())
                    return ValueExExtensions.Add(ltaRes, lscRes);
                return ToolProperties.GetDouble("OAL");
            }
        }

        /// <summary>
        ///     Gather the Thread Pitch from possible options
        /// </summary>
        /// <returns>A <see cref="ValueEx{T}" /> containing the thread pitch value</returns>
        // code below started as a copy of the ToolPropertyProvider method GetItemThenInsertDeiameterFromPitchOrTpi
        public ValueEx<double> GetThreadPitch()
        {
            // if either TPI or TP is present, act on it, rather than look for both in the current location
            // up to the Insert, then a second search both at the same time
            var tpiPresent = ToolProperties.Contains("TPI") || InsertProperties.Contains("TPI");
            var tpPresent = ToolProperties.Contains("TP") || InsertProperties.Contains("TP");

            // use if available, then Insert
            if (tpPresent)
                return GetItemThenInsertDoublePropertyEx("TP", "TP");
            if (tpiPresent)
                return GetItemThenInsertDoublePropertyEx("TPI", "TPI").Transform(v => 25.4 / v);
            return GetItemThenInsertDoublePropertyEx("TP", "TP");
        }
    }
}
