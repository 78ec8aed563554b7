using System;
using DRATEREX.EspritTool.PropertyDefaults;
using DRATEREX.LordeVel.MiviNorReader.Output;
using DRATEREX.LordeVel.Utilities;
using Math = System.Math;

namespace DRATEREX.EspritTool.IsoTools
{
    /// <summary>
    ///     Indexable - replaceable - cutting drill. Center, step and regular drills.
    /// </summary>
    public class IndexableDrill : Drill
    {
        /// <summary>
        /// DepthOfCutMaximum searches the item's keys before the insert's INSL. CuttingDiameter
        /// searches the insert before the item.
        /// </summary>
        public IndexableDrill(ToolAssembly inToolAssembly) : base(inToolAssembly)
        {
        }

        /// <summary>
        ///     CUTTING_DIAMETER (DC,DC): The largest tool diameter over the whole cutting edge length.
        /// </summary>
        public override ValueEx<double> CuttingDiameter
        {
            // A DC on the tool's own measurements wins. Only without it are the insert and then
            // the item consulted.
            get
            {
                // if defined by the tool
                if (MeasurementProperties.Contains("DC"))
                    return MeasurementProperties.GetDouble("DC", false);
                // else if defined by the insert
                return GetInsertThenItemDoublePropertyEx("CDI,DC,DCN,DCX", "DC,DCN,DCX");
            }
        }

        /// <summary>
        ///     CUTTING_DEPTH_MAXIMUM (LUX/APMX): The maximum cutting depth of the insert.
        /// </summary>
        public override ValueEx<double> DepthOfCutMaximum =>
            GetItemThenInsertDoublePropertyEx("APMX,LUX,LU,LCF", "INSL");
    }
}
