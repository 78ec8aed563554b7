/*
 * Plain holder of face mill dimensions, each a ValueEx. The constructor takes all six values,
 * while the setters allow replacing any of them later. PolygonFaceMill extends it with IcDiameter.
 */
using DRATEREX.EspritTool.PropertyDefaults;

namespace DRATEREX.EspritTool.IsoTools.ToolDtos
{
    public class FaceMill
    {
	    /// <summary>
	    /// Arguments are stored exactly as passed, with no null or range checks.
	    /// </summary>
	    public FaceMill(ValueEx<double> toolDiameter, ValueEx<double> orientationAngle, ValueEx<double> cuttingLength, ValueEx<int> numberOfInserts, ValueEx<double> shankDiameter, ValueEx<double> cornerRadius)
	    {
		    ToolDiameter = toolDiameter;
		    OrientationAngle = orientationAngle;
		    CuttingLength = cuttingLength;
		    NumberOfInserts = numberOfInserts;
		    ShankDiameter = shankDiameter;
		    CornerRadius = cornerRadius;
	    }

	    public ValueEx<double> ToolDiameter { get; set; }
	    public ValueEx<double> OrientationAngle { get; set; }
	    public ValueEx<double> CuttingLength { get; set; }
	    public ValueEx<int> NumberOfInserts { get; set; }
	    public ValueEx<double> ShankDiameter { get; set; }
	    public ValueEx<double> CornerRadius { get; set; }
    }
}
