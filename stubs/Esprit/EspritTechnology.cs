// Stand-in for the ESPRIT API: technologies of EspritTechnology (operations and tools) with their CL-code values and custom properties, in memory.
using System;
using System.Collections.Generic;
using System.Globalization;
using EspritProperties;

namespace EspritTechnology
{
    public interface ITechnology
    {
    }

    public class Technology : ITechnology
    {
        private readonly Dictionary<int, Parameter> _parameters = new Dictionary<int, Parameter>();
        private readonly Dictionary<string, int> _codes = new Dictionary<string, int>();

        public CustomProperties CustomProperties { get; } = new CustomProperties();

        /// <summary>
        /// Raised when the user changes a value on the technology page.
        /// </summary>
        public event Action<int> UserModified;

        /// <summary>
        /// The parameter of a CL code, by its name or by its number as text; null when the technology has none.
        /// </summary>
        public Parameter this[string key]
        {
            get
            {
                if (!int.TryParse(key, NumberStyles.Integer, CultureInfo.InvariantCulture, out var code) && !_codes.TryGetValue(key, out code))
                {
                    return null;
                }

                return _parameters.TryGetValue(code, out var parameter) ? parameter : null;
            }
        }

        public void Add(string name, int code, object value)
        {
            _codes[name] = code;
            _parameters[code] = new Parameter { Value = value };
        }

        /// <summary>
        /// The user's edit on the technology page.
        /// </summary>
        public void Modify(string key, object value)
        {
            var code = int.TryParse(key, out var number) ? number : _codes[key];
            _parameters[code].Value = value;
            UserModified?.Invoke(code);
        }
    }

    public class Parameter
    {
        public object Value { get; set; }
    }

    public class TechnologyUtility
    {
    }
}
