/*
 * Face mill with one more value, IcDiameter. The first six arguments go unchanged to the FaceMill
 * constructor, and the last is stored here.
 */
using DRATEREX.EspritTool.PropertyDefaults;

namespace DRATEREX.EspritTool.IsoTools.ToolDtos
{
	public class PolygonFaceMill : FaceMill
	{
		public PolygonFaceMill(ValueEx<double> toolDiameter, ValueEx<double> orientationAngle, ValueEx<double> cuttingLength, ValueEx<int> numberOfInserts, ValueEx<double> shankDiameter, ValueEx<double> cornerRadius, ValueEx<double> icDiameter
			) : base(toolDiameter, orientationAngle, cuttingLength, numberOfInserts, shankDiameter, cornerRadius)
		{
			IcDiameter = icDiameter;
		}

		public ValueEx<double> IcDiameter { get; set; }
	}
}
