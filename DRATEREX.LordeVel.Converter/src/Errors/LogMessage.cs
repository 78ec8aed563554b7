/*
 * Holds one logged error as read-only values: its level, its message text and optional extra data,
 * all set once by the constructor.
 */
using DRATEREX.LordeVel.Errors;

namespace DRATEREX.LordeVel.Converter.Errors
{
    public class LogMessage
    {
        public LogMessage(ErrorLevel errorLevel, string message, object data = null)
        {
            ErrorLevel = errorLevel;
            Message = message;
            Data = data;
        }
        
        public object Data { get; }

        public string Message { get; }

        public ErrorLevel ErrorLevel { get; }
    }
}
