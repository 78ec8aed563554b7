// Stand-in for the ESPRIT API: the constants (enums) of EspritConstants that the project calls.
namespace EspritConstants
{
    public enum espGraphicObjectType
    {
        espSegment = 1,
        espArc,
        espCircle,
        espFeatureChain,
        espFeatureSet,
        espFeaturePtop = 7,
        espTurningFeatureChain,
        espHolesFeature = 1006
    }

    public enum espUnitType
    {
        espUNITINCH,
        espUNITMETRIC
    }

    public enum espTechEditType
    {
        espTechEditTypeOperation,
        espTechEditTypeTool
    }

    public enum espMessageType
    {
        espEMPError,
        espWARNING,
        espINFO
    }

    public enum espMaterialRemoval
    {
        espMatRemRemoveMaterial,
        espMatRemAddMaterial
    }

    public enum espReservedCustomPropertyType
    {
        espCPLocalStart_OpenEdge
    }

    public enum espExtremityType
    {
        espExtremityStart,
        espExtremityEnd
    }

    public enum espFeatureMillBlendType
    {
        espFeatureMillBlendNone,
        espFeatureMillBlendRound,
        espFeatureMillBlendChamfer
    }

    public enum espFeatureHoleType
    {
        espFeatureNormalHole,
        espFeatureTappedHole,
        espFeatureThreadedHole,
        espFeatureSpotface,
        espFeatureCountersunkHole
    }

    public enum espTurningFeatureWorkType
    {
        espTurningFeatureWorkOuter,
        espTurningFeatureWorkInner,
        espTurningFeatureWorkFace
    }

    public enum espTurningFeatureProfileType
    {
        espTurningFeatureProfileContour,
        espTurningFeatureProfileGroove
    }

    public enum espTurningFeaturePartSideType
    {
        espTurningFeatureSideMinus
    }
}
