/*
 * Defines a fixed catalogue of named integer codes and two string-keyed lookup tables over them.
 * Each public static field holds one immutable ClCode that pairs a name with a code. GetClCode
 * fetches instances by key from _clCodes, and GetClCode2 fetches them from _clCodes2. Both tables
 * are built by static field initializers, which C# runs in textual order, so every field a table
 * refers to must be declared above that table. Several fields share the same code, and a few have
 * a Name that differs from their table key, so name, key and code are not interchangeable.
 */
using System.Collections.Generic;

namespace DRATEREX.EspritTool
{
    /// <summary>
    /// Instances do not override Equals, so two fields with the same Code, such as ToolShiftX and
    /// TX (both 526), are distinct objects; compare by Code when the numeric value is what matters.
    /// </summary>
    public class ClCode
    {
        /// <summary>
        /// Stores name and code unchanged with no validation, so an empty name or a code already
        /// used by another instance is accepted.
        /// </summary>
        public ClCode(string name, int code)
        {
            this.Name = name;
            this.Code = code;
        }
        /// <summary>
        /// Usually the field name taken via nameof, but some fields set it from a literal, and
        /// there it can differ from the key used in _clCodes.
        /// </summary>
        public string Name { get; }
        /// <summary>
        /// The number callers pass on, for example ClCode.ToolUnit.Code handed to
        /// EtlTool.RemoveParameter; it is not unique across instances.
        /// </summary>
        public int Code { get; }

        /// <summary>
        /// Exact, case-sensitive lookup in the secondary table, which holds only "Radius" and
        /// "Radius2"; any other key throws KeyNotFoundException and a null key throws
        /// ArgumentNullException.
        /// </summary>
        public static ClCode GetClCode2(string clCodeName)
        {
            return ClCode._clCodes2[clCodeName];
        }

        /// <summary>
        /// Looks up _clCodes by exact, case-sensitive key, which is the field name rather than
        /// Name. For example, GetClCode("TaperAngle_ThreadMill") returns the instance whose Name is
        /// "TaperAngle" and Code is 108, while GetClCode("TaperAngle") throws KeyNotFoundException
        /// because there is no such key; a null key throws ArgumentNullException.
        /// </summary>
        public static ClCode GetClCode(string clCodeName)
        {
            return ClCode._clCodes[clCodeName];
        }

        /// <summary>
        /// Declared above _clCodes2 so that table's initializer sees a constructed instance instead
        /// of null; Radius has no entry in _clCodes, so GetClCode("Radius") throws.
        /// </summary>
        public static ClCode Radius = new ClCode(nameof(Radius), 12);
        /// <summary>
        /// The "Radius2" entry with code 1234 is created inline and has no field of its own, so
        /// GetClCode2 is the only way to reach it.
        /// </summary>
        private static Dictionary<string, ClCode> _clCodes2 = new Dictionary<string, ClCode>()
        {
            {"Radius", Radius},
            {"Radius2", new ClCode("Radius2", 1234)}
        };


        /// <summary>
        /// IsoToEtlConverter uses this as the parameter to which publisher, components and
        /// feeds-and-speeds comment lines are appended.
        /// </summary>
        public static ClCode Comment = new ClCode(nameof(Comment), 7);
        public static ClCode ToolNumber = new ClCode(nameof(ToolNumber), 101);
        public static ClCode ToolDiameter = new ClCode(nameof(ToolDiameter), 103);
        /// <summary>
        /// Shares code 103 with ToolDiameter, so the two are indistinguishable wherever only Code
        /// is used.
        /// </summary>
        public static ClCode ControlDiameter = new ClCode(nameof(ControlDiameter), 103);
        public static ClCode ToolLength = new ClCode(nameof(ToolLength), 105);
        public static ClCode InsertWidth = new ClCode(nameof(InsertWidth), 106);


        /// <summary>
        /// Name is the literal "TaperAngle" while the _clCodes key is "TaperAngle_ThreadMill";
        /// TaperAngle_TaperEndMill has the same Name with code 284, so Name alone cannot tell the
        /// two apart.
        /// </summary>
        public static ClCode TaperAngle_ThreadMill = new ClCode("TaperAngle", 108); // Conical
        
