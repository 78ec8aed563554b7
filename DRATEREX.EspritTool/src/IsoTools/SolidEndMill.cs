/*
 * Maps solid end mills, reamers and thread mills onto the assembly's tool properties, and each
 * subclass overrides only the keys it reads differently. Thread tools find their diameter and
 * flank angle through fallback chains. Explicit values are tried first, then values parsed from
 * size or form strings, then inch or measured values. Results built from another property are
 * created as dependent on that source property.
 */
using DRATEREX.EspritTool.PropertyDefaults;
using DRATEREX.LordeVel.MiviNorReader.Output;

namespace DRATEREX.EspritTool.IsoTools
{
    public class SolidEndMill : EndMill
    {
        public SolidEndMill(ToolAssembly inToolAssembly)
            : base(inToolAssembly)
        {
        }


        public override ValueEx<double> CuttingLength => ToolProperties.GetDouble("APMX");

        public override ValueEx<double> CornerRadius => ToolProperties.GetDouble("RE");

        protected virtual ValueEx<double> ChamferCornerHeight => ToolProperties.GetDouble("KCH");
    }

    public class SolidReamer : SolidEndMill
    {
        public SolidReamer(ToolAssembly toolAssembly) : base(toolAssembly)
        {
        }

        public override ValueEx<double> CuttingLength => ToolProperties.GetDouble("APMX,LPR");

        public override ValueEx<double> ToolLta => ToolProperties.GetDouble("LTA,LPR");
    }

    public abstract class SolidThread : SolidEndMill
    {
        protected SolidThread(ToolAssembly inToolAssembly)
            : base(inToolAssembly)
        {
        }

        public virtual ValueEx<double> ThreadingLength => ToolProperties.GetDouble("THL,APMX");

        protected virtual ValueEx<string> ThreadDiameterSize => ToolProperties.GetString("TDZ");

        public virtual ValueEx<double> ThreadDiameter
        {
            get
            {
                // Each later step runs only when the source before it came from default
                // substitutions.
                var td = ToolProperties.GetDouble("TD");
                if (!td.UsedDefaultValueSubstitutions()) return td;
                var tdz = ThreadDiameterSize;
                // A size string such as "M8" parses to 8, and the result is recorded as dependent
                // on TDZ rather than TD.
                if (!tdz.UsedDefaultValueSubstitutions() && TryParseThreadDiameterSize(tdz.Value, out var diameter))
                    return ValueExBase.CreateDependent(diameter, tdz);

                var tdIn = ToolProperties.GetDouble("TDIN");
                // Without an inch diameter, DC from tool or measurement properties is tried; if
                // that is defaulted too, the defaulted TD result is returned instead of DC.
                if (tdIn.UsedDefaultValueSubstitutions())
                {
                    var dcRes = ToolProperties.GetDouble("DC", MeasurementProperties, "DC");
                    if (dcRes.UsedDefaultValueSubstitutions())
                        return td;
                    return dcRes;
                }

                // Inches to millimetres, so 0.5 in becomes 12.7.
                return tdIn.Transform(v => 25.4 * v);
            }
        }

        public virtual ValueEx<double> ThreadAngle
        {
            get
            {
                var result = ToolProperties.GetDouble("PNA", 60, 60);
                // A real PNA wins; only a defaulted one is replaced using the THFT form string.
                if (!result.UsedDefaultValueSubstitutions())
                    return result;
                var thftResult = ToolProperties.GetString("THFT");
                if (thftResult.StringValue != null)
                {
                    var thftAngle = ExtractPNA(thftResult.StringValue);
                    // ExtractPNA returns 0 when it finds no angle, so a form such as "M" leaves
                    // the defaulted result unchanged.
                    if (thftAngle > 0)
                    {
                        result = result.Transform(_ => thftAngle).GetValidCopy();
                    }
                }

                return result;
            }
        }
        
        /// <summary>
        /// "G" gives 55; otherwise the first number in the string is used, so "60" gives 60 and "UN
        /// 29.5" gives 29.5, and 0 means no number was found.
        /// </summary>
        private static double ExtractPNA(string thft)
        {
            // 'M' refers to the metric form (60 degrees), 'G' refers to the BSPT form (55 degrees)

            if (thft=="G")
            {
                return 55;
            }

            // all other forms are per ASME B94.19-1997 standard                           
            var digitsRegex = new System.Text.RegularExpressions.Regex("\\d+\\.?\\d*");
            var m = digitsRegex.Match(thft);

            if (m.Success)
            {
                var value = m.Value;
                if (double.TryParse(value, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out var angle))
                { 
                    return angle;
                }
            }

            return 0;
            
        }

        /// <summary>
        /// Complement of the cutting-edge angle, so an edge angle of 88 degrees gives a taper of 2.
        /// </summary>
        public virtual ValueEx<double> TaperAngle =>
            ToolCuttingEdgeAngle.Transform(v => 90 - v).GetValidCopy();

        /// <summary>
        /// Drops one leading M in either case and parses the rest with the invariant culture, so
        /// "m10" yields 10 while "M10x1.5" fails and returns false.
        /// </summary>
        private bool TryParseThreadDiameterSize(string threadDiameterSize, out double threadDiameter)
        {
            if (threadDiameterSize.StartsWith("M", System.StringComparison.InvariantCultureIgnoreCase))
            {
                threadDiameterSize = threadDiameterSize.Substring(1, threadDiameterSize.Length - 1);
            }

            return double.TryParse(threadDiameterSize, System.Globalization.NumberStyles.Any,
                                   System.Globalization.CultureInfo.InvariantCulture,
                                   out threadDiameter);
        }
    }

    public class GenericThreadMill : SolidThread
    {
        public GenericThreadMill(ToolAssembly inToolAssembly) : base(inToolAssembly)
        { }
    }

    public class GenericThread : SolidThread
    {
        public GenericThread(ToolAssembly inToolAssembly) : base(inToolAssembly)
        { }
    }
}
