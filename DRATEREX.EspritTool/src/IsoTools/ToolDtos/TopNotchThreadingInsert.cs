/*
 * Top-notch threading insert: the shared insert values plus width and hand.
 */
using DRATEREX.EspritTool.PropertyDefaults;

namespace DRATEREX.EspritTool.IsoTools.ToolDtos
{
	public class TopNotchThreadingInsert: BaseInsert
	{
		public PropertyDefaults.ValueEx<double> InsertWidth { get; set; }
		public PropertyDefaults.ValueEx<Etl.EspritEnums.InsertHand> InsertHand { get; set; }
	}
}
