/*
 * A turning tool type that adds nothing of its own and passes the tool assembly straight to
 * TurningTool.
 */
using DRATEREX.EspritTool.PropertyDefaults;

namespace DRATEREX.EspritTool.IsoTools
{
	public class TurningToolBoringBar : TurningTool
	{
		public TurningToolBoringBar(DRATEREX.LordeVel.MiviNorReader.Output.ToolAssembly inToolAssembly)
		: base(inToolAssembly)
		{
		}
	}

}
