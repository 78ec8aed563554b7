// Stand-in for the ESPRIT API: the custom properties of EspritProperties that the project calls.
using System.Collections.Generic;
using EspritConstants;

namespace EspritProperties
{
    public class CustomProperties
    {
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public void Add(string name, object value)
        {
            _values[name] = value;
        }

        public object ValueByNameDefault(string name, object defaultValue)
        {
            return _values.TryGetValue(name, out var value) ? value : defaultValue;
        }

        /// <summary>
        /// A reserved property, kept under the name of its enumeration.
        /// </summary>
        public object ValueByEnumeration(espReservedCustomPropertyType type)
        {
            return ValueByNameDefault(type.ToString(), null);
        }
    }
}
