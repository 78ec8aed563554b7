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
                var query = GetInsertThenItemDoublePropertyEx("SIG", "SIG,SIG_1", 180, true);
                if (query.UsedDefaultValueSubstitutions())
                {
                    // if insert's or item's SIG not defined, maybe its KAPR (bit angle) make sense
                    var kapr = ToolProperties.GetDouble("KAPR", false);
                    if (!kapr.UsedDefaultValueSubstitutions())
                        return ValueExBase.CreateDependent(Math.Abs(kapr.Value * 2), kapr);
                }

                // if not KAPR nor insert nor item SIG there is nothing else we can do
                return query;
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
            var query = ToolProperties.GetDouble("PL", false);
            // if PL defined return that value
            if (!query.UsedDefaultValueSubstitutions()) return query;

            // else calculate the PL
            var pa = PointAngle;
            var cd = CuttingDiameter;
            if (!pa.UsedDefaultValueSubstitutions() && !cd.UsedDefaultValueSubstitutions())
            {
                /*
                 * Tip of a drill with point angle α (SIG), diameter d (DC) and point length l (PL):
                 *      tan(α/2) = d/2/l
                 * so
                 *      l = |d/2/tan(α/2)|
                */
                var pointAngleRadians = pa.Value * Math.PI / 180.0 / 2.0;
                if (Math.Tan(pointAngleRadians) != 0)
                {
                    double p = Math.Abs(cd.Value / 2 / Math.Tan(pointAngleRadians));
                    if (p > 0) query = ValueExBase.CreateDependent(p, pa, cd);
                }
            }

            return query;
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
                // part 1: lengths from STP data or from LF + PL.
                var lf = ToolProperties.GetDouble("LF", false);
                var pl = PointLength();
                var insertLF = InsertProperties.GetDouble("LF", false);
                var msrSys = ToolProperties.Unit;

                getSTPLengths(CloudAssembly.MainTool, msrSys, out var stp_ip, out var stp_fr, out var stp_cut,
                    out var stp_last, out var stp_cutEnd);
                getSTPLengths(CloudAssembly.Insert, msrSys, out var stp_ip_i, out var stp_fr_i, out var stp_cut_i,
                    out var stp_last_i, out var stp_cutEnd_i);

                var stp_sum = 0.0;
                var stp_sum_ii = 0.0;

                var hasStpValues1 = false;
                var hasStpValues2 = false;

                if (CloudAssembly.Insert != null)
                {
                    stp_sum = stp_cut + stp_cut_i + stp_cutEnd_i;
                    if (stp_cut > 0 && stp_cut_i > 0 && stp_cutEnd_i > 0) hasStpValues1 = true;
                }
                else
                {
                    stp_sum = stp_cut + stp_cutEnd;
                    if (stp_cut > 0 && stp_cutEnd > 0) hasStpValues1 = true;
                }

                if (!lf.UsedDefaultValueSubstitutions() && !pl.UsedDefaultValueSubstitutions())
                {
                    stp_sum_ii = lf.Value + pl.Value;
                    if (CloudAssembly.Insert != null)
                    {
                        if (!insertLF.UsedDefaultValueSubstitutions())
                        {
                            hasStpValues2 = true;
                            stp_sum_ii += insertLF.Value;
                        }
                    }
                    else
                    {
                        hasStpValues2 = true;
                    }
                }

                if (!hasStpValues2 && hasStpValues1) return ValueExBase.CreateDependent(stp_sum, lf);

                if (hasStpValues2 && !hasStpValues1) return ValueExBase.CreateDependent(stp_sum_ii, lf);

                if (hasStpValues2)
                    if (hasStpValues1)
                        return ValueExBase.CreateDependent(stp_sum, lf);

                // part 3: TOOL.LPR+line_tool_axis_length+shank_length_SCM
                var lrp = ToolProperties.GetDouble("LPR", false);
                if (!lrp.UsedDefaultValueSubstitutions())
                    return lrp;
                var olpr = ToolProperties.GetDouble("LTA", false);
                if (!olpr.UsedDefaultValueSubstitutions())
                {
                    var oLSCMS = ToolProperties.GetDouble("LSCMS", false);
                    // tool length = olpr + pl + oLSCMS
                    return olpr.Add(pl).Add(oLSCMS);
                }

                // part 4: TOOL.OAL
                return ToolProperties.GetDouble("OAL", false); // tool length.
            }
        }
    }
}