        /// <summary>
        /// Code 108 is also carried by TaperAngle_ThreadMill, ToolAngle and InsertGrooveNoseAngle.
        /// </summary>
        public static ClCode TipAngle = new ClCode(nameof(TipAngle), 108);
        public static ClCode ToolAngle = new ClCode(nameof(ToolAngle), 108);
        public static ClCode ToolStyle = new ClCode(nameof(ToolStyle), 110);
        public static ClCode NumberOfFlutes = new ClCode(nameof(NumberOfFlutes), 111);
        /// <summary>
        /// Shares 111 with NumberOfFlutes, just as ToolTip below shares 113 with TipLength.
        /// </summary>
        public static ClCode NumberOfInserts = new ClCode(nameof(NumberOfInserts), 111);
        public static ClCode TipLength = new ClCode(nameof(TipLength), 113);
        public static ClCode ToolTip = new ClCode(nameof(ToolTip), 113);
        public static ClCode LenghtCompRegister = new ClCode(nameof(LenghtCompRegister), 121);
        public static ClCode ToolShiftZ = new ClCode(nameof(ToolShiftZ), 127);
        public static ClCode ZtcLocation = new ClCode(nameof(ZtcLocation), 157);
        public static ClCode XtcLocation = new ClCode(nameof(XtcLocation), 158);
        public static ClCode YtcLocation = new ClCode(nameof(YtcLocation), 159);
        public static ClCode IncrementalDepth = new ClCode(nameof(IncrementalDepth), 175);
        public static ClCode XyFeedratePm = new ClCode(nameof(XyFeedratePm), 191);
        public static ClCode ZFeedratePm = new ClCode(nameof(ZFeedratePm), 192);
        public static ClCode SpindleSpeedRpm = new ClCode(nameof(SpindleSpeedRpm), 194);
        public static ClCode SpindleDirection = new ClCode(nameof(SpindleDirection), 195);
        public static ClCode Coolant = new ClCode(nameof(Coolant), 214);
        public static ClCode StepOver = new ClCode(nameof(StepOver), 217);
        public static ClCode ControlEdge = new ClCode(nameof(ControlEdge), 266);
        /// <summary>
        /// Only its key "TaperAngle_TaperEndMill" and its code 284 separate it from
        /// TaperAngle_ThreadMill.
        /// </summary>
        public static ClCode TaperAngle_TaperEndMill = new ClCode("TaperAngle", 284); // Ctaper
        /// <summary>
        /// BottomRadius, ChamferAngle and ToolRadius all carry 370, and TipDepth and ToolThickness
        /// both carry 399.
        /// </summary>
        public static ClCode BottomRadius = new ClCode(nameof(BottomRadius), 370);
        public static ClCode ChamferAngle = new ClCode(nameof(ChamferAngle), 370);
        public static ClCode ToolRadius = new ClCode(nameof(ToolRadius), 370);
        public static ClCode CornerRadiusType = new ClCode(nameof(CornerRadiusType), 372);
        public static ClCode TipDepth = new ClCode(nameof(TipDepth), 399);
        public static ClCode ToolThickness = new ClCode(nameof(ToolThickness), 399);
        public static ClCode LatheToolOrientation = new ClCode(nameof(LatheToolOrientation), 402);
        public static ClCode ToolNoseCompensation = new ClCode(nameof(ToolNoseCompensation), 412);
        /// <summary>
        /// XyFeedratePt, FeedratePr and ZFeedratePr all map to 416, while ZFeedratePt uses 417.
        /// </summary>
        public static ClCode XyFeedratePt = new ClCode(nameof(XyFeedratePt), 416);
        public static ClCode FeedratePr = new ClCode(nameof(FeedratePr), 416);
        public static ClCode ZFeedratePr = new ClCode(nameof(ZFeedratePr), 416);
        public static ClCode ZFeedratePt = new ClCode(nameof(ZFeedratePt), 417);
        public static ClCode SpindleSpeedSpm = new ClCode(nameof(SpindleSpeedSpm), 418);
        public static ClCode ToolNoseRadius = new ClCode(nameof(ToolNoseRadius), 437);
        public static ClCode ToolGeometry = new ClCode(nameof(ToolGeometry), 440);
        public static ClCode ThreadPerUnit = new ClCode(nameof(ThreadPerUnit), 491);
        public static ClCode ToolId = new ClCode(nameof(ToolId), 498);
        /// <summary>
        /// Same code as TX (526); likewise ToolShiftY and TY share 860, and ToolShiftZ and TZ share
        /// 127.
        /// </summary>
        public static ClCode ToolShiftX = new ClCode(nameof(ToolShiftX), 526);
        public static ClCode FinishXyFeedratePm = new ClCode(nameof(FinishXyFeedratePm), 538);
        public static ClCode FinishXyFeedratePt = new ClCode(nameof(FinishXyFeedratePt), 539);
        public static ClCode FinishSpindleSpeedRpm = new ClCode(nameof(FinishSpindleSpeedRpm), 540);
        public static ClCode FinishSpindleSpeedSpm = new ClCode(nameof(FinishSpindleSpeedSpm), 541);
        public static ClCode FinishZFeedratePm = new ClCode(nameof(FinishZFeedratePm), 542);
        public static ClCode FinishZFeedratePt = new ClCode(nameof(FinishZFeedratePt), 543);
        public static ClCode FinishToolId = new ClCode(nameof(FinishToolId), 711);
        public static ClCode InsertID = new ClCode(nameof(InsertID), 811);
        public static ClCode ToolUnit = new ClCode(nameof(ToolUnit), 813);
        public static ClCode InsertShape = new ClCode(nameof(InsertShape), 814);
        public static ClCode InsertThickness = new ClCode(nameof(InsertThickness), 815);
        public static ClCode ToolOrientation = new ClCode(nameof(ToolOrientation), 842);
        public static ClCode HolderDiameter = new ClCode(nameof(HolderDiameter), 850);
        public static ClCode ShankDiameter = new ClCode(nameof(ShankDiameter), 851);
        public static ClCode OverallLength = new ClCode(nameof(OverallLength), 852);
        public static ClCode CuttingLength = new ClCode(nameof(CuttingLength), 853);
        public static ClCode InnerDiameter = new ClCode(nameof(InnerDiameter), 855);
        public static ClCode TurretId = new ClCode(nameof(TurretId), 856);
        public static ClCode StationId = new ClCode(nameof(StationId), 857);
        public static ClCode TipDiameter = new ClCode(nameof(TipDiameter), 858);
        public static ClCode CustomType = new ClCode(nameof(CustomType), 859);
        public static ClCode ToolShiftY = new ClCode(nameof(ToolShiftY), 860);
        public static ClCode ToolNoseWidth = new ClCode(nameof(ToolNoseWidth), 861);


