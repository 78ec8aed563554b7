/*
 * Enumerates coordinate system kinds with implicit values from 0; Unknown is last at 14, so
 * inserting members shifts later values.
 */
namespace DRATEREX.LordeVel.MiviNorReader.Tools
{
    public enum CoordinateSystemType
    {
        PCS,
        MCS,
        CSW,
        CRP,
        CIP,
        CUT,
        CCR,
        EspritMCS,
        EspritPCS,
        IsoStandards,
        Reference,
        MachiningZero,
        LCR,
        RCR,
        Unknown
    }
}
