/*
 * Picks and instantiates the IsoTools class for a tool assembly. A custom import always yields a
 * CustomMill. Otherwise the main tool's MCType either names a concrete IsoToolBase class in this
 * namespace directly or, failing that, matches its first prefix in ToolFamilies. A missing main
 * tool, or an MCType that matches neither, is logged as an error and gives null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DRATEREX.EspritTool.Properties;
using DRATEREX.LordeVel.Errors;
using DRATEREX.LordeVel.MiviNorReader.Output;

namespace DRATEREX.EspritTool.IsoTools
{
    /// <summary>
    ///     Creates the IsoTools class that fits the main tool's MCType: the class of the same name, else the class of its family.
    /// </summary>
    public class IsoToolFactory
    {
        /// <summary>
        /// Order matters because the first prefix that matches wins: MILL_SEM_CORNER must stay
        /// before MILL_SEM_. A TURN_HOLDER_INTERNAL type becomes a boring bar, while TURN_HOLDER_
        /// types not listed above fall to TurningTool.
        /// </summary>
        private static readonly List<Tuple<string, Type>> ToolFamilies = new List<Tuple<string, Type>>
        {
            new("MILL_SEM_CORNER", typeof(CornerEndMill)),
            new("MILL_SEM_DOVETAIL", typeof(DoveTailMill)),
            new("MILL_SEM_GROOVING", typeof(GroovingMill)),
            new("MILL_SOLID_GROOVING", typeof(GroovingMill)),
            new("MILL_SEM_THREAD", typeof(GenericThreadMill)),
            new("MILL_SOLID_THREAD", typeof(GenericThreadMill)),
            new("MILL_SEM_", typeof(SolidEndMill)),
            new("MILL_SOLID_", typeof(SolidEndMill)),
            new("REAMER_", typeof(SolidReamer)),
            new("TAP_", typeof(GenericThread)),
            new("MILL_INDEX_CHAMFER", typeof(IndexableChamferMill)),
            new("MILL_INDEX_DOVETAIL", typeof(IndexableDoveTail)),
            new("MILL_INDEX_", typeof(IndexableEndMill)),
            new("DRILL_SOLID_", typeof(SolidDrill)),
            new("DRILL_INDEX_", typeof(IndexableDrill)),
            new("TURN_HOLDER_EXTERNAL_BORING_BAR", typeof(TurningToolBoringBar)),
            new("TURN_HOLDER_INTERNAL", typeof(TurningToolBoringBar)),
            new("TURN_HOLDER_BORING_BAR", typeof(TurningToolBoringBar)),
            new("TURN_HOLDER_PULL_BACK_BORING_BAR", typeof(TurningToolBoringBar)),
            new("TURN_HOLDER_SYSTEM_INTERNAL", typeof(TurningToolBoringBar)),
            new("TURN_HOLDER_", typeof(TurningTool))
        };

        private readonly IErrorLogger _errorLogger;

        public IsoToolFactory(IErrorLogger errorLogger)
        {
            _errorLogger = errorLogger;
        }

        public IsoToolBase CreateIsoTool(ToolAssembly toolAssembly, bool importAsCustomTool)
        {
            if (toolAssembly.MainTool == null)
            {
                _errorLogger.LogError(ErrorLevel.Error, Resources.ToolAssemblyHasNoMainTool);
                return null;
            }

            // A custom import does not need the MCType to be known.
            if (importAsCustomTool)
            {
                return new CustomMill(toolAssembly);
            }

            var toolType = GetToolType(toolAssembly.MainTool.MCType.ToString());
            if (toolType == null)
            {
                _errorLogger.LogError(ErrorLevel.Error,
                    string.Format(Resources.ToolTypeNotSupported1, toolAssembly.MainTool.MCType));
                return null;
            }

            // The chosen class must have a public constructor taking a ToolAssembly, or Activator
            // throws.
            return (IsoToolBase)Activator.CreateInstance(toolType, toolAssembly);
        }

        private static Type GetToolType(string mcType)
        {
            // An exact class name wins over the table. For example, if DRILL_SOLID_STEP is a
            // concrete IsoToolBase class here, an MCType of DRILL_SOLID_STEP gives that class
            // rather than SolidDrill.
            var toolType = typeof(IsoToolFactory).Assembly.GetType(typeof(IsoToolFactory).Namespace + "." + mcType);
            if (toolType != null && !toolType.IsAbstract && typeof(IsoToolBase).IsAssignableFrom(toolType))
            {
                return toolType;
            }

            return ToolFamilies.FirstOrDefault(family => mcType.StartsWith(family.Item1))?.Item2;
        }
    }
}