        public static ClCode ToolVectorX = new ClCode(nameof(ToolVectorX), 1089);
        public static ClCode ToolVectorY = new ClCode(nameof(ToolVectorY), 1090);
        public static ClCode ToolVectorZ = new ClCode(nameof(ToolVectorZ), 1091);
        public static ClCode SimulationColor = new ClCode(nameof(SimulationColor), 1356);
        public static ClCode FloorFinishToolId = new ClCode(nameof(FloorFinishToolId), 1707);
        public static ClCode FloorFinishXyFeedratePm = new ClCode(nameof(FloorFinishXyFeedratePm), 1708);
        public static ClCode FloorFinishSpindleSpeedRpm = new ClCode(nameof(FloorFinishSpindleSpeedRpm), 1709);
        public static ClCode FloorFinishZFeedratePm = new ClCode(nameof(FloorFinishZFeedratePm), 1710);
        public static ClCode FloorFinishXyFeedratePt = new ClCode(nameof(FloorFinishXyFeedratePt), 1712);
        public static ClCode FloorFinishSpindleSpeedSpm = new ClCode(nameof(FloorFinishSpindleSpeedSpm), 1713);
        public static ClCode FloorFinishZFeedratePt = new ClCode(nameof(FloorFinishZFeedratePt), 1714);
        public static ClCode FloorFinishStepOver = new ClCode(nameof(FloorFinishStepOver), 1717);
        public static ClCode FloorFinishIncrementalDepth = new ClCode(nameof(FloorFinishIncrementalDepth), 1721);
        /// <summary>
        /// CustomSettings1 to CustomSettings10 use consecutive codes, so CustomSettingsN has code
        /// 1750 + N; for example, CustomSettings7 is 1757.
        /// </summary>
        public static ClCode CustomSettings1 = new ClCode(nameof(CustomSettings1), 1751);
        public static ClCode CustomSettings2 = new ClCode(nameof(CustomSettings2), 1752);
        public static ClCode CustomSettings3 = new ClCode(nameof(CustomSettings3), 1753);
        public static ClCode CustomSettings4 = new ClCode(nameof(CustomSettings4), 1754);
        public static ClCode CustomSettings5 = new ClCode(nameof(CustomSettings5), 1755);
        public static ClCode CustomSettings6 = new ClCode(nameof(CustomSettings6), 1756);
        public static ClCode CustomSettings7 = new ClCode(nameof(CustomSettings7), 1757);
        public static ClCode CustomSettings8 = new ClCode(nameof(CustomSettings8), 1758);
        public static ClCode CustomSettings9 = new ClCode(nameof(CustomSettings9), 1759);
        public static ClCode CustomSettings10 = new ClCode(nameof(CustomSettings10), 1760);
        /// <summary>
        /// The movement fields run X, Y, Z as 1770, 1771, 1772, unlike the location fields above,
        /// which run Z, X, Y as 157, 158, 159.
        /// </summary>
        public static ClCode XtcMovement = new ClCode(nameof(XtcMovement), 1770);
        public static ClCode YtcMovement = new ClCode(nameof(YtcMovement), 1771);
        public static ClCode ZtcMovement = new ClCode(nameof(ZtcMovement), 1772);
        public static ClCode Pitch = new ClCode(nameof(Pitch), 1856);
        public static ClCode LatheToolOrientationAngle = new ClCode(nameof(LatheToolOrientationAngle), 2501);
        public static ClCode TouchOffAngle = new ClCode(nameof(TouchOffAngle), 2504);
        public static ClCode ShankType = new ClCode(nameof(ShankType), 2520);
        public static ClCode ShankTopDiameter = new ClCode(nameof(ShankTopDiameter), 2521);
        public static ClCode ShankBottomLength = new ClCode(nameof(ShankBottomLength), 2522);
        public static ClCode ShankAngle = new ClCode(nameof(ShankAngle), 2524);
        public static ClCode ChamferShape = new ClCode(nameof(ChamferShape), 2527);
        public static ClCode UpperDiameter = new ClCode(nameof(UpperDiameter), 2528);
        public static ClCode BoringBarType = new ClCode(nameof(BoringBarType), 2529);
        public static ClCode ThreadType = new ClCode(nameof(ThreadType), 2530);
        public static ClCode ThreadAngle_ThreadMill = new ClCode(nameof(ThreadAngle_ThreadMill), 2531);
        public static ClCode SlotMillType = new ClCode(nameof(SlotMillType), 2532);
        public static ClCode ShankExtension = new ClCode(nameof(ShankExtension), 2533);
        public static ClCode TopRadius = new ClCode(nameof(TopRadius), 2534);
        public static ClCode InsertType = new ClCode(nameof(InsertType), 2535);
        public static ClCode IcDiameter = new ClCode(nameof(IcDiameter), 2537);
        public static ClCode CornerRadius = new ClCode(nameof(CornerRadius), 2538);
        /// <summary>
        /// Name is "InsertWidth", the same as the InsertWidth field with code 106, but its key in
        /// _clCodes is "InsertWidth_FaceMill".
        /// </summary>
        public static ClCode InsertWidth_FaceMill = new ClCode(nameof(InsertWidth), 2539);
        public static ClCode InsertHeight = new ClCode(nameof(InsertHeight), 2540);
        public static ClCode DiamondAngle = new ClCode(nameof(DiamondAngle), 2542);
        public static ClCode BottomClearance = new ClCode(nameof(BottomClearance), 2543);
        public static ClCode OrientationAngle = new ClCode(nameof(OrientationAngle), 2544);
        public static ClCode ShankGeometry = new ClCode(nameof(ShankGeometry), 2546);

