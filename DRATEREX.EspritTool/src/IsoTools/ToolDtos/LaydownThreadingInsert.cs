/*
 * Laydown threading insert: the shared insert values plus tool diameter, X and Y dimensions and
 * hand, all settable without checks.
 */
using DRATEREX.EspritTool.PropertyDefaults;

namespace DRATEREX.EspritTool.IsoTools.ToolDtos
{
	public class LaydownThreadingInsert : BaseInsert
	{
		public PropertyDefaults.ValueEx<double> ToolDiameter { get; set; }
		public PropertyDefaults.ValueEx<double> InsertDimensionX { get; set; }
		public PropertyDefaults.ValueEx<double> InsertDimensionY { get; set; }
		public PropertyDefaults.ValueEx<Etl.EspritEnums.InsertHand> InsertHand { get; set; }
	}
}
