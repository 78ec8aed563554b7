using DRATEREX.EspritTool.PropertyDefaults;
using DRATEREX.LordeVel.MiviNorReader.Output;
using Math = System.Math;

namespace DRATEREX.EspritTool.IsoTools
{
    /// <summary>
    ///     Indexable dove tail (face mill) tool.
    /// </summary>
    public class IndexableDoveTail : IndexableEndMill
    {
        public IndexableDoveTail(ToolAssembly inToolAssembly) : base(inToolAssembly)
        {
        }

        /// <summary>
        ///     TOOL_ANGLE_DEG (KAPR,KAPR?): The angle at the cutting profile in degrees.
        /// </summary>
        public ValueEx<double> ToolAngleDeg
        {
            get
            {
                var angle = ToolProperties.GetDouble("KAPR", false);
                // An angle above 90 is replaced by its supplement, so KAPR 135 is used as 45.
                if (angle.Value > 90) angle = angle.Transform(a => 180.0 - a);
                return angle;
            }
        }

        /// <summary>
        ///     INNER_DIAMETER (DN,DN): The diameter at the lower end of the milling toll.
        /// </summary>
        public ValueEx<double> InnerDiameter
        {
            get
            {
                var d = ToolProperties.GetDouble("DN,DMM", false);
                // A directly found DN or DMM value wins.
                if (!d.UsedDefaultValueSubstitutions()) return d;

                var sd = ShankDiameter;

                // fall back to the shank diameter
                var deps = ValueDependencies.Merge(d.Dependencies.CloneNoSubstitutes(), sd.Dependencies);
                return new ValueEx<double>(sd.Value, deps);
            }
        }
    }
}