        /// <summary>
        /// The fields from here on are not in numeric order, but all sit above _clCodes, which
        /// keeps their dictionary entries from being null.
        /// </summary>
        public static ClCode NoseAngle = new ClCode(nameof(NoseAngle), 414);
        /// <summary>
        /// Differs from IcDiameter (2537) only in letter case; the dictionary uses the default
        /// case-sensitive comparer, so both keys coexist and a lookup must match case exactly.
        /// </summary>
        public static ClCode ICDiameter = new ClCode(nameof(ICDiameter), 413);

        public static ClCode EdgeLength = new ClCode("EdgeLength", 840);
        public static ClCode Hand = new ClCode("Hand", 826);

        public static ClCode OutputRoughPasses = new ClCode("OutputRoughPasses", 1396);
        public static ClCode WallFinishPass = new ClCode("WallFinishPass", 3179);
        /// <summary>
        /// FloorFinishOutputPasses and FloorFinishOutputPass are separate keys with the same code,
        /// 1706.
        /// </summary>
        public static ClCode FloorFinishOutputPasses = new ClCode("FloorFinishOutputPasses", 1706);
        public static ClCode FloorFinishOutputPass = new ClCode("FloorFinishOutputPass", 1706);


        /// <summary>
        /// These hold consecutive codes 827 to 832, each with a Name equal to its key.
        /// </summary>
        public static ClCode A = new ClCode("A", 827);
        public static ClCode B = new ClCode("B", 828);
        public static ClCode C = new ClCode("C", 829);
        public static ClCode D = new ClCode("D", 830);
        public static ClCode E = new ClCode("E", 831);
        public static ClCode F = new ClCode("F", 832);

