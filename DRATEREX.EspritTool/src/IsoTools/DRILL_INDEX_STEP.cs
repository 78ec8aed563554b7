using DRATEREX.EspritTool.PropertyDefaults;
using DRATEREX.LordeVel.MiviNorReader.Output;
using DRATEREX.LordeVel.Utilities;

namespace DRATEREX.EspritTool.IsoTools
{
    /// <summary>
    ///     Indexable step drill: shank, then cylindrical, then point (OAL = SHK + SDL + PL).
    /// </summary>
    public class DRILL_INDEX_STEP : IndexableDrill
    {
        /// <summary>
        /// Adds no state. TipDepth and DepthOfCutMaximum both add PointLength(), so a step length
        /// of 12 and a point of 3 give a tip depth of 15. ShankDiameter passes the base drill's
        /// shank diameter into the DC_2,DC_1 lookup.
        /// </summary>
        public DRILL_INDEX_STEP(ToolAssembly inToolAssembly) : base(inToolAssembly)
        {
        }

        /// <summary>
        ///     TIP_DEPTH (??,??) = The total point length (including SDL).
        /// </summary>
        public ValueEx<double> TipDepth => StepDiameterLength.Add(PointLength());

        /// <summary>
        ///     SHANK_DIAMETER (DC_2,DC_1): The diameter of the drill's shank (cylindrical part).
        /// </summary>
        public override ValueEx<double> ShankDiameter =>
            ToolProperties.GetDouble("DC_2,DC_1", base.ShankDiameter.Value, base.ShankDiameter.Value, false);

        /// <summary>
        ///     CUTTING_DEPTH_MAXIMUM (APMX/LF): The maximum cutting depth of the insert, plus the point length.
        /// </summary>
        public override ValueEx<double> DepthOfCutMaximum => base.DepthOfCutMaximum.Add(PointLength());
    }
}
