/*
 * Reads typed values from a tool's property items and wraps each result in a ValueEx that records
 * where it came from. Most getters follow one path: try to find one of the comma-separated codes
 * in Properties; on a hit, attach a ParameterRequest naming the list and the code that matched; on
 * a miss, return a default marked as a MissingPropertyReplaceByDefault substitute at Warning
 * level, tagged with the tool type. Defaults come from a caller-supplied value, the injected
 * DefaultsProvider for doubles, or the shared PropertyDefaultsHelper.Provider for strings and
 * ints. Unit chooses the unit requested by the double lookups that take no fixed unit.
 */
using System;
using System.Linq;
using DRATEREX.LordeVel.MiviNorReader.Interface;
using DRATEREX.LordeVel.MiviNorReader.Output;

namespace DRATEREX.EspritTool.PropertyDefaults
{
    public class PropertyAccessor
    {
        /// <summary>
        /// Null means substitutes created here carry no tool type.
        /// </summary>
        private readonly string? _toolType;

        public PropertyAccessor(IItems? properties, string? toolType, IPropertyDefaultsProvider defaultsProvider, ToolAssembly.UnitType unit)
        {
            _toolType = toolType;
            this.DefaultsProvider = defaultsProvider;
            this.Properties = properties;
            this.Unit = unit;
        }

        public PropertyAccessor(ToolItem toolItem, IPropertyDefaultsProvider defaultsProvider, ToolAssembly.UnitType unit)
        {
            var group = toolItem.ProductGroup;
            // None and Holder groups leave the tool type null; every other group is stored as its
            // enum member name through ToString.
            this._toolType = (group == ProductGroupType.None || group == ProductGroupType.Holder)
                ? null
                : toolItem.ProductGroup.ToString();
            this.DefaultsProvider = defaultsProvider;
            this.Properties = toolItem.Properties;
            this.Unit = unit;
        }

        /// <summary>
        /// Settable, so changing it affects later GetDouble calls and which default the two-default
        /// overloads pick.
        /// </summary>
        public ToolAssembly.UnitType Unit { get; set; }
        public IItems? Properties { get; }
        public IPropertyDefaultsProvider DefaultsProvider { get; }

        /// <summary>
        /// Builds a default without looking at Properties. The list is split on commas and handed
        /// to the provider; with PropertyDefaultsProvider, the first known code wins, e.g.
        /// "KAPR,PRFA" gives 90 from KAPR, and a list of unknown codes gives 0.
        /// </summary>
        public ValueEx<double> GetDefaultValue(string propertyList)
        {
            return ValueEx<double>.CreateDefault(
                    this.DefaultsProvider.GetPropertyDefaultMetricValueDouble(propertyList.Split(',')),
                    code: propertyList,
                    substituteReason: SubstituteReason.MissingPropertyReplaceByDefault,
                    warningLevel: SubstituteWarningLevel.Warning,
                    toolType: this._toolType)
                .WithName(propertyList);
        }

        /// <summary>
        /// Requests the value in the current Unit and passes ifMultipleValueGetMin through to the
        /// lookup. Properties is dereferenced without a null check, so it must be non-null here;
        /// only Contains tolerates a null Properties.
        /// </summary>
        public ValueEx<double> GetDouble(string propertyList, bool ifMultipleValueGetMin = false)
        {
            if (this.Properties!.TryFindItemDoubleValue(propertyList, out var propName, out var value, (int)this.Unit, ifMultipleValueGetMin))
            {
                // propName is the code that matched, recorded as the effective parameter so the
                // dependency shows which listed code supplied the value.
                var dependencies = CreateDependency(propertyList, propName!);
                return new ValueEx<double>(value, dependencies, propName);
            }

            // On a miss the provider's metric lookup is used whatever Unit is, and the result is
            // named after the whole code list.
            return ValueEx<double>.CreateDefault(
                    this.DefaultsProvider.GetPropertyDefaultMetricValueDouble(propertyList.Split(',')),
                    code: propertyList,
                    substituteReason: SubstituteReason.MissingPropertyReplaceByDefault,
                    warningLevel: SubstituteWarningLevel.Warning,
                    toolType: this._toolType)
                .WithName(propertyList);
        }

        /// <summary>
        /// Always asks for the metric value regardless of Unit; on a miss defaultValue is returned
        /// unchanged, so it should already be metric.
        /// </summary>
        public ValueEx<double> GetMetricDouble(string propertyList, double defaultValue)
        {
            if (this.Properties!.TryFindItemDoubleValue(propertyList, out var propName, out var value, (int)ToolAssembly.UnitType.Metric))
            {
                var dependencies = CreateDependency(propertyList, propName!);
                return new ValueEx<double>(value, dependencies, propName);
            }

            return ValueEx<double>.CreateDefault(
                    defaultValue,
                    code: propertyList,
                    substituteReason: SubstituteReason.MissingPropertyReplaceByDefault,
                    warningLevel: SubstituteWarningLevel.Warning,
                    toolType: this._toolType)
                .WithName(propertyList);
        }