        public static ClCode LeadAngle = new ClCode("LeadAngle", 819);
        public static ClCode ReliefAngle = new ClCode("ReliefAngle", 115);

        /// <summary>
        /// TX, TY and TZ are separate instances that carry the same codes as ToolShiftX, ToolShiftY
        /// and ToolShiftZ, so either key yields the same Code.
        /// </summary>
        public static ClCode TX = new ClCode("TX", 526);
        public static ClCode TY = new ClCode("TY", 860);
        public static ClCode TZ = new ClCode("TZ", 127);

        /// <summary>
        /// RX, RY and RZ take consecutive codes 6783 to 6785, which no other field uses.
        /// </summary>
        public static ClCode RX = new ClCode("RX", 6783);
        public static ClCode RY = new ClCode("RY", 6784);
        public static ClCode RZ = new ClCode("RZ", 6785);

        public static ClCode ShankStyle = new ClCode("ShankStyle", 823);

        /// <summary>
        /// InsertSize, InsertHand, ProfileDistanceX and ProfileDistanceY together fill codes 836 to
        /// 839.
        /// </summary>
        public static ClCode InsertSize = new ClCode("InsertSize", 836);
        public static ClCode InsertGrooveNoseAngle = new ClCode("InsertGrooveNoseAngle", 108);
        public static ClCode ProfileDistanceX = new ClCode("ProfileDistanceX", 838);
        public static ClCode ProfileDistanceY = new ClCode("ProfileDistanceY", 839);
        public static ClCode InsertHand = new ClCode("InsertHand", 837);


