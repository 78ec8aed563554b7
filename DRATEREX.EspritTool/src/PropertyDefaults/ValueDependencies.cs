/*
 * Collects the property lookups and warnings that a computed value depends on, so derived values
 * carry the history of every input. Instances are filled only in constructors and read through
 * read-only views. Combining builds new instances through Merge, which appends lists rather than
 * changing either input.
 */
using System.Collections.Generic;
using System.Linq;

namespace DRATEREX.EspritTool.PropertyDefaults
{
    /// <summary>
    /// Represents the dependencies of a value on other values of an ESP file. Also contains further information such as 
    /// names of default values which have been swapped for missing properties, for inclusion in ImportValues.dat
    /// </summary>
    public class ValueDependencies
    {
        private readonly List<string> _warnings = new();
        private readonly List<ParameterRequest> _parameterRequests = new();

        public ValueDependencies(IEnumerable<ParameterRequest> parameterRequests)
        {
            _parameterRequests.AddRange(parameterRequests);
        }

        public ValueDependencies(IEnumerable<ParameterRequest> parameterRequests, IEnumerable<string>? warnings)
        {
            _parameterRequests.AddRange(parameterRequests);

            if (warnings != null)
            {
                _warnings.AddRange(warnings);
            }
        }

        public ValueDependencies(ParameterRequest parameterRequest)
        {
            _parameterRequests.Add(parameterRequest);
        }

        public ValueDependencies(Substitute substitute)
        {
            _parameterRequests.Add(new ParameterRequest(substitute));
        }

        public IReadOnlyList<string> Warnings => _warnings;
        public IReadOnlyList<ParameterRequest> ParameterRequests => _parameterRequests;

        /// <summary>
        /// Keeps each request's requested and matched codes but drops its substitute, so a value
        /// built on the result reports no substitutions; warnings are copied as they are.
        /// </summary>
        public ValueDependencies CloneNoSubstitutes()
        {
            return new ValueDependencies(
                ParameterRequests.Select(pr => new ParameterRequest(pr.RequestedParameters, pr.EffectiveParameter, null)),
                Warnings
            );
        }
        /// <summary>
        /// Order is kept with d1's entries first; duplicates are not removed, so merging a set with
        /// itself doubles its requests.
        /// </summary>
        public static ValueDependencies Merge(ValueDependencies d1, ValueDependencies d2)
        {
            var requests = new List<ParameterRequest>(d1.ParameterRequests);
            requests.AddRange(d2.ParameterRequests);
            var warnings = new List<string>(d1.Warnings);
            warnings.AddRange(d2.Warnings);

            return new ValueDependencies(requests, warnings);
        }

        /// <summary>
        /// Appends one request holding only the substitute's code, after all of d1's requests.
        /// </summary>
        public static ValueDependencies Merge(ValueDependencies d1, Substitute substitute)
        {
            return new ValueDependencies(
                new List<ParameterRequest>(d1.ParameterRequests) { new ParameterRequest(substitute) },
                d1.Warnings
            );
        }
    }
}
