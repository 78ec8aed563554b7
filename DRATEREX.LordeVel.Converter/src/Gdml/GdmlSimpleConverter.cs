/*
 * Builds a GDML tool assembly from a tool assembly's items. ConvertToGdml checks the output folder
 * and the assembly root. GetComponents then picks a model complexity for each item, converts its
 * model to a temporary face mesh and turns it into a component. ArrangeComponentsOnStation links
 * the components into a parent/child tree along the assembly connections before the file is saved.
 * Machine items and cartridges are placed by clamping and measure offsets. Other items get one
 * adapter transformation per connection coordinate system. Coordinate systems are read at a
 * primary complexity, fall back to the other complexity, and report problems through the shared
 * error logger.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Numerics;
using DRATEREX.EspritTool.Etl;
using DRATEREX.GdmlBuilder.Assembly;
using DRATEREX.LordeVel.Converter.Domain;
using DRATEREX.LordeVel.Errors;
using DRATEREX.LordeVel.Geometry;
using DRATEREX.LordeVel.MiviNorReader.Output;
using static DRATEREX.LordeVel.MiviNorReader.Output.Graphics;
using DRATEREX.LordeVel.MiviNorReader.Tools;
using DRATEREX.LordeVel.Utilities;

namespace DRATEREX.LordeVel.Converter.Gdml
{
    public class GdmlSimpleConverter
    {
        /// <summary>
        /// Uses a default coordinate-system comparer constructed with 0.005. It decides when the
        /// primary and fallback coordinate systems count as conflicting.
        /// </summary>
        public GdmlSimpleConverter(IErrorLogger errorLogger, IFaceMeshConverter faceMeshConverter) 
            : this(errorLogger, faceMeshConverter, new IgnoreRotationAxisEqualityComparer(0.005))
        {
        }
        
        public GdmlSimpleConverter(IErrorLogger errorLogger, IFaceMeshConverter faceMeshConverter, IEqualityComparer<CoordinateSystem> coordinateSystemEqualityComparer)
        {
            _faceMeshConverter = faceMeshConverter;
            _errorLogger = errorLogger;
            _coordinateSystemEqualityComparer = coordinateSystemEqualityComparer;
        }

        /// <summary>
        /// Toggles between the two complexities: any value other than RenderedModel maps to
        /// RenderedModel, and RenderedModel maps to AntiCollision.
        /// </summary>
        private EnumComplexity GetFallbackComplexity(EnumComplexity complexity)
        {
            return complexity != EnumComplexity.RenderedModel ? EnumComplexity.RenderedModel : EnumComplexity.AntiCollision;
        }

        /// <summary>
        /// Reads the coordinate system at both the requested and the fallback complexity. A valid
        /// primary is returned, with a warning if a fallback exists that the comparer finds
        /// different. An invalid or missing primary is replaced by a valid fallback, with a
        /// warning. If neither is usable, an error is logged and null is returned.
        /// </summary>
        private CoordinateSystem GetValidCoordinateSystem(ToolItem toolItem, CoordinateSystemType coordinateSystemType, EnumComplexity complexity, int toolAssemblyId)
        {
            var primaryResult = toolItem.GetReferenceItem(complexity, coordinateSystemType) as CoordinateSystem;
            
            var fallbackComplexity = GetFallbackComplexity(complexity);
            var fallbackResult = toolItem.GetReferenceItem(fallbackComplexity, coordinateSystemType) as CoordinateSystem;

            if (primaryResult == null || !primaryResult.IsValid())
            {
                if (fallbackResult != null && fallbackResult.IsValid())
                {
                    _errorLogger.LogError(ErrorLevel.Warning, string.Format(Properties.Resources.McCoordinateSystemInvalid, coordinateSystemType.ToString(), toolItem.UniqueId, complexity.ToString(), fallbackComplexity.ToString()), toolAssemblyId);
                    return fallbackResult;
                }
                
                _errorLogger.LogError(ErrorLevel.Error, string.Format(Properties.Resources.McCoordinateSystemsNotFound, coordinateSystemType.ToString(), toolItem.UniqueId), toolAssemblyId);
                return null;
            }
            else
            {
                if (fallbackResult != null && primaryResult != null && !_coordinateSystemEqualityComparer.Equals(fallbackResult, primaryResult))
                {
                    _errorLogger.LogError(ErrorLevel.Warning, string.Format(Properties.Resources.McConflictingCoordinateSystems, toolItem.UniqueId, coordinateSystemType.ToString()), toolAssemblyId);
                }
                return primaryResult;
            }
        }

        /// <summary>
        /// List variant without validity checks or logging: returns the primary list if it has any
        /// entries, otherwise the fallback list, which may itself be empty.
        /// </summary>
        private List<CoordinateSystem> GetCoordinateSystems(ToolItem toolItem, CoordinateSystemType coordinateSystemType, EnumComplexity complexity)
        {
            var primaryResult = toolItem.GetCoordinateSystems(complexity, coordinateSystemType);
            if (primaryResult.Count > 0)
            {
                return primaryResult;
            }
            var fallbackComplexity = GetFallbackComplexity(complexity);
            return toolItem.GetCoordinateSystems(fallbackComplexity, coordinateSystemType);
        }

        /// <summary>
        /// Places an adaptive item. The clamping offset is taken relative to its PCS, there is one
        /// FCS transformation per CSW connection measured from the working plane, and the measure
        /// offset stays at zero. Without a valid working plane, clamping stays zero and a single
        /// zero FCS transformation is used.
        /// </summary>
        private ComponentInfo CreateAdaptiveItemComponent(ComponentBuilder componentBuilder, ToolItem toolItem, string facemeshFilePath, EnumComplexity complexity, ToolAssembly toolAssembly)
        {
            Transformation clampingTransformation = Transformation.ZeroTransformation;
            List<Transformation> fcsTransformations = new List<Transformation>();
            Transformation measureOffsetTransformation = Transformation.ZeroTransformation;
            CoordinateSystem workingPlaneCS = GetValidCoordinateSystem(toolItem, CoordinateSystemType.EspritMCS, complexity, toolAssembly.ID);
            var cswCS = GetCoordinateSystems(toolItem, CoordinateSystemType.CSW, complexity);

            bool isNcdSpecialType = false;
            if (workingPlaneCS != null)
            {
                // A missing PCS becomes a default-constructed one, so GetClampingTransformation
                // always receives a coordinate system.
                CoordinateSystem pcs = GetValidCoordinateSystem(toolItem, CoordinateSystemType.EspritPCS, complexity, toolAssembly.ID) ?? new CoordinateSystem("PCS");
                clampingTransformation = GetClampingTransformation(toolItem, complexity, toolAssembly, pcs);
                
                // When both left and right CSW overrides exist, exactly two FCS transformations
                // are built from them and the listed CSW systems are ignored. The component is
                // flagged as the special type.
                if (toolItem.ESPRIT_CSW_Left_Override != null && toolItem.ESPRIT_CSW_Right_Override != null)
                {
                    fcsTransformations.Add(GetAdapterTransformation(workingPlaneCS, toolItem.ESPRIT_CSW_Left_Override));
                    fcsTransformations.Add(GetAdapterTransformation(workingPlaneCS, toolItem.ESPRIT_CSW_Right_Override));
                    isNcdSpecialType = true;
                }
                else if (cswCS.Count > 0)
                {
                    foreach (var cs in cswCS)
                    {
                        // Each CSW adds one identical transformation per AntiCollision connection
                        // that uses its name. For example, a CSW with 2 connections adds two
                        // entries, and one with 0 connections still adds one.
                        var connCount = toolAssembly.DetailedStructure.CountConnections(toolItem.Id, EnumComplexity.AntiCollision, cs.Name);
                        if (connCount == 0)
                        {
                            connCount = 1; // Assume there is at least one connection.
                        }
                        for (var i = 0; i < connCount; i++)
                        {
                            fcsTransformations.Add(GetAdapterTransformation(workingPlaneCS, cs));
                        }
                    }
                }
            }

            // Guarantees at least one FCS transformation, the zero one, when no working plane or
            // CSW produced any.
            if (fcsTransformations.Count == 0)
            {
                fcsTransformations.Add(Transformation.ZeroTransformation);
            }

            return componentBuilder.CreateHolderComponentFromFaceMesh(facemeshFilePath, clampingTransformation, fcsTransformations, 
                measureOffsetTransformation, toolItem.Id, toolItem.GetDisplayName(), toolItem.UniqueId, toolItem.Hand, isNcdSpecialType);
        }

        /// <summary>
        /// Offset is the CSW origin. The rotation is the angle and axis from the MCS to the CSW,
        /// with the radians converted to degrees (for example, π/2 becomes 90) and applied about
        /// the origin point.
        /// </summary>
        private Transformation GetAdapterTransformation(CoordinateSystem coordinateSystemMCS, CoordinateSystem coordinateSystemCSW)
        {
            var offsetVector = new XyzVector(coordinateSystemCSW.Origin);
            CoordinateSystem.CalculateRotation(coordinateSystemMCS, coordinateSystemCSW, out var theta, out var rotateAroundAxis);
            double rotateAroundAxisDegrees = theta * 180 / Math.PI;
            return new Transformation(offsetVector, XyzPoint.Origin, rotateAroundAxis, rotateAroundAxisDegrees);
        }

        /// <summary>
        /// Priority: the item's MCS override, then a valid EspritMCS coordinate system, then the
        /// PCS passed in.
        /// </summary>
        private CoordinateSystem GetESPRIT_MCS_CS(ToolItem toolItem, EnumComplexity complexity, int toolAssemblyId, CoordinateSystem coordinateSystemPCS)
        {
            CoordinateSystem espritMCS = coordinateSystemPCS;
            if (toolItem.ESPRIT_MCS_Override != null)
            {
                espritMCS = toolItem.ESPRIT_MCS_Override;
            }
            else
            {
                var workingPlaneCS = GetValidCoordinateSystem(toolItem, CoordinateSystemType.EspritMCS, complexity, toolAssemblyId);
                if (workingPlaneCS != null)
                {
                    espritMCS = workingPlaneCS;
                }
            }
            return espritMCS;
        }
        
        /// <summary>
        /// Same priority as the MCS lookup, applied to the PCS: override, then a valid EspritPCS,
        /// then the PCS passed in.
        /// </summary>
        private CoordinateSystem GetESPRIT_PCS_CS(ToolItem toolItem, EnumComplexity complexity, int toolAssemblyId, CoordinateSystem coordinateSystemPCS)
        {
            CoordinateSystem espritPCS = coordinateSystemPCS;
            if (toolItem.ESPRIT_PCS_Override != null)
            {
                espritPCS = toolItem.ESPRIT_PCS_Override;
            }
            else
            {
                var workingPlaneCS = GetValidCoordinateSystem(toolItem, CoordinateSystemType.EspritPCS, complexity, toolAssemblyId);
                if (workingPlaneCS != null)
                {
                    espritPCS = workingPlaneCS;
                }
            }
            return espritPCS;
        }

        /// <summary>
        /// Places a machine item or cartridge. Only turn holders get a clamping transformation from
        /// their PCS and MCS, and the FCS list is always the single zero transformation. If this
        /// item is the assembly's main tool and an ETL tool is given, the ETL tool is attached as a
        /// child component.
        /// </summary>
        private ComponentInfo CreateToolItemComponent(ComponentBuilder componentBuilder, ToolItem toolItem, EtlTool etlTool, string facemeshFilePath, EnumComplexity complexity, ToolAssembly toolAssembly)
        {
            Transformation clampingTransformation = Transformation.ZeroTransformation;
            List<Transformation> fcsTransformations = new List<Transformation>();
            CoordinateSystem pcs = GetValidCoordinateSystem(toolItem, CoordinateSystemType.EspritPCS, complexity, toolAssembly.ID) ?? new CoordinateSystem("PCS");
            Transformation measureOffsetTransformation;

            // Turn holders are recognised by the MC type's enum name starting with this prefix.
            // Every other type keeps a zero clamping transformation.
            if (toolItem.MCType.ToString().StartsWith("TURN_HOLDER_"))
            {
                var workingPlanePCS = GetValidCoordinateSystem(toolItem, CoordinateSystemType.EspritPCS, complexity, toolAssembly.ID);
                if (workingPlanePCS != null)
                {
                    CoordinateSystem espritMCS = GetESPRIT_MCS_CS(toolItem, complexity, toolAssembly.ID, workingPlanePCS);
                    CoordinateSystem espritPCS = GetESPRIT_PCS_CS(toolItem, complexity, toolAssembly.ID, workingPlanePCS);
                    
                    if (espritMCS != null && espritPCS != null)
                    {
                        pcs = espritPCS;
                        // The inverse of the PCS matrix, taken in metric units, supplies the
                        // translation (M14, M24, M34). The rotation comes from the working-plane
                        // PCS to the chosen MCS.
                        Matrix4x4.Invert(espritPCS.GetMatrixUVW((int)ToolAssembly.UnitType.Metric), out var invertedMatrix);
                        var offsetVector = new XyzVector(invertedMatrix.M14, invertedMatrix.M24, invertedMatrix.M34);
                        CoordinateSystem.CalculateRotation(workingPlanePCS, espritMCS, out var theta, out var rotateAroundAxis);
                        double rotateAroundAxisDegrees = theta * 180 / Math.PI;
                        clampingTransformation = new Transformation(offsetVector, XyzPoint.Origin, rotateAroundAxis, rotateAroundAxisDegrees);
                    }
                }
            }

            if (fcsTransformations.Count == 0)
            {
                fcsTransformations.Add(Transformation.ZeroTransformation);
            }

            // Computed after pcs may have been replaced by the turn-holder PCS, so the offset is
            // measured against that PCS.
            measureOffsetTransformation = GetClampingTransformation(toolItem, complexity, toolAssembly, pcs);

            var componentDisplayName = toolItem.Description;
            // Only an empty description is replaced by UniqueId.
            if (componentDisplayName == "") componentDisplayName = toolItem.UniqueId;
            
            var holderComponent = componentBuilder.CreateHolderComponentFromFaceMesh(facemeshFilePath, measureOffsetTransformation, 
                fcsTransformations, clampingTransformation, toolItem.Id, componentDisplayName, toolItem.UniqueId, toolItem.Hand, false);

            // Reference comparison: only the item object that is the assembly's main tool gets the
            // ETL tool node.
            if (toolItem == toolAssembly.MainTool && etlTool != null)
            {
                var toolNode = ComponentBuilder.CreateToolComponentFromEtl(etlTool.ToString(""),
                    toolAssembly.ID, toolItem.Description, toolItem.Hand);
                toolNode.Parent = holderComponent;
            }

            return holderComponent;
        }

        /// <summary>
        /// The offset is the first MCS found for the item minus the PCS origin, and it is returned
        /// negated. For example, an MCS at (0,0,100) and a PCS at (0,0,20) give (0,0,80) and a
        /// transformation of (0,0,-80). If no MCS is found, the result is zero.
        /// </summary>
        private Transformation GetClampingTransformation(ToolItem toolItem, EnumComplexity complexity, ToolAssembly toolAssembly, CoordinateSystem PCS)
        {
            var transformationOffset = new XyzVector(0, 0, 0);
            
            if (PCS == null)
            {
                PCS = new CoordinateSystem("PCS");
            }
            
            var mcs = new CoordinateSystem("MCS");
            var finder = new MCSFinder(toolAssembly.DetailedStructure);
            var toolId = toolItem.Id;
            var result = finder.FindMCS(toolId, complexity);
            if (result.Count > 0)
            {
                var mcsItem = result[0];
                var offsetX = mcsItem.Origin.X - PCS.Origin.X;
                var offsetY = mcsItem.Origin.Y - PCS.Origin.Y;
                var offsetZ = mcsItem.Origin.Z - PCS.Origin.Z;
                transformationOffset = new XyzVector(offsetX, offsetY, offsetZ);
            }

            return new Transformation(-transformationOffset);
        }

        /// <summary>
        /// Machine-group items and cartridges take the tool-item path; all other items take the
        /// adaptive path.
        /// </summary>
        private ComponentInfo CreateComponent(ComponentBuilder componentBuilder, ToolItem toolItem, EtlTool etlTool, string facemeshFilePath, EnumComplexity complexity, ToolAssembly toolAssembly)
        {
            if (toolItem.ProductGroup == ProductGroupType.Machine || toolItem.IsCartridge)
            {
                return CreateToolItemComponent(componentBuilder, toolItem, etlTool, facemeshFilePath, complexity, toolAssembly);
            }
            else
            {
                return CreateAdaptiveItemComponent(componentBuilder, toolItem, facemeshFilePath, complexity, toolAssembly);
            }
        }

        /// <summary>
        /// Lazy iterator: each item's model is found, converted and built only when the caller
        /// advances, so exceptions surface during enumeration.
        /// </summary>
        private IEnumerable<ComponentInfo> GetComponents(ToolAssembly toolAssembly, EtlTool etlTool, string outputGdmlFolder)
        {
            var componentBuilder = new ComponentBuilder(outputGdmlFolder);
            
            // Post-screen interference items produce no component, so connections that reference
            // them are skipped later.
            foreach (var toolItem in toolAssembly.ToolItems.Where(x => x.ProductGroup != ProductGroupType.PostScreenInterference))
            {
                EnumComplexity complexity = EnumComplexity.RenderedModel;
                // Reset for every item, because the fallback below can change it for a single
                // item. An assembly whose main tool has "TURN_" in its MC type starts at
                // AntiCollision.
                if (toolAssembly.MainTool != null && toolAssembly.MainTool.MCType.ToString().Contains("TURN_"))
                {
                    complexity = EnumComplexity.AntiCollision;
                }

                var modelPath = toolItem.GetModelFullPath(complexity, EnumModelFormat.FCT);
                // If no model exists for this complexity, try the fallback complexity instead.
                if (string.IsNullOrEmpty(modelPath))
                {
                    complexity = GetFallbackComplexity(complexity);
                    // A warning is logged only when the fallback is AntiCollision, meaning the
                    // rendered model was missing. Falling back from AntiCollision to RenderedModel
                    // is silent.
                    if (complexity == EnumComplexity.AntiCollision)
                    {
                        _errorLogger.LogError(ErrorLevel.Warning,
                            string.Format(Properties.Resources.McAnticollisionModelNotFound, toolItem.UniqueId, complexity.ToString()), toolAssembly.ID);
                    }
                    modelPath = toolItem.GetModelFullPath(complexity, EnumModelFormat.FCT);
                    if (string.IsNullOrEmpty(modelPath))
                    {
                        throw new Exception(string.Format(Properties.Resources.McGraphicModelsNotFound, toolItem.UniqueId, toolAssembly.Name));
                    }
                }
                
                // Disposed when the iterator moves on or finishes, so the face mesh file exists
                // while CreateComponent runs.
                using var tempFaceMeshFile = new TempFile();
                if (!_faceMeshConverter.Convert(modelPath, tempFaceMeshFile.FilePath))
                {
                    throw new Exception(string.Format(Properties.Resources.McFaceMeshConversionFailed, toolItem.UniqueId, toolAssembly.Name));
                }

                yield return CreateComponent(componentBuilder, toolItem, etlTool, tempFaceMeshFile.FilePath, complexity, toolAssembly);
            }
        }

        private StationInfo ArrangeComponentsOnStation(IEnumerable<ComponentInfo> components, AssemblyStructure assemblyStructure)
        {
            var items = components.ToList();
            // SingleOrDefault throws if more than one component has the root id. A missing root
            // throws as well, and ConvertToGdml catches both.
            var rootComponent = items.SingleOrDefault(x => x.Id == assemblyStructure.Root) ?? 
                                throw new Exception(Properties.Resources.McAssemblyStructureContainsNoRootNode);
            foreach (var connection in assemblyStructure.Connections)
            {
                // Connections whose parent or child component was not built are ignored, leaving
                // that child without this parent.
                var parent = items.SingleOrDefault(x => x.Id == connection.MachineSide);
                var child = items.SingleOrDefault(x => x.Id == connection.WorkpieceSide);
                if (parent != null && child != null)
                {
                    child.Parent = parent;
                }
            }

            return new StationInfo(rootComponent, 0, 0);
        }

        /// <summary>
        /// Converts Esprit tool to GDML.
        /// </summary>
        /// <param name="gdmlOutputFileName">GDML output file name</param>
        /// <param name="toolAssembly">Tool assembly</param>
        /// <param name="etlTool">Esprit tool</param>
        /// <returns>True, if conversion was successful.</returns>
        public bool ConvertToGdml(string gdmlOutputFileName, ToolAssembly toolAssembly, EtlTool etlTool)
        {
            // Path.GetDirectoryName returns null for a root path or null input, which is rejected
            // here.
            string outputGdmlFolder = Path.GetDirectoryName(gdmlOutputFileName);

            if (outputGdmlFolder == null)
            {
                _errorLogger.LogError(ErrorLevel.Error, "Incorrect gdml file name", null);
                return false;
            }

            AssemblyStructure assemblyStructure = toolAssembly.AssemblyStructure;
            // A missing root is reported as fatal and returns false before any model is converted.
            if (assemblyStructure.Root == null)
            {
                _errorLogger.LogError(ErrorLevel.Fatal, string.Format(Properties.Resources.McAssemblyStructureInvalid, toolAssembly.Name), toolAssembly.ID);
                return false;
            }
            
            try
            {
                // ToList forces the lazy component enumeration inside the try, so model and
                // conversion exceptions are caught below.
                var allComponents = GetComponents(toolAssembly, etlTool, outputGdmlFolder).ToList();
                
                //Arrange Station
                StationInfo stationInfo = ArrangeComponentsOnStation(allComponents, assemblyStructure);

                //gdml assembly
                var assemblyGdml = new AssemblyGdml("Tool", "1.1");
                assemblyGdml.AddStation(stationInfo);
                assemblyGdml.Save(gdmlOutputFileName);
                return true;
            }
            catch (Exception e)
            {
                // Only the exception message is logged, with no assembly id, and the method
                // reports failure.
                _errorLogger.LogError(ErrorLevel.Fatal, e.Message, null);
                return false;
            }
        }

        /// <summary>
        /// Shared by every component step for warnings and errors; the assembly id is passed in
        /// each call.
        /// </summary>
        private readonly IErrorLogger _errorLogger;
        /// <summary>
        /// Converts each item's model file to the temporary face mesh. A false result makes
        /// GetComponents throw.
        /// </summary>
        private readonly IFaceMeshConverter _faceMeshConverter;
        /// <summary>
        /// Decides when the primary and fallback coordinate systems count as conflicting in
        /// GetValidCoordinateSystem.
        /// </summary>
        private readonly IEqualityComparer<CoordinateSystem> _coordinateSystemEqualityComparer;
    }
}
