/*
 * Converts a TurningTool into an ETL tool of type TurningInsert. A TurningHolder is filled from
 * the tool, as a boring bar or a standard holder, and its style, angles and dimensions A to F are
 * written. The hand and the insert values, read straight from the tool, follow.
 */
using DRATEREX.EspritTool.Etl;
using DRATEREX.EspritTool.Etl.EspritEnums;
using DRATEREX.EspritTool.IsoTools;
using DRATEREX.EspritTool.IsoTools.ToolDtos;
using DRATEREX.LordeVel.Errors;

namespace DRATEREX.EspritTool.Converters
{
    /// <summary>
    ///     Turning holders and boring bars with their insert.
    /// </summary>
    public class TurningToolConverter : ToolConverter
    {
        public override bool CanConvert(IsoToolBase isoTool)
        {
            return isoTool is TurningTool;
        }

        public override EtlTool Convert(IsoToolBase isoTool, IErrorLogger errorLogger)
        {
            var turningTool = (TurningTool)isoTool;
            // Whether the tool is a boring bar decides both the holder type and which holder-style
            // method is used.
            var boringBar = turningTool is TurningToolBoringBar;
            var etlTool = CreateEtlTool(ToolTechnologyType.TurningInsert, turningTool);

            var holder = new TurningHolder();
            // The holder values written below are read back from this holder, so
            // SetCommonHolderProperties must run before they are added.
            turningTool.SetCommonHolderProperties(holder, boringBar ? HolderType.BoringBar : HolderType.Standard);
            holder.HolderStyle = boringBar
                ? turningTool.GetHolderStyleStandardTurningForBoring()
                : turningTool.GetHolderStyleStandardTurning();
            // ShankStyle is written after HolderStyle is assigned, so it carries the style chosen
            // just above.
            etlTool.AddPropertyValue(ClCode.ShankStyle, holder.HolderStyle);
            etlTool.AddPropertyValue(ClCode.Hand, turningTool.GetHand());
            etlTool.AddPropertyValue(ClCode.LeadAngle, holder.HolderLeadAngle);
            etlTool.AddPropertyValue(ClCode.ReliefAngle, holder.ReliefAngle);
            etlTool.AddPropertyValue(ClCode.A, holder.HolderDimensionA);
            etlTool.AddPropertyValue(ClCode.B, holder.HolderDimensionB);
            etlTool.AddPropertyValue(ClCode.C, holder.HolderDimensionC);
            etlTool.AddPropertyValue(ClCode.D, holder.HolderDimensionD);
            etlTool.AddPropertyValue(ClCode.E, holder.HolderDimensionE);
            etlTool.AddPropertyValue(ClCode.F, holder.HolderDimensionF);

            etlTool.AddPropertyValue(ClCode.InsertShape, turningTool.InsertShapeEx);
            etlTool.AddPropertyValue(ClCode.NoseAngle, turningTool.InsertIncludedAngle);
            etlTool.AddPropertyValue(ClCode.ICDiameter, turningTool.InscribedInsertDiameter);
            etlTool.AddPropertyValue(ClCode.InsertThickness, turningTool.InsertThickness);
            etlTool.AddPropertyValue(ClCode.ToolNoseRadius, turningTool.ToolNoseRadius);
            etlTool.AddPropertyValue(ClCode.InsertHand, turningTool.InsertHand);
            return etlTool;
        }
    }
}
