/*
 * Lists the reasons a property value may be substituted and two levels for reporting them.
 */
namespace DRATEREX.EspritTool.PropertyDefaults
{
    public enum SubstituteReason
    {
        MissingPropertyReplaceByDefault,
        MissingPropertyUsedAlternative,
        UnknownPropertyInterpretation
    }

    public enum SubstituteWarningLevel
    {
        Info,
        Warning
    }
}
