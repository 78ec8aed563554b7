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
        Unknown
    }
}
