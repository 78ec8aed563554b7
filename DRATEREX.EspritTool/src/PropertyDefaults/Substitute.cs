/*
 * An immutable record of one property substitution: the code, the value to use, the reason, a
 * warning level, and an optional comment and tool type, all fixed at construction.
 */
namespace DRATEREX.EspritTool.PropertyDefaults
{
    public class Substitute
    {
        /// <summary>
        /// Only code and substituteValue are required; omitted arguments default to
        /// MissingPropertyReplaceByDefault, Warning, and null for comment and tool type.
        /// </summary>
        public Substitute(string code, string substituteValue, SubstituteReason substituteReason = SubstituteReason.MissingPropertyReplaceByDefault, SubstituteWarningLevel warningLevel = SubstituteWarningLevel.Warning, string comment = null, string toolType = null)
        {
            this.WarningLevel = warningLevel;
            this.Code = code;
            this.SubstituteValue = substituteValue;
            this.SubstituteReason = substituteReason;
            this.Comment = comment;
            this.ToolType = toolType;
        }
        public string Code { get; }
        public string SubstituteValue { get; }
        public SubstituteReason SubstituteReason { get; }
        public SubstituteWarningLevel WarningLevel { get; }
        public string Comment { get; }
        public string ToolType { get; }
    }
}
