/*
 * Wraps a value together with the ValueDependencies that explain its origin, so values computed
 * from other values still report which property codes they used and whether any defaults were
 * substituted. ValueExBase holds the dependencies and the factory methods; ValueEx<T> adds the
 * typed value and its transformations. Factories and transforms build their result's dependencies
 * from their inputs, so substitute markers travel into every derived value, except through
 * CreateDependentRemovingSubstitutes or GetValidCopy.
 */
using System;
using System.Linq;

namespace DRATEREX.EspritTool.PropertyDefaults
{
    /// <summary>
    /// Represents an ESP value, annotated with dependency information which is used with Esprit ETL analysis
    /// </summary>
    public abstract class ValueExBase
    {
        protected ValueExBase(ValueDependencies? dependencies)
        {
            // A null argument becomes an empty set, so Dependencies is never null.
            this.Dependencies = dependencies ?? new(Enumerable.Empty<ParameterRequest>());
        }
        public string? Name { get; set; }

        public ValueDependencies Dependencies { get; }

        /// <summary>
        /// True when any request in the merged history carries a substitute, e.g. the sum of a
        /// found value and a defaulted one reports true.
        /// </summary>
        public bool UsedDefaultValueSubstitutions()
        {
            return this.Dependencies.ParameterRequests.Any(r => r.Substitute != null);
        }

        public abstract object GetValue();
        public abstract Type ValueType { get; }
        /// <summary>
        /// The value to be written to ImportValues.dat
        /// </summary>
        public abstract string? StringValue { get; }

        public static ValueEx<T> CreateDependent<T>(T value, ValueExBase dependsOnValue)
        {
            // Reuses the input's dependency object as is instead of building a new one.
            return new ValueEx<T>(value, dependsOnValue.Dependencies);
        }

        public static ValueEx<T> CreateDependentWithSubstitute<T>(T value, ValueExBase dependsOnValue, Substitute substitute)
        {
            var dependencies = ValueDependencies.Merge(dependsOnValue.Dependencies, substitute);
            return new ValueEx<T>(value, dependencies);
        }

        public static ValueEx<T> CreateDependentRemovingSubstitutes<T>(T value, ValueExBase dependsOnValue)
        {
            var dependencies = dependsOnValue.Dependencies.CloneNoSubstitutes();
            return new ValueEx<T>(value, dependencies);
        }

        public static ValueEx<T> CreateDependent<T>(T value, ValueExBase dependsOnValue1, ValueExBase dependsOnValue2)
        {
            return CreateDependent(value, new[] { dependsOnValue1, dependsOnValue2 });
        }

        public static ValueEx<T> CreateDependentWithSubstitute<T>(T value, ValueExBase dependsOnValue1, ValueExBase dependsOnValue2, Substitute substitute)
        {
            var valueEx = CreateDependent(value, new[] { dependsOnValue1, dependsOnValue2 });
            return CreateDependentWithSubstitute(value, valueEx, substitute);
        }

        /// <summary>
        /// A null array and null entries are skipped; the rest are merged left to right, e.g. two
        /// inputs with one request each give a result with two requests, and no inputs give none.
        /// </summary>
        public static ValueEx<T> CreateDependent<T>(T value, params ValueExBase?[]? dependsOnValues)
        {
            var existingDependencies = new ValueDependencies(Enumerable.Empty<ParameterRequest>());

            if (dependsOnValues != null)
            {
                foreach (var d in dependsOnValues)
                {
                    if (d == null)
                    {
                        continue;
                    }

                    existingDependencies = ValueDependencies.Merge(existingDependencies, d.Dependencies);
                }
            }

            return new ValueEx<T>(value, existingDependencies);
        }

        public static ValueEx<T> CreateDependentWithSubstitute<T>(T value, ValueExBase?[]? dependsOnValues, Substitute substitute)
        {
            var valueEx = CreateDependent(value, dependsOnValues);
            return CreateDependentWithSubstitute(value, valueEx, substitute);
        }

        /// <summary>
        /// Marks value as a substitute for code; the substitute's value text is value.ToString(),
        /// or an empty string for null, e.g. 90.0 becomes "90".
        /// </summary>
        public static ValueEx<T> CreateDefault<T>(T value, string code, SubstituteReason substituteReason = SubstituteReason.MissingPropertyReplaceByDefault, SubstituteWarningLevel warningLevel = SubstituteWarningLevel.Warning, string? toolType = null)
        {
            var dependencies = new ValueDependencies(new Substitute(code, value?.ToString() ?? string.Empty, substituteReason, warningLevel, comment: null, toolType: toolType));
            return new ValueEx<T>(value, dependencies);
        }
    }

