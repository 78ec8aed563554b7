using DRATEREX.EspritTool.PropertyDefaults;
using DRATEREX.LordeVel.MiviNorReader.Output;
using DRATEREX.LordeVel.Utilities;

namespace DRATEREX.EspritTool.IsoTools
{
    /// <summary>
    ///     Indexable - replaceable - insert (and shank) for a cutting end mill.
    /// </summary>
    public class IndexableEndMill : EndMill
    {
        public IndexableEndMill(ToolAssembly inToolAssembly) : base(inToolAssembly)
        {
        }

        /// <summary>
        ///     CUTTING_WIDTH (CW,CW): For Slot drill or ball shaped endmill.
        ///     One edge's height? From lip to shank, if cylinder then diameter.
        /// </summary>
        public virtual ValueEx<double> CuttingWidth =>
            ToolProperties.GetDouble("CWN,CW,APMX", false);

        /// <summary>
        ///     MAXIMUM_CUTTING_DIAMTER (DCX,DCX): The maximum tool diameter over the whole cutting edge length. Value is readable
        ///     by user.
        /// </summary>
        public virtual ValueEx<double> MaximumCuttingDiameter => ToolProperties.GetDouble("DCX,DC", false);

        /// <summary>
        ///     CUTTING_LENGTH (IC): The effective cutting length of the corner (Approach-depth).
        /// </summary>
        public override ValueEx<double> CuttingLength
        {
            // The tool's APMX wins. The insert's IC, INSL, APMX and W1 are read only when the tool
            // has no APMX. When neither side has a value, the tool lookup runs again and its
            // default handling applies.
            get { return GetItemThenInsertDoublePropertyEx("APMX", "IC,INSL,APMX,W1"); }
        }

        /// <summary>
        ///     Basic rounded part radius of the insert (between lateral edge and profile. IC/2 for round insert).
        /// </summary>
        public override ValueEx<double> CornerRadius
        {
            get
            {
                var insertType = GetInsertType();
                // A round insert has no RE of its own, so the radius is half the inscribed circle.
                // For example, IC 12 gives 6. Either the SC-derived type or the old ISO type R
                // selects this branch.
                if (insertType.Value == MCType.INSERT_ROUND || GetInsertOldType() == ISOType.ISO13399_201_R)
                {
                    var ic = InsertProperties.GetDouble("IC", false);
                    // The radius depends on both IC and the insert type, so a substitution in
                    // either one is carried into it.
                    return ValueExBase.CreateDependent(ic.Value / 2, ic, insertType);
                }

                // For non-round inserts, the first of RE, RER and REL that is found is used.
                return InsertProperties.GetDouble("RE,RER,REL", false);
            }
        }

        /// <summary>
        ///     NUMBER_OF_INSERTS (ZNF,ZEFF): Number of inserts in the tool holder.
        ///     Tool may have 0 inserts, but if one or more exist returns same value
        ///     if at least on insert param (ZNF-VDI, ZEFF-ISO) exits.
        /// </summary>
        public virtual ValueEx<int> NumberOfInserts => ToolProperties.GetInt("ZNF,ZEFF,CICT,NOF");

        /// <summary>
        ///     INSERT_INCLUDED_ANGLE (EPSR,EPSR): Insert's cutting edge angle (included).
        /// </summary>
        public virtual ValueEx<double> InsertIncludedAngle
        {
            get
            {
                var epsr = InsertProperties.GetDouble("EPSR", false);
                // An EPSR taken from the data always wins over the angle implied by the insert
                // shape.
                if (!epsr.UsedDefaultValueSubstitutions())
                    return epsr;

                // the angle in degrees between both edges of the insert (duplicating along cutting profile).
                
                // if angle is not defined, we try to retrieve it from insert type
                var insertType = GetInsertType();
                // This is null for shapes without a fixed tip angle. Triangle gives 60, square 90
                // and round 90.
                var tipAngleDeg = InsertHelper.GetInsertTipAngleDeg(insertType.Value);
                if (tipAngleDeg.HasValue)
                {
                    // EPSR is missing, the angle known for the insert type is used instead
                    epsr = epsr.ResetDefaultSubstituteValue("EPSR",
                        SubstituteReason.MissingPropertyUsedAlternative, SubstituteWarningLevel.Warning);
                    return ValueExBase.CreateDependent(tipAngleDeg.Value, epsr, insertType);
                }

                // fallback to default value anyway
                return ValueExBase.CreateDependent(epsr.Value, epsr, insertType);
            }
        }

