/*
 * Converts an IndexableEndMill into an ETL mill tool. GetToolType maps the subclass to a
 * technology type, CreateMillTool adds the shared cutting values, and the insert values common to
 * every indexable mill follow. A switch then adds the extra values that only chamfer, dove-tail
 * and thread mills carry; any other indexable mill gets the common values alone.
 */
using DRATEREX.EspritTool.Etl;
using DRATEREX.EspritTool.Etl.EspritEnums;
using DRATEREX.EspritTool.IsoTools;
using DRATEREX.LordeVel.Errors;

namespace DRATEREX.EspritTool.Converters
{
    /// <summary>
    ///     Mills with indexable inserts: face, shoulder, slot, ball nose, chamfer, dove-tail and thread mills.
    /// </summary>
    public class IndexableEndMillConverter : ToolConverter
    {
        public override bool CanConvert(IsoToolBase isoTool)
        {
            return isoTool is IndexableEndMill;
        }

        public override EtlTool Convert(IsoToolBase isoTool, IErrorLogger errorLogger)
        {
            var millTool = (IndexableEndMill)isoTool;
            var etlTool = CreateMillTool(GetToolType(millTool), millTool);
            // ToolDiameter already holds the cutting diameter from CreateMillTool, so the maximum
            // cutting diameter goes separately under UpperDiameter.
            etlTool.AddPropertyValue(ClCode.UpperDiameter, millTool.MaximumCuttingDiameter);
            etlTool.AddPropertyValue(ClCode.NumberOfInserts, millTool.NumberOfInserts);
            etlTool.AddPropertyValue(ClCode.CornerRadius, millTool.CornerRadius);
            etlTool.AddPropertyValue(ClCode.IcDiameter, millTool.InscribedInsertDiameter);
            etlTool.AddPropertyValue(ClCode.InsertThickness, millTool.InsertThickness);
            etlTool.AddPropertyValue(ClCode.DiamondAngle, millTool.InsertIncludedAngle);
            etlTool.AddPropertyValue(ClCode.OrientationAngle, millTool.OrientationAngle);
            switch (millTool)
            {
                case IndexableChamferMill chamferMill:
                    etlTool.AddPropertyValue(ClCode.ControlDiameter, chamferMill.ControlDiameter);
                    etlTool.AddPropertyValue(ClCode.TipDiameter, chamferMill.TipDiameter);
                    etlTool.AddPropertyValue(ClCode.ChamferAngle, chamferMill.ChamferAngleDeg);
                    break;
                // A dove-tail mill gets its angle under ToolAngle and its inner diameter, but none
                // of the chamfer or thread values.
                case IndexableDoveTail doveTail:
                    etlTool.AddPropertyValue(ClCode.ToolAngle, doveTail.ToolAngleDeg);
                    etlTool.AddPropertyValue(ClCode.InnerDiameter, doveTail.InnerDiameter);
                    break;
                case IndexableThread thread:
                    etlTool.AddPropertyValue(ClCode.CuttingLength, thread.ThreadCuttingLength);
                    etlTool.AddPropertyValue(ClCode.ThreadAngle_ThreadMill, thread.ThreadAngle);
                    // The pitch comes from the GetThreadPitch call rather than from a property.
                    etlTool.AddPropertyValue(ClCode.Pitch, thread.GetThreadPitch());
                    break;
            }

            return etlTool;
        }

        /// <summary>
        /// The first case that fits decides: MILL_INDEX_STRAIGHT_BALL_NOSE gives BallEndMill, and
        /// every indexable mill that is not a chamfer, dove-tail, thread or that ball-nose class
        /// falls through to FaceMill.
        /// </summary>
        private static ToolTechnologyType GetToolType(IndexableEndMill millTool)
        {
            switch (millTool)
            {
                case IndexableChamferMill _:
                    return ToolTechnologyType.ChamferEndMill;
                case IndexableDoveTail _:
                    return ToolTechnologyType.DovetailEndMill;
                case IndexableThread _:
                    return ToolTechnologyType.ThreadMill;
                case MILL_INDEX_STRAIGHT_BALL_NOSE _:
                    return ToolTechnologyType.BallEndMill;
                default:
                    return ToolTechnologyType.FaceMill;
            }
        }
    }
}
