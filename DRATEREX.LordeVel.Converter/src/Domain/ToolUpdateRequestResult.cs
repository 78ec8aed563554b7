/*
 * Carries the outcome of a tool update request: whether it was cancelled, and for each tool key
 * whether to duplicate or replace it.
 */
using System.Collections.Generic;

namespace DRATEREX.LordeVel.Converter.Domain
{
    public class ToolUpdateRequestResult
    {
        public static ToolUpdateRequestResult CancelResult()
        {
            return new ToolUpdateRequestResult
            {
                IsCancelled = true,
            };
        }

        /// <summary>
        /// Defaults to true, so a new instance counts as cancelled unless the caller sets it to
        /// false.
        /// </summary>
        public bool IsCancelled { get; set; } = true;
        public IDictionary<string, ActionType> ToolActions { get; set; } = new Dictionary<string, ActionType>();
        
        public enum ActionType
        {
            Duplicate,
            Replace
        }
    }
}