        /// <summary>
        /// GetClCode reads this table, which is keyed by field name. The collection initializer
        /// calls Add for each pair, so a duplicate key throws during type initialization, and every
        /// later use of ClCode then fails with TypeInitializationException; keys must stay unique
        /// even though codes need not. The table keeps the instances that exist when it is built,
        /// so a field declared below it would be stored as null, and reassigning a public field
        /// later does not change what GetClCode returns.
        /// </summary>
        private static readonly Dictionary<string, ClCode> _clCodes = new Dictionary<string, ClCode>()
        {
            {"Comment", Comment},
            {"ToolNumber", ToolNumber},
            {"ToolDiameter", ToolDiameter},
            {"ControlDiameter", ControlDiameter},
            {"ToolLength", ToolLength},
            {"InsertWidth", InsertWidth},
            {"TaperAngle_ThreadMill", TaperAngle_ThreadMill},
            {"TipAngle", TipAngle},
            {"ToolAngle", ToolAngle},
            {"ToolStyle", ToolStyle},
            {"NumberOfFlutes", NumberOfFlutes},
            {"NumberOfInserts", NumberOfInserts},
            {"TipLength", TipLength},
            {"ToolTip", ToolTip},
            {"LenghtCompRegister", LenghtCompRegister},
            {"ToolShiftZ", ToolShiftZ},
            {"ZtcLocation", ZtcLocation},
            {"XtcLocation", XtcLocation},
            {"YtcLocation", YtcLocation},
            {"IncrementalDepth", IncrementalDepth},
            {"XyFeedratePm", XyFeedratePm},
            {"ZFeedratePm", ZFeedratePm},
            {"SpindleSpeedRpm", SpindleSpeedRpm},
            {"SpindleDirection", SpindleDirection},
            {"Coolant", Coolant},
            {"StepOver", StepOver},
            {"ControlEdge", ControlEdge},
            {"TaperAngle_TaperEndMill", TaperAngle_TaperEndMill},
            {"BottomRadius", BottomRadius},
            {"ChamferAngle", ChamferAngle},
            {"ToolRadius", ToolRadius},
            {"CornerRadiusType", CornerRadiusType},
            {"TipDepth", TipDepth},
            {"ToolThickness", ToolThickness},
            {"LatheToolOrientation", LatheToolOrientation},
            {"ToolNoseCompensation", ToolNoseCompensation},
            {"XyFeedratePt", XyFeedratePt},
            {"FeedratePr", FeedratePr},
            {"ZFeedratePr", ZFeedratePr},
            {"ZFeedratePt", ZFeedratePt},
            {"SpindleSpeedSpm", SpindleSpeedSpm},
            {"ToolNoseRadius", ToolNoseRadius},
            {"ToolGeometry", ToolGeometry},
            {"ThreadPerUnit", ThreadPerUnit},
            {"ToolId", ToolId},
            {"ToolShiftX", ToolShiftX},
            {"FinishXyFeedratePm", FinishXyFeedratePm},
            {"FinishXyFeedratePt", FinishXyFeedratePt},
            {"FinishSpindleSpeedRpm", FinishSpindleSpeedRpm},
            {"FinishSpindleSpeedSpm", FinishSpindleSpeedSpm},
            {"FinishZFeedratePm", FinishZFeedratePm},
            {"FinishZFeedratePt", FinishZFeedratePt},
            {"FinishToolId", FinishToolId},
            {"InsertID", InsertID},
            {"ToolUnit", ToolUnit},
            {"InsertShape", InsertShape},
            {"InsertThickness", InsertThickness},
            {"ToolOrientation", ToolOrientation},
            {"HolderDiameter", HolderDiameter},
            {"ShankDiameter", ShankDiameter},
            {"OverallLength", OverallLength},
            {"CuttingLength", CuttingLength},
            {"InnerDiameter", InnerDiameter},
            {"TurretId", TurretId},
            {"StationId", StationId},
            {"TipDiameter", TipDiameter},
            {"CustomType", CustomType},
            {"ToolShiftY", ToolShiftY},
            {"ToolNoseWidth", ToolNoseWidth},
            {"ToolVectorX", ToolVectorX},
            {"ToolVectorY", ToolVectorY},
            {"ToolVectorZ", ToolVectorZ},
            {"SimulationColor", SimulationColor},
            {"FloorFinishToolId", FloorFinishToolId},
            {"FloorFinishXyFeedratePm", FloorFinishXyFeedratePm},
            {"FloorFinishSpindleSpeedRpm", FloorFinishSpindleSpeedRpm},
            {"FloorFinishZFeedratePm", FloorFinishZFeedratePm},
            {"FloorFinishXyFeedratePt", FloorFinishXyFeedratePt},
            {"FloorFinishSpindleSpeedSpm", FloorFinishSpindleSpeedSpm},
            {"FloorFinishZFeedratePt", FloorFinishZFeedratePt},
            {"FloorFinishStepOver", FloorFinishStepOver},
            {"FloorFinishIncrementalDepth", FloorFinishIncrementalDepth},
            {"CustomSettings1", CustomSettings1},
            {"CustomSettings2", CustomSettings2},
            {"CustomSettings3", CustomSettings3},
            {"CustomSettings4", CustomSettings4},
            {"CustomSettings5", CustomSettings5},
            {"CustomSettings6", CustomSettings6},
            {"CustomSettings7", CustomSettings7},
            {"CustomSettings8", CustomSettings8},
            {"CustomSettings9", CustomSettings9},
            {"CustomSettings10", CustomSettings10},
            {"XtcMovement", XtcMovement},
            {"YtcMovement", YtcMovement},
            {"ZtcMovement", ZtcMovement},
            {"Pitch", Pitch},
            {"LatheToolOrientationAngle", LatheToolOrientationAngle},
            {"TouchOffAngle", TouchOffAngle},
            {"ShankType", ShankType},
            {"ShankTopDiameter", ShankTopDiameter},
            {"ShankBottomLength", ShankBottomLength},
            {"ShankAngle", ShankAngle},
            {"ChamferShape", ChamferShape},
            {"UpperDiameter", UpperDiameter},
            {"BoringBarType", BoringBarType},
            {"ThreadType", ThreadType},
            {"ThreadAngle_ThreadMill", ThreadAngle_ThreadMill},
            {"SlotMillType", SlotMillType},
            {"ShankExtension", ShankExtension},
            {"TopRadius", TopRadius},
            {"InsertType", InsertType},
            {"IcDiameter", IcDiameter},
            {"CornerRadius", CornerRadius},
            {"InsertWidth_FaceMill", InsertWidth_FaceMill},
            {"InsertHeight", InsertHeight},
            {"DiamondAngle", DiamondAngle},
            {"BottomClearance", BottomClearance},
            {"OrientationAngle", OrientationAngle},
            {"ShankGeometry", ShankGeometry},
            //drill
            {"NoseAngle", NoseAngle},
            {"ICDiameter", ICDiameter},
            //custom mill
            {"EdgeLength", EdgeLength },
            {"Hand", Hand },
            {"A", A },
            {"B", B },
            {"C", C },
            {"D", D },
            {"E", E },
            {"F", F },

            {"LeadAngle", LeadAngle }, // 819
            {"ReliefAngle", ReliefAngle },
            {"TX", TX },
            {"TY", TY },
            {"TZ", TZ},

            {"RX", RX },
            {"RY", RY },
            {"RZ", RZ },

            {"OutputRoughPasses", OutputRoughPasses},
            {"WallFinishPass", WallFinishPass },
            {"FloorFinishOutputPasses", FloorFinishOutputPasses},
            {"FloorFinishOutputPass", FloorFinishOutputPass},

            {"ShankStyle", ShankStyle}, // 823
            {"InsertSize", InsertSize }, // 836
            {"InsertGrooveNoseAngle", InsertGrooveNoseAngle }, // InsertGrooveNoseAngle=108
            {"ProfileDistanceX", ProfileDistanceX}, // 838
            {"ProfileDistanceY", ProfileDistanceY}, // 839
            {"InsertHand", InsertHand} // 837
        };

    }



}
