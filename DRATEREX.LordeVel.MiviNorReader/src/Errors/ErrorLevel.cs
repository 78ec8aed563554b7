/*
 * Ranks messages by severity and combines levels into one. MaxError and IsOK both compare by the
 * enum order Info < Warning < Error < Fatal, so reordering its members changes both results.
 */
namespace DRATEREX.LordeVel.Errors
{
    public enum ErrorLevel
    {
        Info,
        Warning,
        Error,
        Fatal
    }

    public interface IErrorLogger
    {
        void LogError(ErrorLevel errorLevel, string message, object data = null);
    }

    public static class ErrorHelper
    {
        public static ErrorLevel? MaxError(params ErrorLevel?[] levels)
        {
            ErrorLevel? max = null;
            foreach (var level in levels)
            {
                // Null entries are skipped. For example, (null, Warning, Info) gives Warning, and
                // input that is empty or all null gives null.
                if (level.HasValue && (!max.HasValue || level.Value > max.Value))
                {
                    max = level;
                }
            }

            return max;
        }

        /// <summary>
        /// No message, or information only.
        /// </summary>
        public static bool IsOK(ErrorLevel? level)
        {
            return !level.HasValue || level.Value <= ErrorLevel.Info;
        }
    }
}
