/*
 * Derives ISO and ESPRIT classifications for a turning tool from the key-value properties of its
 * insert and tool, and wraps each result in a ValueEx with its source values. When a property is
 * missing or unusual, the value falls back to a default and carries a warning Substitute. Letter
 * codes pass through small converters into enums. Angles build on each other: InsertIncludedAngle,
 * ToolLeadAngle and ToolCuttingEdgeAngle feed ReliefAngle and the holder-style tables. GetCEATC
 * can infer a CEATC letter from the shank CSW orientation. Every getter re-reads InsertProperties,
 * ToolProperties or CloudAssembly on each access, and nothing is cached.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using DRATEREX.EspritTool.Etl;
using DRATEREX.EspritTool.Etl.EspritEnums;
using DRATEREX.EspritTool.Properties;
using DRATEREX.EspritTool.IsoTools.ToolDtos;
using DRATEREX.EspritTool.PropertyDefaults;
using DRATEREX.LordeVel.Geometry;
using DRATEREX.LordeVel.MiviNorReader.Output;
using static DRATEREX.LordeVel.MiviNorReader.Output.Graphics;
using DRATEREX.LordeVel.MiviNorReader.Tools;
using DRATEREX.LordeVel.Utilities;
using CoordinateSystem = DRATEREX.LordeVel.MiviNorReader.Tools.CoordinateSystem;

namespace DRATEREX.EspritTool.IsoTools
{
    public class TurningTool : IsoToolBase
    {
        /// <summary>
        /// Each entry pairs an IFS value (Item1) and a CB value (Item2) with the letter that
        /// FixingChipBreakerSymbolISOLetter returns. The lookup scans the list in order, so the
        /// first matching pair wins. Example: IFS 2 with CB 1 gives "M".
        /// </summary>
        private static readonly List<Tuple<int, int, string>> FixingChipBreakerLetterMapping = new List<Tuple<int, int, string>>
        {
            new(1, 0, "N"),
            new(1, 1, "R"),
            new(1, 2, "F"),
            new(2, 0, "A"),
            new(2, 1, "M"),
            new(2, 2, "G"),
            new(3, 0, "W"),
            new(3, 1, "T"),
            new(3, 2, "U"),
            new(4, 0, "B"),
            new(4, 1, "H"),
            new(4, 2, "J")
        };

        /// <summary>
        /// Keys are clearance angles in degrees and values are letters.
        /// InsertClearanceAngleIsoLetter searches the values when AN is already a letter and the
        /// keys when AN parses as a number, so 7 becomes "C" and 11 becomes "P".
        /// </summary>
        private static readonly Dictionary<double, string> ClearanceAngleLetters = new Dictionary<double, string>
        {
            { 0, "N" }, { 15, "D" }, { 5, "B" }, { 20, "E" }, { 7, "C" }, { 25, "F" }, { 11, "P" }
        };

        public CoordinateSystem? ESPRIT_MCS_Override { get; set; } = null;
        public CoordinateSystem? ESPRIT_PCS_Override { get; set; } = null;

        public TurningTool(ToolAssembly inToolAssembly) : base(inToolAssembly)
        {
        }

        /// <summary>
        /// Only the first entry of ToolItems is inspected, so an adapter later in the list does not
        /// count. An empty list returns false before any indexing.
        /// </summary>
        public bool IsUsingTaperAdapter()
        {
            if (this.CloudAssembly.ToolItems.Count == 0)
                return false;

            switch (this.CloudAssembly.ToolItems[0].MCType)
            {
                case MCType.Taper_Adapter:
                case MCType.Bore_Adapter:
                    return true;
                default:
                    break;
            }

            return false;
        }

        /// <summary>
        /// Compares against InsertShapeEx, which substitutes C when the letter does not parse, so
        /// only a successfully parsed R counts as round.
        /// </summary>
        public bool IsRoundInsert => this.InsertShapeEx.Value == InsertShape.R;

        /// <summary>
        /// Returns 2 for a left holder and 1 otherwise, which includes Right, N and the Right
        /// fallback from GetHolderHand.
        /// </summary>
        public virtual ValueEx<int> GetHand()
        {
            if (this.HolderHand.Value == Etl.EspritEnums.HolderHand.Left)
                return new ValueEx<int>(2);
            return new ValueEx<int>(1);
        }

        /// <summary>
        /// Copies classification values from this tool's derived properties; only the holder type
        /// comes from the caller. The lead angle comes from ToolLeadAngle, so a tool with only KAPR
        /// gets 90 minus KAPR.
        /// </summary>
        public void SetCommonHolderProperties(TurningHolder turningHolder, HolderType holderType)
        {
            turningHolder.CatalogNumber = this.ToolCatalogNumber;
            turningHolder.HolderClampStyle = this.HolderClampStyle;
            turningHolder.HolderHand = this.HolderHand;
            turningHolder.HolderType = new ValueEx<HolderType>(holderType);
            turningHolder.HolderClearanceAngle = this.HolderClearanceAngle;
            turningHolder.HolderLeadAngle = this.ToolLeadAngle;
            turningHolder.ReliefAngle = this.ReliefAngle;

            // Dimensions A through F are reset to zero on every call, overwriting whatever the
            // holder already held.
            turningHolder.HolderDimensionA = new ValueEx<double>(0);
            turningHolder.HolderDimensionB = new ValueEx<double>(0);
            turningHolder.HolderDimensionC = new ValueEx<double>(0);
            turningHolder.HolderDimensionD = new ValueEx<double>(0);
            turningHolder.HolderDimensionE = new ValueEx<double>(0);
            turningHolder.HolderDimensionF = new ValueEx<double>(0);
        }

        /// <summary>
        /// Both lookups request AntiCollision complexity. A missing Insert, or a missing MainTool
        /// in the method below, gives null through the null-conditional operator instead of an
        /// exception.
        /// </summary>
        public ReferencePoint? GetInsertItemFromAnyComplexity(CoordinateSystemType coordinateSystemType)
        {
            return this.CloudAssembly.Insert?.GetReferenceItemFromAnyComplexity(EnumComplexity.AntiCollision, coordinateSystemType);
        }

        public ReferencePoint? GetShankItemFromAnyComplexity(CoordinateSystemType coordinateSystemType)
        {
            return this.CloudAssembly.MainTool?.GetReferenceItemFromAnyComplexity(EnumComplexity.AntiCollision, coordinateSystemType);
        }

        public virtual CoordinateSystem? GetShankPCS()
        {
            return this.GetShankItemFromAnyComplexity(CoordinateSystemType.PCS) as CoordinateSystem;
        }

        public virtual CoordinateSystem? GetShankCSW()
        {
            return this.GetShankItemFromAnyComplexity(CoordinateSystemType.CSW) as CoordinateSystem;
        }

        /// <summary>
        /// With reverseHand, the X coordinate of both the metric and the imperial origin is
        /// negated, mirroring the point across the YZ plane. The mirrored points are assigned onto
        /// the returned object itself. Example: origin (12, 3, -40) becomes (-12, 3, -40).
        /// </summary>
        public virtual ReferencePoint? GetShankCRP(bool reverseHand = false)
        {
            ReferencePoint? crp = this.GetShankItemFromAnyComplexity(CoordinateSystemType.CRP);
            if (reverseHand && crp is not null)
            {
                XyzPoint origin = crp.Origin;
                XyzPoint flippedOrigin = new(-origin.X, origin.Y, origin.Z);
                XyzPoint imperialOrigin = crp.ImperialOrigin;
                XyzPoint flippedImperialOrigin = new(-imperialOrigin.X, imperialOrigin.Y, imperialOrigin.Z);
                crp.Origin = flippedOrigin;
                crp.ImperialOrigin = flippedImperialOrigin;
            }
            return crp;
        }

        public virtual CoordinateSystem? GetShankLCR()
        {
            return this.GetShankItemFromAnyComplexity(CoordinateSystemType.LCR) as CoordinateSystem;
        }

        public virtual CoordinateSystem? GetShankRCR()
        {
            return this.GetShankItemFromAnyComplexity(CoordinateSystemType.RCR) as CoordinateSystem;
        }

        public virtual CoordinateSystem? GetShankMCS()
        {
            // Prefers the MCS found through the detailed structure. It falls back to the shank's
            // own AntiCollision MCS item only when that search finds nothing.
            CoordinateSystem? mcs = this.GetShankMCSFromDetailedStructure();
            if (mcs is not null)
            {
                return mcs;
            }
            else
            {
                return this.GetShankItemFromAnyComplexity(CoordinateSystemType.MCS) as CoordinateSystem;
            }
        }

        /// <summary>
        /// Needs a MainTool because the search is keyed by its Id. When several MCS entries are
        /// found, only the first is used.
        /// </summary>
        public virtual CoordinateSystem? GetShankMCSFromDetailedStructure()
        {
            if (this.CloudAssembly.MainTool is not null)
            {
                var mcsFinder = new MCSFinder(this.CloudAssembly.DetailedStructure);
                var mainToolId = this.CloudAssembly.MainTool.Id;
                var foundMCSs = mcsFinder.FindMCS(mainToolId, EnumComplexity.AntiCollision);
                if (foundMCSs.Count > 0)
                    return foundMCSs[0];
            }
            return null;
        }

        /// <summary>
        /// Parses the letter from InsertShapeISOLetter into InsertShape, substituting C with a
        /// warning when parsing fails.
        /// </summary>
        public virtual ValueEx<InsertShape> InsertShapeEx => this.EnumFromString<InsertShape>(this.InsertShapeISOLetter, InsertShape.C);

        public virtual ValueEx<double> CuttingEdgeCount => this.InsertProperties.GetDouble("CEDC");

        protected virtual ValueEx<double> BoringBarDiameter => this.ToolProperties.GetDouble("DCON,DCONMS,DMM,B");

        public virtual ValueEx<double> ProfileIncludedAngle => this.InsertProperties.GetDouble("PNA");

        /// <summary>
        /// Any non-empty THFT marks a thread insert, which sends InsertShapeISOLetter down its
        /// thread branch before any groove check runs.
        /// </summary>
        protected virtual bool IsThreadInsertType => !string.IsNullOrEmpty(this.ThreadFormType.Value);

        /// <summary>
        /// Thread inserts are classified first, then groove-type and full-radius MCTypes, and only
        /// otherwise is the raw SC letter returned. The words returned here are parsed by
        /// EnumFromString, so each must exactly match an InsertShape member name or InsertShapeEx
        /// falls back to C.
        /// </summary>
        private ValueEx<string> InsertShapeISOLetter
        {
            get
            {
                ValueEx<MCType> insertType = this.GetInsertType();
                ValueEx<string> sc = this.GetInsertThenItemStringPropertyEx("SC", "SC");
                if (this.IsThreadInsertType)
                {
                    // When SC is "T", the form type alone decides: a THFT containing "UN", such as
                    // "UNC", gives "American", and anything else gives "ISO".
                    if (sc.Value == "T")
                    {
                        if (this.ThreadFormType.Value.Contains("UN"))
                        {
                            return ValueExBase.CreateDependent("American", this.ThreadFormType, sc);
                        }

                        return ValueExBase.CreateDependent("ISO", this.ThreadFormType, sc);

                    }
                    // Thread inserts whose SC is not "T" are split by PNA: exactly 55 gives
                    // "Whitworth", and every other value, including a defaulted one, gives
                    // "VThread".
                    var angle = this.ProfileIncludedAngle;
                    if (angle.Value == 55)
                    {
                        return ValueExBase.CreateDependent("Whitworth", sc, angle);
                    }
                    else
                    {
                        return ValueExBase.CreateDependent("VThread", sc, angle);

                    }
                }
                if (insertType.Value == MCType.Internal_Groove ||
                    insertType.Value == MCType.External_Groove ||
                    insertType.Value == MCType.Front_Face_Recess ||
                    insertType.Value == MCType.Flat_Turn_Cutting_Recess)
                {
                    return ValueExBase.CreateDependent("Groove", insertType);
                }
                else if (insertType.Value == MCType.OD_Full_Radius
                         || insertType.Value == MCType.ID_Full_Radius)
                {
                    return ValueExBase.CreateDependent("FullRad", insertType);
                }

                return sc;


            }
        }

        protected virtual ValueEx<SideReliefAngle> InsertClearanceAngle =>
            this.EnumFromString<SideReliefAngle>(this.InsertClearanceAngleIsoLetter, SideReliefAngle.N);

        protected virtual ValueEx<InsertTolerance> InsertToleranceClass =>
            this.EnumFromString<InsertTolerance>(this.InsertToleranceClassISOLetter, InsertTolerance.C);

        protected virtual ValueEx<string> InsertToleranceClassISOLetter =>
            this.InsertProperties.GetString("TCINS,TC");

        protected virtual ValueEx<InsertCrossSection> FixingChipBreakerSymbol =>
            this.EnumFromString<InsertCrossSection>(this.FixingChipBreakerSymbolISOLetter, InsertCrossSection.N);

        /// <summary>
        /// Reads IFS with default 1 and CB with default 0, so an insert with neither property maps
        /// to "N". A pair missing from the table, such as IFS 5, also yields "N", but with a
        /// warning substitute carrying the formatted message.
        /// </summary>
        private ValueEx<string> FixingChipBreakerSymbolISOLetter
        {
            get
            {
                var insertIFS = this.InsertProperties.GetInt("IFS", 1);
                var insertCB = this.InsertProperties.GetInt("CB", 0);

                foreach (var mapping in FixingChipBreakerLetterMapping)
                {
                    if (insertIFS.Value == mapping.Item1 && insertCB.Value == mapping.Item2)
                    {
                        return ValueExBase.CreateDependent(mapping.Item3, insertIFS, insertCB);
                    }
                }
                string sub = string.Format(Resources.NoPredefinedMappingForIFSProperty, insertIFS.Value, insertCB.Value);
                return ValueExBase.CreateDependentWithSubstitute("N", new ValueExBase[] { insertIFS, insertCB },
                        new Substitute("ChipBreakerSymbolISOLetter", "N", SubstituteReason.UnknownPropertyInterpretation, SubstituteWarningLevel.Warning, sub));
            }
        }

        /// <summary>
        /// Tries four sources in order and returns the first usable one. These are an explicit
        /// EPSR, the shape's standard angle when nonzero, a value from the insert's MCType with IC
        /// and L, and finally the shape angle again even if it is zero.
        /// </summary>
        public virtual ValueEx<double> InsertIncludedAngle
        {
            get
            {
                var epsr = this.GetInsertThenItemDoublePropertyEx("EPSR", "EPSR");
                if (!epsr.UsedDefaultValueSubstitutions())
                {
                    return epsr;
                }
                var shape = this.InsertShapeEx;
                // This step is skipped when the shape itself was substituted, so a defaulted C
                // does not supply 80 here. Round inserts map to 0 and fall through to the next
                // step.
                if (!shape.UsedDefaultValueSubstitutions())
                {
                    double fromShape = this.EPSRfromSC(shape.Value);
                    if (fromShape != 0)
                        return ValueExBase.CreateDependent(fromShape, this.InsertShapeEx);
                }
                // we have no (insertable) EPSR. if we have insert use that.
                double epsrCalc = 0;
                if (this.CloudAssembly.Insert is not null)
                {
                    var insertType = this.CloudAssembly.Insert.MCType;
                    var ic = this.GetInsertThenItemDoublePropertyEx("IC", "IC");

                    // InsertLength could resolve to IC itself through its key list. The strict L
                    // property defaults to 0 instead, which makes the parting calculation skip.
                    var insertLength = this.InsertLengthStrictlyL;

                    if (!ic.UsedDefaultValueSubstitutions() && !insertLength.UsedDefaultValueSubstitutions())
                    {

                        epsrCalc = this.EPSRfromMCTypeLAndIC(insertType, ic.Value, insertLength.Value);
                        if (epsrCalc != 0)
                            return ValueExBase.CreateDependent(epsrCalc, ic, insertLength);
                    }
                }
                // we still don't know, so return default fallback
                return ValueExBase.CreateDependent(EPSRfromSC(shape.Value), this.InsertShapeEx);
            }
        }

        /// <summary>
        /// Maps each shape letter to its standard included angle; C and W both give 80. R, and any
        /// shape not listed, give 0, which InsertIncludedAngle treats as unknown in its second
        /// step.
        /// </summary>
        private double EPSRfromSC(InsertShape SC)
        {
            double Epsr = 0;
            #region switch statement for sc
            switch (SC)
            {
                case InsertShape.S:
                    Epsr = 90;
                    break;

                case InsertShape.T:
                    Epsr = 60;
                    break;

                case InsertShape.C:
                    Epsr = 80;
                    break;

                case InsertShape.D:
                    Epsr = 55;
                    break;

                case InsertShape.E:
                    Epsr = 75;
                    break;

                case InsertShape.M:
                    Epsr = 86;
                    break;

                case InsertShape.V:
                    Epsr = 35;
                    break;

                case InsertShape.W:
                    Epsr = 80;
                    break;

                case InsertShape.R:
                    Epsr = 0;
                    break;

                default:
                    break;
            }
            #endregion

            return Epsr;

        }
        /// <summary>
        /// Only Parting derives the angle geometrically, as asin(IC / L) in degrees rounded to a
        /// whole number; IC 5 and L 10 give 30. The other listed types return fixed angles,
        /// unlisted types give 0, and Math.Abs keeps the result non-negative.
        /// </summary>
        private double EPSRfromMCTypeLAndIC(MCType MCType, double IC, double L)
        {
            double Epsr = 0;
            #region switch statement for cutter type
            switch (MCType)
            {
                case MCType.Parting:
                    // Guards the division. With L equal to 0 the Parting case stays at 0, and the
                    // caller moves on to its final shape fallback.
                    if (L != 0)
                    {
                        Epsr = Math.Round(Math.Asin((IC / L)) * 180 / Math.PI);
                    }
                    break;

                case MCType.OD:
                    Epsr = 30;
                    break;

                case MCType.ID_Turn:
                    Epsr = 90;
                    break;

                case MCType.Chamfer_Mill:
                    Epsr = 0;
                    break;

                case MCType.OD_CAM:
                    Epsr = 80;
                    break;

                default:
                    Epsr = 0;
                    break;
            }
            #endregion
            return Math.Abs(Epsr);

        }

        /// <summary>
        /// Snaps INSL to the nearest of six nominal sizes, from 5/32 to 5/8 inch, each divided by
        /// tan 30 degrees, and returns that size's 1-based position. In inches the list is about
        /// 0.271, 0.325, 0.433, 0.650, 0.866 and 1.083. So INSL 0.45 is closest to 0.433 and
        /// returns 3.
        /// </summary>
        public virtual int GetLayDownInsertWidthFromINSL(int unit)
        {
            const double inchToMm = 25.4;
            double tan = Math.Tan(30 * Math.PI / 180);
            double[] metricList = { 5.0 / 32 * inchToMm / tan, 3.0 / 16 * inchToMm / tan, 1.0 / 4 * inchToMm / tan, 3.0 / 8 * inchToMm / tan, 1.0 / 2 * inchToMm / tan, 5.0 / 8 * inchToMm / tan };
            double[] imperialList = { 5.0 / 32 / tan, 3.0 / 16 / tan, 1.0 / 4 / tan, 3.0 / 8 / tan, 1.0 / 2 / tan, 5.0 / 8 / tan };

            double[] widthList;
            // Any unit value other than Metric selects the inch list.
            if (unit == (int)ToolAssembly.UnitType.Metric)
            {
                widthList = metricList;
            }
            else
            {
                widthList = imperialList;
            }

            var defaultLength = this.InsertProperties.GetDouble("INSL");
            double paramInsertLength = defaultLength.Value;

            // An INSL value that is zero or negative returns -1 instead of a position.
            if (paramInsertLength > 0)
            {
                double currentDiff = widthList[0];
                double absDiff = Math.Abs(paramInsertLength - currentDiff);
                int currentInsertIndex = 0;
                for (int i = 1; i < widthList.Length; i++)
                {
                    double calcNextWidthRef = Math.Abs(paramInsertLength - widthList[i]);
                    // The strict comparison keeps the earlier, smaller size when INSL lies exactly
                    // halfway between two entries.
                    if (calcNextWidthRef < absDiff)
                    {
                        absDiff = calcNextWidthRef;
                        currentInsertIndex = i;
                    }
                }

                return currentInsertIndex + 1;
            }

            return -1;
        }

        /// <summary>
        /// Uses the same nearest-size search as GetLayDownInsertWidthFromINSL, but compares IC
        /// directly with the nominal sizes. In millimetres the list is about 3.97, 4.76, 6.35,
        /// 9.53, 12.7 and 15.88. So IC 9.0 is closest to 9.53 and returns 4, while an IC of zero or
        /// below returns -1.
        /// </summary>
        public virtual int GetLayDownInsertWidthFromIC(int unit)
        {
            const double inchToMm = 25.4;
            double[] metricList = { 5.0 / 32 * inchToMm, 3.0 / 16 * inchToMm, 1.0 / 4 * inchToMm, 3.0 / 8 * inchToMm, 1.0 / 2 * inchToMm, 5.0 / 8 * inchToMm };
            double[] imperialList = { 5.0 / 32, 3.0 / 16, 1.0 / 4, 3.0 / 8, 1.0 / 2, 5.0 / 8 };

            double[] widthList;
            if (unit == (int)ToolAssembly.UnitType.Metric)
            {
                widthList = metricList;
            }
            else
            {
                widthList = imperialList;
            }

            var defaultLength = this.InsertProperties.GetDouble("IC");
            double paramInsertLength = defaultLength.Value;

            if (paramInsertLength > 0)
            {
                double currentDiff = widthList[0];
                double absDiff = Math.Abs(paramInsertLength - currentDiff);
                int currentInsertIndex = 0;
                for (int i = 1; i < widthList.Length; i++)
                {
                    double calcNextWidthRef = Math.Abs(paramInsertLength - widthList[i]);
                    if (calcNextWidthRef < absDiff)
                    {
                        absDiff = calcNextWidthRef;
                        currentInsertIndex = i;
                    }
                }

                return currentInsertIndex + 1;
            }

            return -1;
        }

        /// <summary>
        /// Computes sin(angle) × length only when IC was defaulted but length and included angle
        /// are both real; 80 degrees with length 12.7 gives about 12.51. In every other case the IC
        /// lookup is returned as it is.
        /// </summary>
        public virtual ValueEx<double> InscribedInsertDiameter
        {
            get
            {
                var insertWidth = this.InsertProperties.GetDouble("IC");
                var insertLength = this.InsertLength;
                var insertAngle = this.InsertIncludedAngle;

                if (insertWidth.UsedDefaultValueSubstitutions() && !insertLength.UsedDefaultValueSubstitutions() && !insertAngle.UsedDefaultValueSubstitutions())
                {
                    return (Math.Sin((insertAngle.Value * Math.PI) / 180) * insertLength.Value).ToValueEx();
                }

                return insertWidth;
            }
        }

        public virtual ValueEx<double> InsertThickness => this.InsertProperties.GetDouble("S", 4.76, 0.1874);

        /// <summary>
        /// Falls back in two steps. Thread-groove tools first try IC on the insert; then, only when
        /// the assembly has no insert item, the same width keys are read from the tool properties.
        /// </summary>
        protected virtual ValueEx<double> InsertCuttingWidth
        {
            get
            {
                var insertCuttingWidth = this.InsertProperties.GetDouble("CWN,CW,W1,BW");
                if (insertCuttingWidth.UsedDefaultValueSubstitutions() &&
                    this is ThreadGrooveTurning)
                {
                    insertCuttingWidth = this.InsertProperties.GetDouble("IC");
                }
                if (insertCuttingWidth.UsedDefaultValueSubstitutions() &&
                    this.CloudAssembly.Insert == null)
                {
                    insertCuttingWidth = this.ToolProperties.GetDouble("CWN,CW,W1,BW");
                }
                return insertCuttingWidth;
            }
        }




        public virtual ValueEx<double> InsertWidth => this.InsertProperties.GetDouble("BW,W1,W,CW", 5.0, 0.19685);

        /// <summary>
        /// A PDY value is doubled into a full width, so PDY 1.6 gives 3.2. Without PDY, the groove
        /// width keys are read with defaults 5.0 and 0.19685, the pair that GrooveInsertWidthMetric
        /// and GrooveInsertWidthInch use separately.
        /// </summary>
        public virtual ValueEx<double> TopNotchInsertWidth
        {
            get
            {
                var value = this.InsertProperties.GetDouble("PDY");
                if (!value.UsedDefaultValueSubstitutions())
                {
                    value = value.Transform(v => value.Value * 2);
                }
                else
                {
                    value = this.InsertProperties.GetDouble("CW,BW,W1,W", 5.0, 0.19685);
                }

                return value;
            }
        }

        public virtual ValueEx<double> GrooveInsertWidth => this.InsertProperties.GetDouble("CW,BW,W1,W", 5.0, 0.19685);

        public virtual ValueEx<double> GrooveInsertWidthMetric => this.InsertProperties.GetMetricDouble("CW,BW,W1,W", 5.0);

        public virtual ValueEx<double> GrooveInsertWidthInch => this.InsertProperties.GetInchDouble("CW,BW,W1,W", 0.19685);

        /// <summary>
        /// An explicitly found angle is returned directly; otherwise PFS may force 90. The forced
        /// paths return a fresh 90, while the final return hands back the lookup's defaulted value
        /// with its substitution.
        /// </summary>
        public virtual ValueEx<double> GrooveNoseAngle
        {
            get
            {
                var angle = this.InsertProperties.GetDouble("PSIR, PSIRL, PSIRR", 90.0, 90);

                if (!angle.UsedDefaultValueSubstitutions())
                {
                    return angle;
                }

                if (this.InsertProperties.Contains("PFS"))
                {
                    // The else branch below belongs to this substitution check. It runs when PFS
                    // is present but its lookup reports a default substitution, not when PFS holds
                    // a profile other than 9 or 10.
                    var profile = this.InsertProperties.GetInt("PFS");
                    //  1. ESPRTI - ESPRIT Milling: 9 - Plunging Left or 10 - Plunging Right == 90
                    if (!profile.UsedDefaultValueSubstitutions())
                    {
                        if (profile.Value == 9 || profile.Value == 10)
                        {
                            return new ValueEx<double>(90);
                        }
                    }
                    //  2. 	OnShape == EXT AND OnShape == INT AND InsertProfileDepth(W) <=IC/2
                    //  Notice: This match did not handle right, because OnShape don't exist in turning tool.
                    else
                    {
                        var width = this.GrooveInsertWidth;
                        var radius = this.ToolNoseRadius;
                        if (!width.UsedDefaultValueSubstitutions() && !radius.UsedDefaultValueSubstitutions())
                        {
                            // Gives 90 when half the groove width does not exceed the nose radius;
                            // for example, width 4 with radius 2 qualifies.
                            if (width.Value / 2 <= radius.Value)
                            {
                                return new ValueEx<double>(90);
                            }
                        }
                    }
                }

                return angle;
            }
        }

        /// <summary>
        /// The key list ends with IC, so an insert without L or INSL reports its IC as its length.
        /// </summary>
        public virtual ValueEx<double> InsertLength => this.InsertProperties.GetDouble("L,INSL,IC");

        public virtual ValueEx<double> GrooveInsertLength => this.InsertProperties.GetDouble("L,INSL,IC", 20.0, 0.8);

        public virtual ValueEx<double> InsertLengthStrictlyL => this.InsertProperties.GetDouble("L", 0.0, 0.0);

        /// <summary>
        /// Without a valid insert, the PDPT default is returned at once. Otherwise sources are
        /// tried in order: PDPT, insert OAL, tool CDX, half of INSL (INSL 16 gives 8), and finally
        /// the default.
        /// </summary>
        public virtual ValueEx<double> InsertProfileDepthInsert
        {
            get
            {
                if(!this.IsValidInsert())
                {
                    return this.GetDefaultValueEx("PDPT");
                }

                // The metric read uses 10000 as its default. PDPT is accepted only when it is
                // present and its metric value is below 1000, so a larger stored PDPT falls
                // through to the other sources.
                var insertPDPT = this.InsertProperties.GetMetricDouble("PDPT", 10000);
                if (this.InsertProperties.Contains("PDPT") && insertPDPT.Value < 1000)
                {
                    return this.InsertProperties.GetDouble("PDPT");
                }
                if (this.InsertProperties.Contains("OAL"))
                {
                    return this.InsertProperties.GetDouble("OAL");
                }
                if (this.ToolProperties.Contains("CDX"))
                {
                    return this.ToolProperties.GetDouble("CDX");
                }
                if (this.InsertProperties.Contains("INSL"))
                {
                    return this.InsertProperties.GetDouble("INSL").Halved();
                }
                return this.GetDefaultValueEx("PDPT");

            }
        }
        /// <summary>
        /// PNA wins when present. Otherwise the angle comes from THFT, and a THFT without a usable
        /// number leaves the defaulted PNA value unchanged.
        /// </summary>
        public virtual ValueEx<double> ThreadAngle
        {
            get
            {
                var angle = this.InsertProperties.GetDouble("PNA", 0, 0);

                if (!angle.UsedDefaultValueSubstitutions())
                {
                    return angle;
                }

                ValueEx<string> threadFormType = this.InsertProperties.GetString("THFT");

                if (threadFormType.StringValue != null)
                {
                    double thftAngle = ExtractPNA(threadFormType.StringValue);
                    if (thftAngle > 0)
                    {
                        // The angle parsed from THFT replaces the defaulted value; THFT "TR30",
                        // for example, gives 30.
                        angle = angle.Transform(_ => thftAngle).GetValidCopy();
                    }
                }

                return angle;
            }
        }

        /// <summary>
        /// "G" maps to 55. Otherwise the first run of digits, with an optional decimal part, is
        /// parsed with the invariant culture, so "60" gives 60 and "UNC" gives 0.
        /// </summary>
        private static double ExtractPNA(string thft)
        {
            if (thft == "G")
            {
                return 55;
            }
            Match match = Regex.Match(thft, @"\d+\.?\d*");
            return match.Success && double.TryParse(match.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out double angle) ? angle : 0;
        }

        public virtual ValueEx<double> OverallLength => this.ToolProperties.GetDouble("OAL");

        public virtual ValueEx<double> ProfileDistanceX => this.InsertProperties.GetDouble("PDX", 0, 0);

        public virtual ValueEx<double> ProfileDistanceY => this.InsertProperties.GetDouble("PDY", 0, 0);

        /// <summary>
        /// For Chamfer_Mill inserts the radius is taken as half of IC, so IC 12 gives 6. Other
        /// types read RE, RER or REL.
        /// </summary>
        public virtual ValueEx<double> ToolNoseRadius
        {

            get
            {
                if (this.GetInsertType().Value == MCType.Chamfer_Mill)
                    return this.InsertProperties.GetDouble("IC").Halved();

                return this.InsertProperties.GetDouble("RE,RER,REL");
            }
        }

        public virtual ValueEx<double> ShankHeight => this.ToolProperties.GetDouble("H", 0, 0);

        public virtual ValueEx<double> ShankWidth => this.ToolProperties.GetDouble("B", 0, 0);

        public virtual ValueEx<double> ShankHeightMetric => this.ToolProperties.GetMetricDouble("H", 0);

        public virtual ValueEx<double> ShankWidthMetric => this.ToolProperties.GetMetricDouble("B", 0);

        public virtual ValueEx<double> ShankHeightInch => this.ToolProperties.GetInchDouble("H", 0);

        public virtual ValueEx<double> ShankWidthInch => this.ToolProperties.GetInchDouble("B", 0);

        public virtual ValueEx<double> FunctionalHeight => this.ToolProperties.GetDouble("HF", 0, 0);

        public virtual ValueEx<double> ToolAssemblyHeight => this.ToolProperties.GetDouble("HTA", 0, 0);


        /// <summary>
        /// Functional length is the negated Z of the CSW origin, so Z -150 gives 150. The next
        /// method reads functional height directly from origin Y.
        /// </summary>
        protected double GetFunctionalLengthFromCsw(CoordinateSystem csw)
        {
            return -csw.Origin.Z;
        }

        protected double GetFunctionalHeightFromCsw(CoordinateSystem csw)
        {
            return csw.Origin.Y;
        }

        /// <summary>
        /// A main tool of type Parting_Tool or External_Groove_Tool is pull-back by type alone.
        /// Other tools count only when CEATC is "P", and a missing main tool returns false before
        /// CEATC is read.
        /// </summary>
        protected bool IsPullBackTool()
        {
            if (this.CloudAssembly.MainTool is null)
                return false;
            switch (this.CloudAssembly.MainTool.MCType)
            {
                case MCType.Parting_Tool:
                case MCType.External_Groove_Tool:
                    return true;
            }

            return this.ToolProperties.GetString("CEATC", "").Value == "P";
        }

        /// <summary>
        /// Pull-back tools get XBB whatever their lead angle. Otherwise the rounded lead angle must
        /// equal one listed value exactly; the checks are independent, but their values differ, so
        /// at most one applies. A non-matching angle such as 20 returns EBB with a warning
        /// substitute.
        /// </summary>
        public virtual ValueEx<HolderStyle> GetHolderStyleStandardTurningForBoring()
        {
            // Standard Holders Boring
            HolderStyle? output = null;
            ValueEx<double> toolLeadAngle = this.ToolLeadAngle;

            if (this.IsPullBackTool())
            {
                output = HolderStyle.XBB;
            }
            else
            {
                // Rounding to four decimals lets a stored 27.50001 match 27.5 exactly.
                decimal roundedLeadAngle = toolLeadAngle.RoundToDecimal(4);
                if (roundedLeadAngle == 30)
                {
                    output = HolderStyle.EBB;
                }

                if (roundedLeadAngle == 15)
                {
                    output = HolderStyle.KBB;
                }

                if (roundedLeadAngle == -5)
                {
                    output = HolderStyle.LBB;
                }

                if (roundedLeadAngle == -3)
                {
                    output = HolderStyle.UBB;
                }

                if (roundedLeadAngle == 45)
                {
                    output = HolderStyle.SBB;
                }

                if (roundedLeadAngle == 0)
                {
                    output = HolderStyle.FBB;
                }

                // Both 27.5 and 27 map to PBB, and both -17.5 and -17 map to QBB.
                if (roundedLeadAngle == 27.5m || roundedLeadAngle == 27m)
                {
                    output = HolderStyle.PBB;
                }

                if (roundedLeadAngle == -17.5m || roundedLeadAngle == -17m)
                {
                    output = HolderStyle.QBB;
                }
            }

            if (output.HasValue)
            {
                return ValueExBase.CreateDependent(output.Value, toolLeadAngle);
            }

            string sub = string.Format(Resources.ParamValueNotCorrespondHolderStyle, toolLeadAngle.Name, toolLeadAngle.Value, this.ToolName);
            return ValueExBase.CreateDependentWithSubstitute(HolderStyle.EBB, toolLeadAngle,
                new Substitute("HolderStyle", "HolderStyleEBB", SubstituteReason.UnknownPropertyInterpretation,
                    SubstituteWarningLevel.Warning, sub));
        }

        /// <summary>
        /// Method determines the Cutting Edge Adjustment To Center (CEATC) to be used for 
        /// standard turning tools depending on various conditions
        /// </summary>
        public virtual ValueEx<string> GetCEATC(double epsr, double psir)
        {
            ValueEx<string> ceatc = ToolProperties.GetString("CEATC","");

            string stringCEATC = ceatc.Value;

            // Explicit E, S or B values are returned unchanged. An empty value, "P" or any other
            // value goes on to be inferred from the shank orientation.
            if (stringCEATC == "E" || stringCEATC == "S" || stringCEATC == "B")
                return ceatc;

            ValueEx<HolderHand> holderHand = this.HolderHand;
            CoordinateSystem? csw = GetShankCSW();
            var hand = holderHand.Value;
            double tolerance = 1;
            double psirMinusEpsr = psir - epsr;
            // Proceeds only when a CSW exists and its W.Z is nonzero. The angle is the absolute
            // tilt, in degrees, of the V axis in the XZ plane, computed as atan(V.X / V.Z). A tilt
            // within 1 degree of psir gives "S" for a right hand and "E" for a left. A tilt near
            // psir minus epsr swaps them; psir 95 and epsr 80 give 15, so a tilt of 15.4 on a
            // right-hand holder returns "E".
            if (csw is not null && csw.W.Z != 0)
            {
                double angle = Math.Abs(Math.Atan(csw.V.X / csw.V.Z) * 180 / Math.PI);
                if (IsWithinTolerance(angle, psir, tolerance))
                {
                    if (hand == Etl.EspritEnums.HolderHand.Left)
                    {
                        return ValueExBase.CreateDependent("E", ceatc);
                    }

                    return ValueExBase.CreateDependent("S", ceatc);
                }
                else if (IsWithinTolerance(angle, psirMinusEpsr, tolerance))
                {
                    if (hand == Etl.EspritEnums.HolderHand.Left)
                    {
                        return ValueExBase.CreateDependent("S", ceatc);
                    }

                    return ValueExBase.CreateDependent("E", ceatc);
                }
            }
            // When there is no CSW, W.Z is zero, or neither angle matches, the stored CEATC is
            // returned unchanged and may be empty.
            return ceatc;
        }

        public static bool IsWithinTolerance(double value1, double value2, double tolerance)
        {
            return Math.Abs(value1 - value2) <= tolerance;
        }

        /// <summary>
        /// A round insert returns RA before CEATC is considered. Otherwise the lead angle is
        /// truncated to an int and looked up in a table chosen by CEATC: S, B and P share one table
        /// and E has its own. Any other CEATC, or an S, B or P angle missing from its table,
        /// returns A with a warning; a missing E angle returns C with a warning.
        /// </summary>
        public virtual ValueEx<HolderStyle> GetHolderStyleStandardTurning()
        {
            // Standard Holders Turning
            ValueEx<double> toolLeadAngle = this.ToolLeadAngle;
            ValueEx<double> cuttingEdgeAngle = this.ToolCuttingEdgeAngle;
            ValueEx<string> ceatc = ToolProperties.GetString("CEATC","");
            var shape = this.InsertShapeEx;

            cuttingEdgeAngle.RoundToDecimal(4);
            decimal leadAngle = toolLeadAngle.RoundToDecimal(4);

            string stringCEATC = ceatc.Value;

            if (this.IsRoundInsert)
            {
                return ValueExBase.CreateDependent(HolderStyle.RA, toolLeadAngle, cuttingEdgeAngle, shape);
            }

            // The warning text is built once before branching, so both substitute returns carry
            // the same message.
            string sub = string.Format(Resources.ParamValueNotCorrespondHolderStyle1,
                toolLeadAngle.Name, toolLeadAngle.Value,
                cuttingEdgeAngle.Name, cuttingEdgeAngle.Value,
                ceatc.Name, ceatc.Value);
            if (stringCEATC == "S" || stringCEATC == "B" || stringCEATC == "P")
            {
                Dictionary<int, HolderStyle> holderStylesS = new Dictionary<int, HolderStyle>
                {
                    { -17, HolderStyle.Q }, { -5, HolderStyle.L }, { -3, HolderStyle.J }, { 0, HolderStyle.A }, { 15, HolderStyle.B },
                    { 17, HolderStyle.V }, { 27, HolderStyle.P }, { 30, HolderStyle.E }, { 40, HolderStyle.M }, { 45, HolderStyle.D },
                    { 50, HolderStyle.H }
                };
                // The cast truncates toward zero, so 27.5 becomes 27 (P) and -17.5 becomes -17
                // (Q), while 44.9 becomes 44 and finds no entry.
                int holderStyleKey = (int)leadAngle;
                if (holderStylesS.ContainsKey(holderStyleKey))
                {
                    return ValueExBase.CreateDependent(holderStylesS[holderStyleKey], toolLeadAngle, cuttingEdgeAngle, ceatc);
                }
            }
            if (stringCEATC == "E")
            {
                Dictionary<int, HolderStyle> holderStylesE = new Dictionary<int, HolderStyle>
                {
                    { 0, HolderStyle.C }, { 5, HolderStyle.Y }, { 15, HolderStyle.K }, { 30, HolderStyle.W }, { 45, HolderStyle.W }
                };

                // Lead angles 30 and 45 both map to W in this table.
                if (holderStylesE.ContainsKey((int)leadAngle))
                {
                    return ValueExBase.CreateDependent(holderStylesE[(int)leadAngle], toolLeadAngle, cuttingEdgeAngle, ceatc);
                }

                return ValueExBase.CreateDependentWithSubstitute(HolderStyle.C, new ValueExBase[] { toolLeadAngle, cuttingEdgeAngle, ceatc },
                    new Substitute("HolderStyle", "HolderStyleC", SubstituteReason.UnknownPropertyInterpretation,
                        SubstituteWarningLevel.Warning, sub));

            }

            return ValueExBase.CreateDependentWithSubstitute(HolderStyle.A, new ValueExBase[] { toolLeadAngle, cuttingEdgeAngle, ceatc },
                new Substitute("HolderStyle", "HolderStyleA", SubstituteReason.UnknownPropertyInterpretation,
                    SubstituteWarningLevel.Warning, sub));
        }


        protected virtual ValueEx<HolderClampStyle> HolderClampStyle => this.GetHolderClampStyle(this.ClampingTypeCodeIsoLetter);

        public virtual ValueEx<HolderClearanceAngle> HolderClearanceAngle => this.EnumFromString<HolderClearanceAngle>(this.InsertClearanceAngleIsoLetter, Etl.EspritEnums.HolderClearanceAngle.N);

        public virtual ValueEx<HolderHand> HolderHand => GetHolderHand(this.HolderHandIsoLetter);

        /// <summary>
        /// PSIR is used directly when present. Otherwise KAPR is converted to 90 minus KAPR and
        /// renamed PSIR, so KAPR 95 gives -5. With neither present, the PSIR lookup supplies its
        /// default.
        /// </summary>
        public virtual ValueEx<double> ToolLeadAngle
        {
            get
            {
                if (this.ToolProperties.Contains("PSIR"))
                    return this.ToolProperties.GetDouble("PSIR");

                if (this.ToolProperties.Contains("KAPR"))
                    return this.ToolProperties.GetDouble("KAPR").Transform(v => 90 - v).WithName("PSIR");

                return this.ToolProperties.GetDouble("PSIR");
            }
        }

        /// <summary>
        /// Mirrors ToolLeadAngle: KAPR is used directly, otherwise 90 minus PSIR is renamed KAPR,
        /// so PSIR 15 gives 75.
        /// </summary>
        public virtual ValueEx<double> ToolCuttingEdgeAngle
        {
            get
            {
                if (this.ToolProperties.Contains("KAPR"))
                    return this.ToolProperties.GetDouble("KAPR");

                if (this.ToolProperties.Contains("PSIR"))
                    return this.ToolProperties.GetDouble("PSIR").Transform(v => 90 - v).WithName("KAPR");

                return this.ToolProperties.GetDouble("KAPR");
            }
        }

        /// <summary>
        /// Round inserts report the cutting edge angle. Other inserts use 90 minus the included
        /// angle plus the lead angle, so included 80 with lead -5 gives 5.
        /// </summary>
        public virtual ValueEx<double> ReliefAngle
        {
            get
            {
                if (this.IsRoundInsert)
                {
                    return this.ToolCuttingEdgeAngle;
                }

                return ValueEx<double>.MakeFrom(this.InsertIncludedAngle, this.ToolLeadAngle, (iia, tla) => (90 - iia) + tla);
            }
        }

        public virtual ValueEx<InsertHand> InsertHand => this.GetInsertHand(this.InsertHandIsoLetter);

        public ValueEx<string> InsertHandIsoLetter => this.InsertProperties.GetString("HAND,IH", "R");

        private ValueEx<string> ClampingTypeCodeIsoLetter => this.ToolProperties.GetString("MTP");

        /// <summary>
        /// AN is returned unchanged, keeping its original casing, when its upper-case form is one
        /// of the table letters. If it parses as one of the angle keys, it is converted; both "7"
        /// and "7.0" become "C". Anything else yields "N" with a warning.
        /// </summary>
        private ValueEx<string> InsertClearanceAngleIsoLetter
        {
            get
            {
                var value = this.InsertProperties.GetString("AN");
                if (ClearanceAngleLetters.ContainsValue(value.Value.ToUpper()))
                {
                    return value;
                }
                else
                {
                    if (double.TryParse(value.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out double numValue) && ClearanceAngleLetters.ContainsKey(numValue))
                    {
                        return ValueExBase.CreateDependent(ClearanceAngleLetters[numValue], value);
                    }

                    string sub = string.Format(Resources.AnISOPropNotCorrespondToAnyISOLetter, value.Value);
                    return ValueExBase.CreateDependentWithSubstitute("N", value, new Substitute(Resources.InsertClearanceAngle, "N", SubstituteReason.UnknownPropertyInterpretation, SubstituteWarningLevel.Warning, sub));
                }
            }
        }

        public ValueEx<string> HolderHandIsoLetter => this.ToolProperties.GetString("HAND");

        protected ValueEx<double> InsertReliefAngle => this.InsertProperties.GetDouble("RAL,RAR");

        private ValueEx<string> ThreadType => this.InsertProperties.GetString("TTP");
        private ValueEx<string> ThreadFormType => this.InsertProperties.GetString("THFT");


        /// <summary>
        /// Without a thread type (TTP empty), R and N map to Right and L maps to Left. With a
        /// thread type, EXT and INT select the external or internal variants, and any other type
        /// falls back to plain Right or Left. Letters other than R, L or N return Neutral with a
        /// warning.
        /// </summary>
        private ValueEx<InsertHand> GetInsertHand(ValueEx<string> insertHand)
        {
            var threadType = this.ThreadType;
            if (threadType.Value == "")
            {
                switch (insertHand.Value)
                {
                    case "R":
                    case "N":
                        return ValueExBase.CreateDependent(Etl.EspritEnums.InsertHand.Right, insertHand);
                    case "L":
                        return ValueExBase.CreateDependent(Etl.EspritEnums.InsertHand.Left, insertHand);
                    default:
                        break;
                }
            }
            else
            {
                switch (insertHand.Value)
                {
                    case "R":
                    case "N":
                        if (threadType.Value == "EXT")
                            return ValueExBase.CreateDependent(Etl.EspritEnums.InsertHand.ExtRight, insertHand, threadType);

                        if (threadType.Value == "INT")
                            return ValueExBase.CreateDependent(Etl.EspritEnums.InsertHand.IntRight, insertHand, threadType);

                        return ValueExBase.CreateDependent(Etl.EspritEnums.InsertHand.Right, insertHand, threadType);

                    case "L":
                        if (threadType.Value == "EXT")
                            return ValueExBase.CreateDependent(Etl.EspritEnums.InsertHand.ExtLeft, insertHand, threadType);

                        if (threadType.Value == "INT")
                            return ValueExBase.CreateDependent(Etl.EspritEnums.InsertHand.IntLeft, insertHand, threadType);

                        return ValueExBase.CreateDependent(Etl.EspritEnums.InsertHand.Left, insertHand, threadType);
                    default:
                        break;
                }
            }
            var subs = new Substitute("InsertHand", "InsertHandNeutral", SubstituteReason.UnknownPropertyInterpretation, SubstituteWarningLevel.Warning,
                string.Format(Resources.ParamValueNotRLN, insertHand.Name, insertHand.Value));
            return ValueExBase.CreateDependentWithSubstitute(Etl.EspritEnums.InsertHand.Neutral, insertHand, subs);
        }

        /// <summary>
        ///     Retrieves the holder clamp style.
        /// </summary>
        /// <param name="isoLetter">The iso letter for the clamp style.</param>
        private ValueEx<HolderClampStyle> GetHolderClampStyle(ValueEx<string> isoLetter)
        {
            switch (isoLetter.Value)
            {
                case "C":
                    return ValueExBase.CreateDependent(Etl.EspritEnums.HolderClampStyle.TopClamp, isoLetter);
                case "M":
                    return ValueExBase.CreateDependent(Etl.EspritEnums.HolderClampStyle.KLPinTop, isoLetter);
                case "S":
                    return ValueExBase.CreateDependent(Etl.EspritEnums.HolderClampStyle.Screw, isoLetter);
                case "D":
                    return ValueExBase.CreateDependent(Etl.EspritEnums.HolderClampStyle.LPPinTop, isoLetter);
                case "N":
                    return ValueExBase.CreateDependent(Etl.EspritEnums.HolderClampStyle.TopNotch, isoLetter);
                case "P":
                    return ValueExBase.CreateDependent(Etl.EspritEnums.HolderClampStyle.BPPin, isoLetter);
                case "K":
                    return ValueExBase.CreateDependent(Etl.EspritEnums.HolderClampStyle.Lock, isoLetter);
                case "W":
                    return ValueExBase.CreateDependent(Etl.EspritEnums.HolderClampStyle.Wedgelock, isoLetter);
            }
            // An unrecognised MTP letter falls back to Wedgelock, the same style as "W", but with
            // a warning substitute that names the tool.
            var subs = new Substitute("HolderClampStyle", "HolderClampStyleWedgelock", SubstituteReason.UnknownPropertyInterpretation, SubstituteWarningLevel.Warning,
                string.Format(Resources.ParamValueNotCorrespondToHolderClampStyle, isoLetter.Name, isoLetter.Value, this.ToolName));
            return ValueExBase.CreateDependentWithSubstitute(Etl.EspritEnums.HolderClampStyle.Wedgelock, isoLetter, subs);
        }

        /// <summary>
        /// Enum.Parse is case-sensitive and also accepts numeric strings, so "r" fails while "3"
        /// yields the value 3 even if no member has it. The catch-all turns any failure, including
        /// a null string, into the caller's default with a warning substitute named after the enum
        /// type.
        /// </summary>
        private ValueEx<T> EnumFromString<T>(ValueEx<string> enumStringValue, T defaultValue) where T : struct, IConvertible
        {
            string enumName = typeof(T).Name;
            try
            {
                return ValueExBase.CreateDependent((T)Enum.Parse(typeof(T), enumStringValue.Value), enumStringValue);
            }
            catch
            {
                string subMsg = string.Format(Resources.ParamValueNotCorrespondToKnown, enumStringValue.Name, enumStringValue.Value,
                    enumName);
                return ValueExBase.CreateDependentWithSubstitute(defaultValue, enumStringValue,
                    new Substitute(enumName, defaultValue.ToString(), SubstituteReason.UnknownPropertyInterpretation, SubstituteWarningLevel.Warning,
                        subMsg));
            }
        }

        /// <summary>
        /// N is treated as Right. Any other letter also returns Right, but with a warning
        /// substitute.
        /// </summary>
        private static ValueEx<HolderHand> GetHolderHand(ValueEx<string> isoLetter)
        {
            switch (isoLetter.Value)
            {
                case "R":
                    return ValueExBase.CreateDependent(Etl.EspritEnums.HolderHand.Right, isoLetter);
                case "L":
                    return ValueExBase.CreateDependent(Etl.EspritEnums.HolderHand.Left, isoLetter);
                case "N":
                    return ValueExBase.CreateDependent(Etl.EspritEnums.HolderHand.Right, isoLetter);
            }
            var subs = new Substitute("HolderHand", "Right", SubstituteReason.UnknownPropertyInterpretation, SubstituteWarningLevel.Warning,
                string.Format(Resources.ParamValueNotEqualToRLN, isoLetter.Name, isoLetter.Value, "R, L, N"));
            return ValueExBase.CreateDependentWithSubstitute(Etl.EspritEnums.HolderHand.Right, isoLetter, subs);
        }

        /// <summary>
        /// These read the raw KAPR, PSIR, CEATC and HAND properties without the conversions and
        /// fallbacks that ToolLeadAngle, ToolCuttingEdgeAngle, GetCEATC and HolderHand apply.
        /// </summary>
        public virtual ValueEx<double> KAPR_temp => this.ToolProperties.GetDouble("KAPR");

        public virtual ValueEx<double> PSIR_temp => this.ToolProperties.GetDouble("PSIR");

        public virtual ValueEx<string> CEATC_temp => this.ToolProperties.GetString("CEATC");

        public virtual ValueEx<string> Hand_temp => this.ToolProperties.GetString("HAND");
    }
}