        /// <summary>
        /// Inch counterpart of GetMetricDouble: the lookup is fixed to inch and defaultValue is
        /// returned as is on a miss.
        /// </summary>
        public ValueEx<double> GetInchDouble(string propertyList, double defaultValue)
        {
            if (this.Properties!.TryFindItemDoubleValue(propertyList, out var propName, out var value, (int)ToolAssembly.UnitType.Inch))
            {
                var dependencies = CreateDependency(propertyList, propName!);
                return new ValueEx<double>(value, dependencies, propName);
            }

            return ValueEx<double>.CreateDefault(
                    defaultValue,
                    code: propertyList,
                    substituteReason: SubstituteReason.MissingPropertyReplaceByDefault,
                    warningLevel: SubstituteWarningLevel.Warning,
                    toolType: this._toolType)
                .WithName(propertyList);
        }


        /// <summary>
        /// Looks up in the current Unit; on a miss it picks the default that matches Unit, e.g.
        /// Unit = Inch with defaults 10 and 0.4 gives a substitute of 0.4. Any unit other than
        /// Metric takes the inch default.
        /// </summary>
        public ValueEx<double> GetDouble(string propertyList, double defaultMetricValue, double defaultInchValue, bool ifMultipleValueGetMin = false)
        {
            if (this.Properties!.TryFindItemDoubleValue(propertyList, out var propName, out var value, (int)this.Unit, ifMultipleValueGetMin))
            {
                var dependencies = CreateDependency(propertyList, propName!);
                return new ValueEx<double>(value, dependencies, propName);
            }

            var substitutedDefaultValue = 0d;
            if (this.Unit == ToolAssembly.UnitType.Metric)
            {
                substitutedDefaultValue = defaultMetricValue;
            }
            else
            {
                substitutedDefaultValue = defaultInchValue;
            }

            return ValueEx<double>.CreateDefault(
                    substitutedDefaultValue,
                    code: propertyList,
                    substituteReason: SubstituteReason.MissingPropertyReplaceByDefault,
                    warningLevel: SubstituteWarningLevel.Warning,
                    toolType: this._toolType)
                .WithName(propertyList);
        }

        /// <summary>
        /// Falls back across two accessors: this one's list first, then otherPropertyList on
        /// otherAccessor, and only if neither is present a default from this accessor, recorded
        /// under propertyList and this tool type. Each list string reaches Contains as a single
        /// name.
        /// </summary>
        public ValueEx<double> GetDouble(string propertyList, PropertyAccessor otherAccessor, string otherPropertyList)
        {
            if (this.Contains(propertyList))
            {
                return this.GetDouble(propertyList);
            }

            if (otherAccessor.Contains(otherPropertyList))
            {
                return otherAccessor.GetDouble(otherPropertyList);
            }

            return this.GetDouble(propertyList);
        }

        /// <summary>
        /// Same fallback order, but the final default is chosen by this accessor's Unit from the
        /// two given values instead of the provider, and carries no tool type or Name.
        /// </summary>
        public ValueEx<double> GetDouble(string propertyList, PropertyAccessor otherAccessor, string otherPropertyList, double defaultMetricValue, double defaultInchValue)
        {
            if (this.Contains(propertyList))
            {
                return this.GetDouble(propertyList);
            }

            if (otherAccessor.Contains(otherPropertyList))
            {
                // A hit on the other accessor is read in that accessor's own Unit, which can
                // differ from this one's.
                return otherAccessor.GetDouble(otherPropertyList);
            }

            if (this.Unit == ToolAssembly.UnitType.Metric)
            {
                return ValueEx<double>.CreateDefault(defaultMetricValue,
                    code: propertyList,
                    substituteReason: SubstituteReason.MissingPropertyReplaceByDefault,
                    warningLevel: SubstituteWarningLevel.Warning);

            }

            return ValueEx<double>.CreateDefault(defaultInchValue,
                code: propertyList,
                substituteReason: SubstituteReason.MissingPropertyReplaceByDefault,
                warningLevel: SubstituteWarningLevel.Warning);
        }

