/*
 * Converts solid mills, meaning every MillTool that is neither indexable nor custom, into ETL
 * tools. GetToolType picks the technology type from the subclass or, for plain end mills, from the
 * corner radius. CreateMillTool adds the shared cutting values, and a switch adds the values that
 * only thread mills, end mills and dove-tail mills carry.
 */
using DRATEREX.EspritTool.Etl;
using DRATEREX.EspritTool.Etl.EspritEnums;
using DRATEREX.EspritTool.IsoTools;
using DRATEREX.LordeVel.Errors;
using DRATEREX.LordeVel.Utilities;

namespace DRATEREX.EspritTool.Converters
{
    /// <summary>
    ///     Solid mills: end mills, reamers, thread mills, taps, corner, dove-tail and grooving mills.
    /// </summary>
    public class SolidEndMillConverter : ToolConverter
    {
        public override bool CanConvert(IsoToolBase isoTool)
        {
            // Indexable and custom mills are MillTools too, so they are excluded here and left to
            // their own converters.
            return isoTool is MillTool && !(isoTool is IndexableEndMill) && !(isoTool is CustomMill);
        }

        public override EtlTool Convert(IsoToolBase isoTool, IErrorLogger errorLogger)
        {
            var millTool = (MillTool)isoTool;
            var etlTool = CreateMillTool(GetToolType(millTool), millTool);
            switch (millTool)
            {
                case SolidThread thread:
                    // CreateMillTool has already set ToolDiameter and CuttingLength from the
                    // cutting diameter and cutting length; a thread mill gives them again from its
                    // thread diameter and threading length.
                    etlTool.AddPropertyValue(ClCode.ToolDiameter, thread.ThreadDiameter);
                    etlTool.AddPropertyValue(ClCode.CuttingLength, thread.ThreadingLength);
                    etlTool.AddPropertyValue(ClCode.ThreadAngle_ThreadMill, thread.ThreadAngle);
                    etlTool.AddPropertyValue(ClCode.TaperAngle_ThreadMill, thread.TaperAngle);
                    etlTool.AddPropertyValue(ClCode.Pitch, thread.GetThreadPitch());
                    break;
                case EndMill endMill:
                    etlTool.AddPropertyValue(ClCode.ToolRadius, endMill.CornerRadius);
                    break;
                case DoveTailMill doveTailMill:
                    etlTool.AddPropertyValue(ClCode.ToolAngle, doveTailMill.ToolAngleDeg);
                    break;
            }

            return etlTool;
        }

        private static ToolTechnologyType GetToolType(MillTool millTool)
        {
            switch (millTool)
            {
                case SolidReamer _:
                    return ToolTechnologyType.Solid_Reamer;
                case GenericThread _:
                    return ToolTechnologyType.Tap;
                case SolidThread _:
                    return ToolTechnologyType.ThreadMill;
                case CornerEndMill _:
                    return ToolTechnologyType.CornerEndMill;
                case DoveTailMill _:
                    return ToolTechnologyType.DovetailEndMill;
                case GroovingMill _:
                    return ToolTechnologyType.SlotMill;
            }

            // Any mill not matched above must be an EndMill whose CornerRadius has a value;
            // otherwise the cast or the Value access throws.
            var cornerRadius = ((EndMill)millTool).CornerRadius.Value;
            if (cornerRadius.IsZero())
            {
                return ToolTechnologyType.EndMill;
            }

            // Example: with a cutting diameter of 10, corner radius 5 gives BallEndMill, radius 0
            // gives EndMill and radius 1 gives BullNoseEndMill.
            return cornerRadius.EqualsTo(millTool.CuttingDiameter.Value / 2)
                ? ToolTechnologyType.BallEndMill
                : ToolTechnologyType.BullNoseEndMill;
        }
    }
}
