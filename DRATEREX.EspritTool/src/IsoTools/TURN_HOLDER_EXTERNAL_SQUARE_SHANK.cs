/*
 * A turning tool type that adds nothing of its own and passes the tool assembly straight to the
 * TurningTool constructor.
 */
using DRATEREX.EspritTool.PropertyDefaults;

namespace DRATEREX.EspritTool.IsoTools
{
	public class TURN_HOLDER_EXTERNAL_SQUARE_SHANK : TurningTool
	{
		public TURN_HOLDER_EXTERNAL_SQUARE_SHANK(DRATEREX.LordeVel.MiviNorReader.Output.ToolAssembly inToolAssembly)
		: base(inToolAssembly)
		{
		}
	}

}
