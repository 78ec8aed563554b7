using DRATEREX.EspritTool.PropertyDefaults;
using DRATEREX.LordeVel.MiviNorReader.Output;
using Math = System.Math;

namespace DRATEREX.EspritTool.IsoTools
{
    /// <summary>
    ///     A bit including (twist),(indexable),(center) and others types of drills.
    /// </summary>
    public abstract class Drill : IsoToolBase
    {
        protected Drill(ToolAssembly inToolAssembly) : base(inToolAssembly)
        {
        }

        /// <summary>
        ///     SHANK_DIAMETER (DCONMS,DMM): The diameter of the drill's shank (cylindrical part).
        /// </summary>
        public virtual ValueEx<double> ShankDiameter =>
            ToolProperties.GetDouble("DCON,DCONMS,DMM", false);

        /// <summary>
        ///     CUTTING_DIAMETER (DC,DC): The largest tool diameter over the whole cutting edge length.
        /// </summary>
        public abstract ValueEx<double> CuttingDiameter { get; }

        /// <summary>
        ///     CUTTING_DEPTH_MAXIMUM: The maximum cutting depth.
        /// </summary>
        public abstract ValueEx<double> DepthOfCutMaximum { get; }

        /// <summary>
        ///     POINT_ANGLE (SIG,SIG): Tip angle (included).
        /// </summary>
        public virtual ValueEx<double> PointAngle
        {
            get
            {
                // Insert SIG is tried first, then item SIG or SIG_1, falling back to 180.
                var pointAngle = GetInsertThenItemDoublePropertyEx("SIG", "SIG,SIG_1", 180, true);
                if (pointAngle.UsedDefaultValueSubstitutions())
                {
                    // if insert's or item's SIG not defined, maybe its KAPR (bit angle) make sense
                    var kapr = ToolProperties.GetDouble("KAPR", false);
                    // KAPR is half the included angle: KAPR 59 gives 118; Abs keeps a negative
                    // KAPR positive.
                    if (!kapr.UsedDefaultValueSubstitutions())
                        return ValueExBase.CreateDependent(Math.Abs(kapr.Value * 2), kapr);
                }

                // if not KAPR nor insert nor item SIG there is nothing else we can do
                return pointAngle;
            }
        }

        /// <summary>
        ///     STEP_DIAMETER_LENGTH (SDL,SDL): The length of the shaft below the cylindrical part up to the point (for step mill
        ///     only).
        /// </summary>
        public virtual ValueEx<double> StepDiameterLength => ToolProperties.GetDouble("SDL", false);

        /// <summary>
        ///     POINT_LENGTH (PL,PL): The length of the tip (for step mill only).
        /// </summary>
        public virtual ValueEx<double> PointLength()
        {
            return GetPointLength();
        }

        /// <summary>
        ///     STEP_INCLUDED_ANGLE (STA,STA): Angle including cylindrical part (for step drill only).
        /// </summary>
        public virtual ValueEx<double> StepIncludedAngle => ToolProperties.GetDouble("STA", 180, 180, false);

        /// <summary>
        ///     FUNCTIONAL_LENGTH (LF,LF): The assembly only mill - functional length to calculate Tool Length.
        /// </summary>
        public virtual ValueEx<double> FunctionalLength => ToolProperties.GetDouble("LF", false);

        /// <summary>
        ///     Find the point length.
        /// </summary>
        /// <returns></returns>
        public virtual ValueEx<double> GetPointLength()
        {
            var pointLength = ToolProperties.GetDouble("PL", false);
            // if PL defined return that value
            if (!pointLength.UsedDefaultValueSubstitutions()) return pointLength;

            // else calculate the PL
            var pointAngle = PointAngle;
            var cuttingDiameter = CuttingDiameter;
            // Computes only when both inputs are real values; otherwise the default-substituted PL
            // is returned.
            if (!pointAngle.UsedDefaultValueSubstitutions() && !cuttingDiameter.UsedDefaultValueSubstitutions())
            {
                /*
                 * Tip of a drill with point angle α (SIG), diameter d (DC) and point length l (PL):
                 *      tan(α/2) = d/2/l
                 * so
                 *      l = |d/2/tan(α/2)|
                */
                var pointAngleRadians = pointAngle.Value * Math.PI / 180.0 / 2.0;
                // SIG 0 gives a zero tangent and would divide by zero, so the default PL is kept.
                if (Math.Tan(pointAngleRadians) != 0)
                {
                    double p = Math.Abs(cuttingDiameter.Value / 2 / Math.Tan(pointAngleRadians));
                    // p is 0 only when DC is 0; then the default PL is kept.
                    if (p > 0) pointLength = ValueExBase.CreateDependent(p, pointAngle, cuttingDiameter);
                }
            }

            return pointLength;
        }

