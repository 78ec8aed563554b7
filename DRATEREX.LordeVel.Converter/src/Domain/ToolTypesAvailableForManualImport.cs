/*
 * Lists the tool technology types offered for manual import and maps each one to its type and
 * display name through the injected lookup. The list is a public field and the method is virtual,
 * so the set can be changed per instance or in a subclass.
 */
using DRATEREX.EspritTool.Etl.EspritEnums;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DRATEREX.LordeVel.Converter.Domain
{
    public class ToolTypesAvailableForManualImport
    {
        /// <summary>
        /// Fixed set of types in display order. The mapping in GetToolTypesAvailableForManualImport
        /// follows this order, so adding or removing an entry here changes what that method yields.
        /// </summary>
        public readonly List<ToolTechnologyType> DefaultToolTypesAvailableForManualImport = new List<ToolTechnologyType>
        {
            ToolTechnologyType.Container, 
            ToolTechnologyType.Solid_Drill, 
            ToolTechnologyType.DrillPoint_Drill_, 
            ToolTechnologyType.Profile_Drill_Profile_,
            ToolTechnologyType.Profile_Drill_Face_,
            ToolTechnologyType.Profile_Drill_Rim_,
            ToolTechnologyType.Profile_Drill_Middle_,
            ToolTechnologyType.Profile_Drill_Internal_,
            ToolTechnologyType.Profile_Drill_External_, 
            ToolTechnologyType.Profile_Cs_Profile_, 
            ToolTechnologyType.Profile_Cs_Face_, 
            ToolTechnologyType.Profile_Cs_Rim_, 
            ToolTechnologyType.Profile_Cs_Middle_, 
            ToolTechnologyType.Profile_Cs_Internal_, 
            ToolTechnologyType.Profile_Cs_External_, 
            ToolTechnologyType.Weldsplatter, 
            ToolTechnologyType.Weldwire_Cutter, 
            ToolTechnologyType.Thickener_, 
            ToolTechnologyType.Countersinker_Reamer, 
            ToolTechnologyType.Combi_Drill, 
            ToolTechnologyType.Solid_Countersink, 
            ToolTechnologyType.Profile_Countersink, 
            ToolTechnologyType.Solid_Reamer, 
            ToolTechnologyType.Profile_Reamer, 
            ToolTechnologyType.Profile_Reamer_Profile_,
            ToolTechnologyType.Collet,
            ToolTechnologyType.Collet_Custom
        };
        /// <summary>
        /// Lookup that turns each technology type into its type and display name pair; it is given
        /// once in the constructor.
        /// </summary>
        private IEspritToolTypes _espritToolTypes;

        public ToolTypesAvailableForManualImport(IEspritToolTypes espritToolTypes)
        {
            _espritToolTypes = espritToolTypes;
        }

        public virtual IEnumerable<EspritToolType> GetToolTypesAvailableForManualImport()
        {
            // Deferred Select: the lookup runs each time the result is enumerated, and it sees any
            // changes made to the list before that enumeration.
            return DefaultToolTypesAvailableForManualImport.Select(toolType => _espritToolTypes.GetEspritToolType(toolType));
        }
    }
}
