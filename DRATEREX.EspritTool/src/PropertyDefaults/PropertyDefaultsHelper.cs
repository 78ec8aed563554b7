/*
 * Holds one shared PropertyDefaultsProvider used where no provider is injected.
 */
namespace DRATEREX.EspritTool.PropertyDefaults
{
    public class PropertyDefaultsHelper
    {
        public static PropertyDefaultsProvider Provider = new PropertyDefaultsProvider();

    }
}
