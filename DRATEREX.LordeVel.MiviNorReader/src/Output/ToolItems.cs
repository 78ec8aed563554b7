/*
 * A plain list of ToolItem objects with no added members.
 */
using System.Collections.Generic;

namespace DRATEREX.LordeVel.MiviNorReader.Output
{
	public class ToolItems : List<ToolItem>
	{
	}
}