        /// <summary>
        ///     ISO Curr. TOOL_OFFSET (TOOL_LENGTH) (TOOL_LTH): The total length of the drill, taken from:
        ///     the STP cutting lengths of tool and insert, or
        ///     FUNCTIONAL_LENGTH(LF) + POINT_LENGTH(PL) (+ insert's LF), or
        ///     LOCAL_REFERENCE_POINT(LPR), or
        ///     LTA + POINT_LENGTH(PL) + LSCMS, or
        ///     OVERALL_LENGTH(OAL).
        /// </summary>
        public ValueEx<double> ToolLength
        {
            get
            {
                // Lengths from STP data or from LF + PL.
                var lf = ToolProperties.GetDouble("LF", false);
                // Uses PointLength(), so overriding it in a subclass also changes ToolLength.
                var pl = PointLength();
                var insertLF = InsertProperties.GetDouble("LF", false);
                var unit = ToolProperties.Unit;

                GetSTPLengths(CloudAssembly.MainTool, unit, out _, out _, out var stpLf,
                    out _, out var stpPl);
                GetSTPLengths(CloudAssembly.Insert, unit, out _, out _, out var insertStpLf,
                    out _, out var insertStpPl);

                var stpLength = 0.0;
                var lfPlLength = 0.0;

                var hasStpLength = false;
                var hasLfPlLength = false;

                if (CloudAssembly.Insert != null)
                {
                    // With an insert, the STP length is tool LF + insert LF + insert PL; the
                    // tool's own STP PL is not used. All three must be positive for it to count.
                    stpLength = stpLf + insertStpLf + insertStpPl;
                    if (stpLf > 0 && insertStpLf > 0 && insertStpPl > 0) hasStpLength = true;
                }
                else
                {
                    stpLength = stpLf + stpPl;
                    // Without an insert, both the tool's STP LF and PL must be positive.
                    if (stpLf > 0 && stpPl > 0) hasStpLength = true;
                }

                if (!lf.UsedDefaultValueSubstitutions() && !pl.UsedDefaultValueSubstitutions())
                {
                    lfPlLength = lf.Value + pl.Value;
                    // With an insert, LF + PL only counts when the insert also has an LF, which is
                    // then added.
                    if (CloudAssembly.Insert != null)
                    {
                        if (!insertLF.UsedDefaultValueSubstitutions())
                        {
                            hasLfPlLength = true;
                            lfPlLength += insertLF.Value;
                        }
                    }
                    else
                    {
                        hasLfPlLength = true;
                    }
                }

                if (!hasLfPlLength && hasStpLength) return ValueExBase.CreateDependent(stpLength, lf);

                if (hasLfPlLength && !hasStpLength) return ValueExBase.CreateDependent(lfPlLength, lf);

                // When both lengths exist, the STP length takes precedence.
                if (hasLfPlLength && hasStpLength)
                    return ValueExBase.CreateDependent(stpLength, lf);

                // TOOL.LPR, else line_tool_axis_length + PL + shank_length_SCM
                var lpr = ToolProperties.GetDouble("LPR", false);
                if (!lpr.UsedDefaultValueSubstitutions())
                    return lpr;
                var lta = ToolProperties.GetDouble("LTA", false);
                if (!lta.UsedDefaultValueSubstitutions())
                {
                    var lscms = ToolProperties.GetDouble("LSCMS", false);
                    // tool length = lta + pl + lscms
                    return lta.Add(pl).Add(lscms);
                }

                // TOOL.OAL
                return ToolProperties.GetDouble("OAL", false); // tool length.
            }
        }
    }
}
