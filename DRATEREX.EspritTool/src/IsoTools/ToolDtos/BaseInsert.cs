/*
 * Holds the insert values shared by the turning, grooving and threading insert types. Each is a
 * ValueEx that can carry dependencies into the tool parameters.
 */
namespace DRATEREX.EspritTool.IsoTools.ToolDtos
{
    public class BaseInsert
    {
	    public PropertyDefaults.ValueEx<string> CatalogNumber { get; set; }
	    public PropertyDefaults.ValueEx<Etl.EspritEnums.InsertShape> InsertShape { get; set; }
	    public PropertyDefaults.ValueEx<double> ToolAngle { get; set; }
	    public PropertyDefaults.ValueEx<double> ToolNoseRadius { get; set; }
		public PropertyDefaults.ValueEx<double> InsertThickness { get; set; }
	}
}
