/*
 * Holds one read-only description of a parameter problem: a code, an optional substitute reason, a
 * warning level and a message, all set once by the constructor.
 */
namespace DRATEREX.LordeVel.Converter
{
    using DRATEREX.EspritTool;
    using DRATEREX.EspritTool.PropertyDefaults;

    public class EtlParameterIssue
    {
        public EtlParameterIssue(ClCode clCode, SubstituteReason? substituteReason, SubstituteWarningLevel substituteWarningLevel, string message)
        {
            ClCode = clCode;
            SubstituteReason = substituteReason;
            Message = message;
            SubstituteWarningLevel = substituteWarningLevel;
        }

        public ClCode ClCode { get; }

        /// <summary>
        /// Null when the constructor is given no reason.
        /// </summary>
        public SubstituteReason? SubstituteReason { get; }

        public SubstituteWarningLevel SubstituteWarningLevel { get; }

        public string Message { get; }
    }
}
