/*
 * An item list type for graphics data that adds enumerations for complexity levels and for
 * drawing, image and model formats; each enumeration has None as its zero value.
 */
namespace DRATEREX.LordeVel.MiviNorReader.Output
{
    using Xml;

    public class Graphics : Items
    {
        public enum EnumComplexity
        {
            None,
            RenderedModel,
            AntiCollision,
        }

        public enum EnumDrawingFormat
        {
            None,
            DXF,
        }

        public enum EnumImageType
        {
            None,
            ProductImage,
            Callout,
        }

        public enum EnumModelFormat
        {
            None,
            STEP,
            STL,
            GDML,
            SVG,
            FCT,
        }
    }
}
