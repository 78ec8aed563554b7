/*
 * Option values for the JSON feature model: units, hole, pocket and slot kinds, and thread
 * standard, each enum holding one or two choices.
 */
namespace DRATEREX.LordeVel.MiviNorReader.Features.Json
{
    public enum JsonUnits
    {
        Metric,
        Inch
    }

    public enum JsonTypeOfHole
    {
        Straight,
        Offset
    }

    public enum JsonTypeOfPocket
    {
        Rectangular,
        RectangularThroughPocket
    }

    public enum JsonTypeOfSlot
    {
        Rectangular
    }

    public enum JsonThreadStandard
    {
        Metric
    }
}
