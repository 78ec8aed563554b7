/*
 * Turning insert: the shared insert values plus relief angle, tolerance and cross-section enums,
 * tool diameter and edge length.
 */
using DRATEREX.EspritTool.PropertyDefaults;

namespace DRATEREX.EspritTool.IsoTools.ToolDtos
{
	public class TurningEspritInsert : BaseInsert
	{
		public ValueEx<Etl.EspritEnums.SideReliefAngle> SideReliefAngle { get; set; }
		public ValueEx<Etl.EspritEnums.InsertTolerance> InsertTolerance { get; set; }
		public ValueEx<Etl.EspritEnums.InsertCrossSection> InsertCrossSectionType { get; set; }
		public ValueEx<double> ToolDiameter { get; set; }
		public ValueEx<double> InsertEdgeLength { get; set; }
	}
}