        /// <summary>
        ///     WIPER_EDGE_LENGTH (BS,BS): Insert wiper edge length. Length of turnable edge.
        /// </summary>
        public virtual ValueEx<double> WiperEdgeLength => InsertProperties.GetDouble("BS", false);

        /// <summary>
        ///     INSCRIBED_INSERT_DIAMETER (IC,IC): Insert Size Used.
        /// </summary>
        public virtual ValueEx<double> InscribedInsertDiameter => InsertProperties.GetDouble("IC", false);

        /// <summary>
        ///     INSERT_THICKNESS (S,S): Thickness of main insert body.
        /// </summary>
        public virtual ValueEx<double> InsertThickness => InsertProperties.GetDouble("S", false);

        /// <summary>
        ///     INSERT_WIDTH (?,W1): Insert width (width between grooves, if used).
        /// </summary>
        public virtual ValueEx<double> InsertWidth => InsertProperties.GetDouble("CWN,CW,W1,BW", false);

        /// <summary>
        ///     INSERT_LENGTH (L,LE).
        /// </summary>
        public virtual ValueEx<double> InsertLength => InsertProperties.GetDouble("INSL,L,LE", false);

        /// <summary>
        ///     ORIENTATION_ANGLE: The angle between the local insert's frame's "y" axis and the (profiled) cutting edge.
        /// </summary>
        public virtual ValueEx<double> OrientationAngle => ValueExBase.CreateDependent(
            180 - ToolCuttingEdgeAngle.Value - InsertIncludedAngle.Value,
            ToolCuttingEdgeAngle, InsertIncludedAngle);
    }
    
    /// <summary>
    ///     Batch/group name: MILL_INDEX_STRAIGHT_BALL_NOSE
    /// </summary>
    public class MILL_INDEX_STRAIGHT_BALL_NOSE : IndexableEndMill
    {
        public MILL_INDEX_STRAIGHT_BALL_NOSE(ToolAssembly inToolAssembly) : base(inToolAssembly)
        {
        }
    }

    /// <summary>
    ///     Batch/group name: MILL_INDEX_DIE
    /// </summary>
    public class MILL_INDEX_DIE : IndexableEndMill
    {
        public MILL_INDEX_DIE(ToolAssembly inToolAssembly) : base(inToolAssembly)
        {
        }
    }

    /// <summary>
    ///     Batch/group name: MILL_INDEX_VGROOVE
    /// </summary>
    public class MILL_INDEX_VGROOVE : IndexableEndMill
    {
        public MILL_INDEX_VGROOVE(ToolAssembly inToolAssembly) : base(inToolAssembly)
        {
        }
    }

    /// <summary>
    ///     Batch/group name: MILL_INDEX_ROUND_END_MILL
    /// </summary>
    public class MILL_INDEX_ROUND_END_MILL : IndexableEndMill
    {
        public MILL_INDEX_ROUND_END_MILL(ToolAssembly inToolAssembly) : base(inToolAssembly)
        {
        }

        /// <summary>
        /// When the insert is round, CornerRadius is IC/2, so this equals IC. For example, IC 10
        /// gives a cutting length of 10.
        /// </summary>
        public override ValueEx<double> CuttingLength => CornerRadius.Doubled();

        /// <summary>
        /// This replaces the base formula 180 - cutting edge angle - included angle. The cutting
        /// edge angle is used as it is.
        /// </summary>
        public override ValueEx<double> OrientationAngle => ToolCuttingEdgeAngle;
    }

    /// <summary>
    ///     Batch/group name: MILL_INDEX_HIGH_FEED
    /// </summary>
    public class MILL_INDEX_HIGH_FEED : IndexableEndMill
    {
        public MILL_INDEX_HIGH_FEED(ToolAssembly inToolAssembly) : base(inToolAssembly)
        {
        }
    }

    /// <summary>
    ///     Batch/group name: MILL_INDEX_TSLOT
    /// </summary>
    public class MILL_INDEX_TSLOT : IndexableEndMill
    {
        public MILL_INDEX_TSLOT(ToolAssembly inToolAssembly) : base(inToolAssembly)
        {
        }
    }
}
