/*
 * Pairs an element type with its values; ProfileElementConverter fills fifteen per element, and
 * EtlReport writes them in order.
 */
using DRATEREX.EspritTool.Etl.EspritEnums;

namespace DRATEREX.EspritTool.Etl
{
    public class EtlToolGeometryElement
    {
        public ElementType Type { get; }
        public double[] Elements { get; }

        public EtlToolGeometryElement(ElementType type, double[] elements)
        {
            Type = type;
            Elements = elements;
        }
    }
}
