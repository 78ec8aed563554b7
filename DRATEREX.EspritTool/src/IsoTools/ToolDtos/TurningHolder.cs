/*
 * Plain holder of turning holder values, each a settable ValueEx. It does not derive from
 * BaseInsert, so the catalog number is declared here again. The enum-typed style, clamp,
 * clearance, type and hand values turn into their int codes when passed through EtlToolExtension.
 */
using DRATEREX.EspritTool.Etl.EspritEnums;
using DRATEREX.EspritTool.PropertyDefaults;

namespace DRATEREX.EspritTool.IsoTools.ToolDtos
{
	public class TurningHolder
	{
		public ValueEx<string> CatalogNumber { get; set; }
		public ValueEx<Etl.EspritEnums.HolderStyle> HolderStyle { get; set; }
		public ValueEx<Etl.EspritEnums.HolderClampStyle> HolderClampStyle { get; set; }
		public ValueEx<Etl.EspritEnums.HolderClearanceAngle> HolderClearanceAngle { get; set; }
		public ValueEx<Etl.EspritEnums.HolderType> HolderType { get; set; }
		public ValueEx<HolderHand> HolderHand { get; set; }
		public ValueEx<double> HolderLeadAngle { get; set; }
		public ValueEx<double> ReliefAngle { get; set; }
		public ValueEx<double> HolderDimensionA { get; set; }
		public ValueEx<double> HolderDimensionB { get; set; }
		public ValueEx<double> HolderDimensionC { get; set; }
		public ValueEx<double> HolderDimensionD { get; set; }
		public ValueEx<double> HolderDimensionE { get; set; }
		public ValueEx<double> HolderDimensionF { get; set; }
		public ValueEx<double> BarDiameter { get; set; }
		public ValueEx<string> CEATC { get; set; }
	}
}
