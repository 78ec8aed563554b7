using System;
using DRATEREX.EspritTool.PropertyDefaults;
using DRATEREX.LordeVel.MiviNorReader.Output;
using DRATEREX.LordeVel.Utilities;

namespace DRATEREX.EspritTool.IsoTools
{
    /// <summary>
    ///     Indexable counterbore drill.
    /// </summary>
    public class DRILL_INDEX_CBORE : IndexableDrill
    {
        public DRILL_INDEX_CBORE(ToolAssembly inToolAssembly) : base(inToolAssembly)
        {
        }

        /// <summary>
        ///     POINT_ANGLE (SIG,SIG): Tip angle (included).
        /// </summary>
        public override ValueEx<double> PointAngle
        {
            get
            {
                // Insert SIG is tried first, then item SIG, falling back to 180.
                var query = GetInsertThenItemDoublePropertyEx("SIG", "SIG", 180, true);
                if (query.UsedDefaultValueSubstitutions())
                {
                    // if insert's or item SIG not defined, maybe its KAPR (bit angle) make sense
                    var kapr = ToolProperties.GetDouble("KAPR", false);
                    // KAPR is half the included angle, so KAPR 45 gives 90. Unlike the base Drill,
                    // the result also depends on the failed SIG query, and SIG_1 is not read.
                    if (!kapr.UsedDefaultValueSubstitutions())
                        return ValueExBase.CreateDependent(Math.Abs(kapr.Value * 2), query, kapr);
                }

                // if not KAPR nor insert nor item SIG there is nothing else we can do
                return query;
            }
        }
    }
}
