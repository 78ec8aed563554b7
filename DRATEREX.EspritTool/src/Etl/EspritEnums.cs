// ESPRIT's ETL codes are held nowhere here: the members are numbered in declaration order (see the README).
namespace DRATEREX.EspritTool.Etl.EspritEnums
{
    /// <summary>
    /// Of these members, the converters in this document produce Solid_Drill, Drill, Solid_Reamer,
    /// Tap, ThreadMill, EndMill, BallEndMill, BullNoseEndMill, CornerEndMill, DovetailEndMill,
    /// SlotMill, ChamferEndMill, FaceMill, TurningInsert and CustomMill; manual import accepts any
    /// member name. Adding or moving a member shifts the number of every member after it.
    /// </summary>
    public enum ToolTechnologyType
    {
        Container,
        Solid_Drill,
        DrillPoint_Drill_,
        Profile_Drill_Profile_,
        Profile_Drill_Face_,
        Profile_Drill_Rim_,
        Profile_Drill_Middle_,
        Profile_Drill_Internal_,
        Profile_Drill_External_,
        Profile_Cs_Profile_,
        Profile_Cs_Face_,
        Profile_Cs_Rim_,
        Profile_Cs_Middle_,
        Profile_Cs_Internal_,
        Profile_Cs_External_,
        Weldsplatter,
        Weldwire_Cutter,
        Thickener_,
        Countersinker_Reamer,
        Combi_Drill,
        Solid_Countersink,
        Profile_Countersink,
        Solid_Reamer,
        Profile_Reamer,
        Profile_Reamer_Profile_,
        Collet,
        Collet_Custom,
        EndMill,
        BallEndMill,
        BullNoseEndMill,
        CornerEndMill,
        DovetailEndMill,
        SlotMill,
        ChamferEndMill,
        FaceMill,
        ThreadMill,
        Tap,
        Drill,
        TurningInsert,
        CustomMill
    }

    public enum ElementType
    {
        Segment,
        Arc
    }

    public enum HolderStyle
    {
        TGBB, FGBB, EMG, SMG, TTBB, EMT, SMT, LDEBB, SLD,
        XBB, EBB, KBB, LBB, UBB, SBB, FBB, PBB, QBB,
        RA, Q, L, J, A, B, V, P, E, M, D, H, C, Y, K, W
    }

    public enum HolderHand
    {
        /// <summary>
        /// Right is 0 and Left is 1, the same as in InsertHand.
        /// </summary>
        Right,
        Left
    }

    public enum HolderClampStyle
    {
        TopClamp,
        KLPinTop,
        Screw,
        LPPinTop,
        TopNotch,
        BPPin,
        Lock,
        Wedgelock
    }

    /// <summary>
    /// HolderClearanceAngle and SideReliefAngle list the same letters in the same order, so each
    /// letter has the same number in both.
    /// </summary>
    public enum HolderClearanceAngle
    {
        N, B, C, D, E, F, P
    }

    /// <summary>
    /// TurningToolConverter picks BoringBar for a TurningToolBoringBar and Standard for every other
    /// turning tool.
    /// </summary>
    public enum HolderType
    {
        Standard,
        BoringBar
    }

    public enum InsertShape
    {
        /// <summary>
        /// By position the letters take 0 to 15, with A as 0 and W as 15, so American is 16.
        /// </summary>
        A, B, C, D, E, H, K, L, M, O, P, R, S, T, V, W,
        American,
        ISO,
        Whitworth,
        VThread,
        Groove,
        FullRad
    }

    public enum InsertHand
    {
        Right,
        Left,
        ExtRight,
        IntRight,
        ExtLeft,
        IntLeft,
        Neutral
    }

    public enum SideReliefAngle
    {
        N, B, C, D, E, F, P
    }

    public enum InsertTolerance
    {
        A, C, E, F, G, H, J, K, L, M, N, U
    }

    public enum InsertCrossSection
    {
        N, R, F, A, M, G, W, T, U, B, H, J
    }
}
