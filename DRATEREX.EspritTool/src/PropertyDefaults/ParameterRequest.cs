/*
 * Describes one property lookup: the comma-separated codes that were asked for, which of them
 * actually matched, and an optional Substitute recorded when a default replaced a missing value.
 * The matched code is stored as an index into the requested list, so EffectiveParameter can only
 * ever be one of the requested codes.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DRATEREX.EspritTool.PropertyDefaults
{
    public class ParameterRequest
    {
        private readonly List<string> _requestedParameters;
        private readonly int _effectiveParameterIndex;

        public ParameterRequest(IEnumerable<string> parameters, string? effectiveParameter, Substitute? substitute)
        {
            this.Substitute = substitute;
            this._requestedParameters = new List<string>(parameters);
            // IndexOf finds the first equal entry, or returns -1 when the name is not in the list,
            // in which case EffectiveParameter reads as null.
            this._effectiveParameterIndex = effectiveParameter != null ? this._requestedParameters.IndexOf(effectiveParameter) : -1;
        }

        public ParameterRequest(string parameters, string? effectiveParameter, Substitute? substitute)
        {
            this.Substitute = substitute;
            // Split on ',' keeps any whitespace, so "A,B" yields ["A","B"] but "A, B" yields
            // ["A"," B"].
            this._requestedParameters = parameters.Split(',').ToList();
            this._effectiveParameterIndex = effectiveParameter != null ? this._requestedParameters.IndexOf(effectiveParameter) : -1;
        }

        public ParameterRequest(Substitute substitute)
        {
            this.Substitute = substitute;
            this._requestedParameters = new List<string>();
            // The substitute's code becomes the only requested name, and no code counts as
            // matched.
            this._requestedParameters.Add(substitute.Code);
            this._effectiveParameterIndex = -1;
        }

        public IReadOnlyList<string> RequestedParameters => this._requestedParameters;

        public string? EffectiveParameter
        {
            get
            {
                if (this._effectiveParameterIndex < 0)
                {
                    return null;
                }

                return this._requestedParameters[this._effectiveParameterIndex];
            }
        }

        public Substitute? Substitute { get; }


    }
}
