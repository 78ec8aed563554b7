/*
 * Grooving insert: the shared insert values plus width, size, length and hand, all settable with
 * no checks.
 */
using DRATEREX.EspritTool.PropertyDefaults;

namespace DRATEREX.EspritTool.IsoTools.ToolDtos
{
	public class GroovingInsert : BaseInsert
	{
		public PropertyDefaults.ValueEx<double> InsertWidth { get; set; }
		public PropertyDefaults.ValueEx<double> InsertSize { get; set; }
		public PropertyDefaults.ValueEx<double> InsertLength { get; set; }
		public PropertyDefaults.ValueEx<Etl.EspritEnums.InsertHand> InsertHand { get; set; }
	}
}
