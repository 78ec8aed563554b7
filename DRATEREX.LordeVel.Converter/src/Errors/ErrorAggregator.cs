/*
 * Collects each logged error as a LogMessage, in call order, and exposes them through Errors until
 * Clear empties the list.
 */
using System.Collections.Generic;
using DRATEREX.LordeVel.Errors;

namespace DRATEREX.LordeVel.Converter.Errors
{
    public class ErrorAggregator : IErrorLogger
    {
        private readonly List<LogMessage> _errors = new List<LogMessage>();

        public void LogError(ErrorLevel errorLevel, string message, object data = null)
        {
            _errors.Add(new LogMessage(errorLevel, message, data));
        }

        /// <summary>
        /// Returns the list itself rather than a copy, so later LogError calls show up through an
        /// enumerable obtained earlier.
        /// </summary>
        public IEnumerable<LogMessage> Errors => _errors;

        public void Clear()
        {
            _errors.Clear();
        }
    }
}