        /// <summary>
        /// Reads its default from the static PropertyDefaultsHelper.Provider, not from
        /// DefaultsProvider; with the provider it is initialised to, "MTP" gives "S", "HAND" gives
        /// "R" and unknown codes give an empty string.
        /// </summary>
        public ValueEx<string> GetDefaultValueString(string propertyList)
        {
            return ValueEx<string>.CreateDefault(
                    PropertyDefaultsHelper.Provider.GetPropertyDefaultMetricValueString(propertyList.Split(',')),
                    code: propertyList,
                    substituteReason: SubstituteReason.MissingPropertyReplaceByDefault,
                    warningLevel: SubstituteWarningLevel.Warning,
                    toolType: this._toolType)
                .WithName(propertyList);
        }

        /// <summary>
        /// String lookups take no unit; a miss falls back to the same shared-provider default as
        /// GetDefaultValueString.
        /// </summary>
        public ValueEx<string> GetString(string propertyList)
        {
            if (this.Properties!.TryFindItemStringValue(propertyList, out var propName, out var value))
            {
                var dependencies = CreateDependency(propertyList, propName!);
                return new ValueEx<string>(value, dependencies, propName);
            }

            return ValueEx<string>.CreateDefault(
                    PropertyDefaultsHelper.Provider.GetPropertyDefaultMetricValueString(propertyList.Split(',')),
                    code: propertyList,
                    substituteReason: SubstituteReason.MissingPropertyReplaceByDefault,
                    warningLevel: SubstituteWarningLevel.Warning,
                    toolType: this._toolType)
                .WithName(propertyList);
        }

        public ValueEx<string> GetString(string propertyList, string defaultValue)
        {
            if (this.Properties!.TryFindItemStringValue(propertyList, out var propName, out var value))
            {
                var dependencies = CreateDependency(propertyList, propName!);
                return new ValueEx<string>(value, dependencies, propName);
            }

            return ValueEx<string>.CreateDefault(
                    defaultValue,
                    code: propertyList,
                    substituteReason: SubstituteReason.MissingPropertyReplaceByDefault,
                    warningLevel: SubstituteWarningLevel.Warning,
                    toolType: this._toolType)
                .WithName(propertyList);
        }

        /// <summary>
        /// The shared provider as initialised holds no int defaults, so every code yields 0 here;
        /// unlike the other default builders, no Name is set.
        /// </summary>
        public ValueEx<int> GetDefaultValueInt(string propertyList)
        {
            return ValueEx<int>.CreateDefault(
                PropertyDefaultsHelper.Provider.GetPropertyDefaultMetricValueInt(propertyList.Split(',')),
                code: propertyList,
                substituteReason: SubstituteReason.MissingPropertyReplaceByDefault,
                warningLevel: SubstituteWarningLevel.Warning,
                toolType: this._toolType);
        }

        public ValueEx<int> GetInt(string propertyList)
        {
            if (this.Properties!.TryFindItemIntegerValue(propertyList, out var propName, out var value))
            {
                var dependencies = CreateDependency(propertyList, propName!);
                return new ValueEx<int>(value, dependencies, propName);
            }

            return ValueEx<int>.CreateDefault(
                    PropertyDefaultsHelper.Provider.GetPropertyDefaultMetricValueInt(propertyList.Split(',')),
                    code: propertyList,
                    substituteReason: SubstituteReason.MissingPropertyReplaceByDefault,
                    warningLevel: SubstituteWarningLevel.Warning,
                    toolType: this._toolType)
                .WithName(propertyList);
        }

        /// <summary>
        /// defaultValue replaces the provider lookup on a miss; a hit still records the matched
        /// code.
        /// </summary>
        public ValueEx<int> GetInt(string propertyList, int defaultValue)
        {
            if (this.Properties!.TryFindItemIntegerValue(propertyList, out var propName, out var value))
            {
                var dependencies = CreateDependency(propertyList, propName!);
                return new ValueEx<int>(value, dependencies, propName);
            }

            return ValueEx<int>.CreateDefault(
                    defaultValue,
                    code: propertyList,
                    substituteReason: SubstituteReason.MissingPropertyReplaceByDefault,
                    warningLevel: SubstituteWarningLevel.Warning,
                    toolType: this._toolType)
                .WithName(propertyList);
        }

        /// <summary>
        /// Returns false when Properties is null or no names are given, otherwise true as soon as
        /// any single name is present.
        /// </summary>
        public bool Contains(params string[] paramNames)
        {
            if (this.Properties == null) return false;

            return paramNames.Any(name => this.Properties.ContainsParameter(name));
        }

        /// <summary>
        /// propertyName is resolved against the split list; if it is not one of the listed codes,
        /// the request has no effective parameter.
        /// </summary>
        private ValueDependencies CreateDependency(string propertyList, string? propertyName)
        {
            return new(new ParameterRequest(propertyList, propertyName, substitute: null));
        }
    }
}
