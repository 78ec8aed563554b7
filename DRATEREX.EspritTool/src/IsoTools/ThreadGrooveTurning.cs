/*
 * Derives holder styles for threading and grooving turning tools from the CEATC property, with
 * separate mappings for boring and external holders chosen by a flag. Grooving and top-notch
 * styles map S and E to fixed styles. Any other CEATC value falls back to a default style carrying
 * a warning substitute. Laydown style depends only on the flag.
 */
using EspritEnums = DRATEREX.EspritTool.Etl.EspritEnums;
using DRATEREX.EspritTool.PropertyDefaults;
using DRATEREX.LordeVel.MiviNorReader;
using DRATEREX.LordeVel.MiviNorReader.Output;

namespace DRATEREX.EspritTool.IsoTools
{
    public abstract class ThreadGrooveTurning : TurningTool
    {
        /// <summary>
        /// Boring flag passed in by the subclass at construction; the style methods take their own
        /// flag argument instead.
        /// </summary>
        private readonly bool _boringType;

        protected ThreadGrooveTurning(ToolAssembly inToolAssembly, bool boringType)
            : base(inToolAssembly)
        {
            _boringType = boringType;
        }

        /// <summary>
        /// Profile distances come from insert properties and the maximum cutting depth from tool
        /// properties; subclasses may override the keys.
        /// </summary>
        protected virtual ValueEx<double> ProfileDistanceEx => InsertProperties.GetDouble("PDX");

        protected virtual ValueEx<double> ProfileDistanceEy => InsertProperties.GetDouble("PDY");

        protected virtual ValueEx<double> CuttingDepthMaximum => ToolProperties.GetDouble("CDX");

        /// <summary>
        /// The result is dependent on CEATC so its source stays attached. Any value other than S or
        /// E is not an error; it yields the default style with a warning substitute.
        /// </summary>
        protected ValueEx<EspritEnums.HolderStyle> GetHolderGroovingStyle(bool boringType)
        {
            var CEATCRes = ToolProperties.GetString("CEATC");

            if (boringType)
            {
                switch (CEATCRes.Value)
                {
                    case "S":
                        // Boring holders: S maps to TGBB, E to FGBB.
                        return ValueExBase.CreateDependent(EspritEnums.HolderStyle.TGBB, CEATCRes);

                    case "E":
                        return ValueExBase.CreateDependent(EspritEnums.HolderStyle.FGBB, CEATCRes);

                    default:
                        // The warning message carries the property name and its actual value, so
                        // the unrecognised entry can be located.
                        var substitute = new Substitute("HolderGroovingStyle",
                                                        "HolderStyleFGBB",
                                                        SubstituteReason.UnknownPropertyInterpretation,
                                                        SubstituteWarningLevel.Warning,
                                                        string.Format(Properties.Resources.ParamValueNeitherSE, CEATCRes.Name,
                                                                      CEATCRes.Value));
                        return
                            ValueExBase.CreateDependentWithSubstitute(EspritEnums.HolderStyle.FGBB, CEATCRes,
                                                                      substitute);
                }
            }
            else
            {
                switch (CEATCRes.Value)
                {
                    case "S":
                        // External holders: S gives EMG, E gives SMG, and anything else falls back
                        // to SMG.
                        return ValueExBase.CreateDependent(EspritEnums.HolderStyle.EMG, CEATCRes);

                    case "E":
                        return ValueExBase.CreateDependent(EspritEnums.HolderStyle.SMG, CEATCRes);

                    default:
                        var substitute = new Substitute("HolderGroovingStyle",
                                                        "HolderStyleSMG",
                                                        SubstituteReason.UnknownPropertyInterpretation,
                                                        SubstituteWarningLevel.Warning,
                                                        string.Format(Properties.Resources.ParamValueNeitherSE, CEATCRes.Name,
                                                                      CEATCRes.Value));
                        return
                            ValueExBase.CreateDependentWithSubstitute(EspritEnums.HolderStyle.SMG, CEATCRes,
                                                                      substitute);
                }
            }
        }

        public ValueEx<EspritEnums.HolderStyle> GetHolderTopNotchStyle(bool boringType)
        {
            // Boring holders need no CEATC lookup, so the style is created with null dependencies.
            if (boringType)
            {
                // This corresponds to NT in PDM
                return new ValueEx<EspritEnums.HolderStyle>(EspritEnums.HolderStyle.TTBB,
                                                            (ValueDependencies)null,
                                                            null);
            }

            var CEATCRes = ToolProperties.GetString("CEATC");

            // Same S/E reading as the grooving case, with SMT as the warned fallback.
            switch (CEATCRes.Value)
            {
                case "S":
                    return ValueExBase.CreateDependent(EspritEnums.HolderStyle.EMT, CEATCRes);

                case "E":
                    return ValueExBase.CreateDependent(EspritEnums.HolderStyle.SMT, CEATCRes);

                default:
                    var substitute = new Substitute("HolderTopNotchStyle",
                                                    "HolderStyleSMT",
                                                    SubstituteReason.UnknownPropertyInterpretation,
                                                    SubstituteWarningLevel.Warning,
                                                    string.Format(Properties.Resources.ParamValueNeitherSE, CEATCRes.Name,
                                                                  CEATCRes.Value));
                    return ValueExBase.CreateDependentWithSubstitute(EspritEnums.HolderStyle.SMT, CEATCRes,
                                                                     substitute);
            }
        }

        /// <summary>
        /// Returns a plain enum rather than a ValueEx, because neither choice depends on a property
        /// value.
        /// </summary>
        public EspritEnums.HolderStyle GetHolderLaydownStyle(bool boringType)
        {
            if (boringType)
            {
                return EspritEnums.HolderStyle.LDEBB;
            }

            return EspritEnums.HolderStyle.SLD;
        }
    }
}
