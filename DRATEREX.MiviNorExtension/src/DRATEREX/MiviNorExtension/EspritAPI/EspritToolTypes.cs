using DRATEREX.EspritTool.Etl.EspritEnums;
using DRATEREX.LordeVel.Converter.Domain;

namespace DRATEREX.MiviNorExtension.EspritAPI
{
    /// <summary>
    /// The ESPRIT tool types offered for a manual import, named after their technology type.
    /// </summary>
    public class EspritToolTypes : IEspritToolTypes
    {
        public EspritToolType GetEspritToolType(ToolTechnologyType toolType)
        {
            // The display name is the enum member name with every underscore turned into a space,
            // so a member A_B shows as "A B". Trim removes the spaces that a leading or trailing
            // underscore would leave.
            return new EspritToolType(toolType, toolType.ToString().Replace('_', ' ').Trim());
        }
    }
}