    /// <summary>
    /// Represents an ESP value, annotated with dependency information which is used with Esprit ETL analysis
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class ValueEx<T> : ValueExBase
    {
        /// <summary>
        /// Creates copy of value with new dependency information
        /// </summary>
        /// <param name="value"></param>
        /// <param name="dependencies"></param>
        public ValueEx(T value, ValueDependencies dependencies = null, string? name = null)
            : base(dependencies)
        {
            this.Value = value;
            this.Name = name;
        }

        /// <summary>
        /// The only dependency is one substitute; substituteValue is stored as given and not
        /// derived from value.
        /// </summary>
        public ValueEx(T value, string parameter, SubstituteReason substituteReason, SubstituteWarningLevel warningLevel, string? substituteValue, string? comment, string? name = null)
            : base(new ValueDependencies(new Substitute(parameter, substituteValue, substituteReason, warningLevel, comment, null)))
        {
            this.Value = value;
            this.Name = name;
        }

        public ValueEx(T value, Substitute substitute, string? name = null)
            : base(new ValueDependencies(substitute))
        {
            this.Value = value;
            this.Name = name;
        }

        /// <summary>
        /// Applies transformFunc to Value and keeps all of this value's dependencies; the result
        /// has no Name.
        /// </summary>
        public ValueEx<T> Transform(Func<T, T> transformFunc)
        {
            return CreateDependent(transformFunc(this.Value), this);
        }

        /// <summary>
        /// Replaces existing default substitution information with new information. This is intended for cases where substituted values
        /// are replaced with other substitute values.
        /// </summary>
        /// <param name="parameter"></param>
        /// <param name="newSubstituteReason"></param>
        /// <param name="newWarningLevel"></param>
        public ValueEx<T> ResetDefaultSubstituteValue(string parameter, SubstituteReason? newSubstituteReason, SubstituteWarningLevel? newWarningLevel)
        {
            // Only requests whose substitute code equals parameter are rewritten: the new
            // substitute has a null value, and a null reason or level keeps the old one. Other
            // requests pass through unchanged, and the returned copy keeps Value but no Name.
            var warnings = Dependencies.Warnings;
            var request = Dependencies.ParameterRequests.Select(p =>
            {
                if (p.Substitute != null && p.Substitute.Code == parameter)
                {
                    var substitute = p.Substitute;
                    return new ParameterRequest(p.RequestedParameters, p.EffectiveParameter,
                        new Substitute(parameter, null,
                            newSubstituteReason ?? substitute.SubstituteReason,
                            newWarningLevel ?? substitute.WarningLevel,
                            substitute.Comment,
                            substitute.ToolType)
                        );
                }
                return p;
            });

            // The lazy Select is enumerated here, when the constructor copies it into its own
            // list.
            return new ValueEx<T>(this.Value, new ValueDependencies(request, warnings));
        }

        public static ValueEx<T> MakeFrom(ValueEx<T> v1, ValueEx<T> v2, Func<T, T, T> makeFunc)
        {
            // Dependencies are combined in the order v1, v2.
            return CreateDependent(makeFunc(v1.Value, v2.Value), v1, v2);
        }

        public static ValueEx<T> MakeFrom(ValueEx<T> v1, ValueEx<T> v2, ValueEx<T> v3, Func<T, T, T, T> makeFunc)
        {
            return CreateDependent(makeFunc(v1.Value, v2.Value, v3.Value), new ValueExBase[] { v1, v2, v3 });
        }

        /// <summary>
        /// Inputs may each have a different type; only the result must be T.
        /// </summary>
        public static ValueEx<T> MakeFrom<T1, T2, T3>(ValueEx<T1> v1, ValueEx<T2> v2, ValueEx<T3> v3, Func<T1, T2, T3, T> makeFunc)
        {
            return CreateDependent(makeFunc(v1.Value, v2.Value, v3.Value), new ValueExBase[] { v1, v2, v3 });
        }

        public T Value { get; }

        public override object GetValue()
        {
            return this.Value;
        }
        public override Type ValueType => typeof(T);
        /// <summary>
        /// Null when Value is null; otherwise T's own ToString, so number formatting follows the
        /// current culture.
        /// </summary>
        public override string? StringValue => this.Value?.ToString();


        /// <summary>
        /// Sets Name on this instance and returns it rather than a copy, so every holder of the
        /// reference sees the new name.
        /// </summary>
        public ValueEx<T> WithName(string name)
        {
            this.Name = name;
            return this;
        }

        public ValueEx<T> GetValidCopy()
        {
            // Drops all dependencies, so the copy reports no substitutions and no property
            // sources; value and name are kept.
            return new ValueEx<T>(this.Value, (ValueDependencies?)null, this.Name);
        }

    }
}
