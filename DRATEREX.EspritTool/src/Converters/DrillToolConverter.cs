/*
 * Converts any Drill into an ETL tool, choosing Solid_Drill for solid drills and Drill for the
 * rest, then adds the cutting values, point angle, point length and, for step drills only, the tip
 * depth.
 */
using DRATEREX.EspritTool.Etl;
using DRATEREX.EspritTool.Etl.EspritEnums;
using DRATEREX.EspritTool.IsoTools;
using DRATEREX.LordeVel.Errors;

namespace DRATEREX.EspritTool.Converters
{
    /// <summary>
    ///     Solid and indexable drills, step drills with their tip depth.
    /// </summary>
    public class DrillToolConverter : ToolConverter
    {
        public override bool CanConvert(IsoToolBase isoTool)
        {
            return isoTool is Drill;
        }

        public override EtlTool Convert(IsoToolBase isoTool, IErrorLogger errorLogger)
        {
            var drill = (Drill)isoTool;
            var etlTool = CreateEtlTool(drill is SolidDrill ? ToolTechnologyType.Solid_Drill : ToolTechnologyType.Drill, drill);
            // The drill's maximum depth of cut is written under the CuttingLength code.
            AddCuttingToolValues(etlTool, drill, drill.CuttingDiameter, drill.ShankDiameter, drill.ToolLength,
                drill.DepthOfCutMaximum);
            etlTool.AddPropertyValue(ClCode.TipAngle, drill.PointAngle);
            etlTool.AddPropertyValue(ClCode.TipLength, drill.PointLength());
            // Only the two step drill classes carry TipDepth; for any other drill both casts give
            // null and the code is left out.
            var tipDepth = (drill as DRILL_SOLID_STEP)?.TipDepth ?? (drill as DRILL_INDEX_STEP)?.TipDepth;
            if (tipDepth != null)
            {
                etlTool.AddPropertyValue(ClCode.TipDepth, tipDepth);
            }

            return etlTool;
        }
    }
}
