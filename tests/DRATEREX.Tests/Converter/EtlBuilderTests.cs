/*
 * Tests that EtlBuilder and CloudAssemblyToEtlConverter turn MiviNor tool assemblies from the job
 * test data into EtlTool objects. The tests check the tool name, the type and the parameters that
 * come out. They also check the warnings and errors that the conversion collects in an
 * ErrorAggregator. Each test creates its own aggregator, so the error list holds only the messages
 * from that test.
 */
using System.Linq;
using DRATEREX.EspritTool;
using DRATEREX.EspritTool.Etl;
using DRATEREX.EspritTool.Etl.EspritEnums;
using DRATEREX.LordeVel.Converter;
using DRATEREX.LordeVel.Converter.Assembly;
using DRATEREX.LordeVel.Converter.Errors;
using DRATEREX.LordeVel.Converter.Settings;
using DRATEREX.LordeVel.Errors;
using DRATEREX.LordeVel.MiviNorReader.Output;
using DRATEREX.Tests.EspritTool;
using Xunit;

namespace DRATEREX.Tests.Converter
{
    public class EtlBuilderTests
    {
        [Fact]
        public void BuildEtlTool_ConvertsASupportedTool()
        {
            var errors = new ErrorAggregator();

            // Assembly 0 of the test job converts without any message, and its diameter comes
            // through as 25 in ToolDiameter.
            var etlTool = new EtlBuilder().BuildEtlTool(TestData.LoadJob().ToolAssemblies[0], false, errors);

            Assert.Empty(errors.Errors);
            Assert.Equal("Shoulder mill assembly", etlTool.ToolName);
            Assert.Contains(etlTool.Parameters, p => p.ClCode == ClCode.ToolDiameter && p.DecimalValue == 25);
        }

        [Fact]
        public void BuildEtlTool_FallsBackToACustomMillWithWarnings()
        {
            var errors = new ErrorAggregator();

            // Tool 5 cannot be built as its own type, so the builder still returns a tool, with
            // geometry, after logging two warnings; the last warning names the custom-mill
            // fallback.
            var etlTool = new EtlBuilder().BuildEtlTool(EtlConversionTests.LoadTool(5), false, errors);

            Assert.NotNull(etlTool.ToolGeometry);
            Assert.Equal(new[] { ErrorLevel.Warning, ErrorLevel.Warning }, errors.Errors.Select(e => e.ErrorLevel).ToArray());
            Assert.Equal("Converting To Custom Mill", errors.Errors.Last().Message);
        }

        [Fact]
        public void BuildDefaultEtlTool_BuildsTheManualType()
        {
            // The type comes from the argument and not from the assembly, while the name still
            // comes from assembly 1.
            var etlTool = new EtlBuilder().BuildDefaultEtlTool(TestData.LoadJob().ToolAssemblies[1], ToolTechnologyType.Solid_Reamer,
                new ErrorAggregator(), ToolAssembly.UnitType.Inch);

            Assert.Equal(ToolTechnologyType.Solid_Reamer, etlTool.ToolTechnologyType);
            Assert.Equal("Drill assembly", etlTool.ToolName);
        }

        [Fact]
        public void ManualImportWithoutAKnownToolType_LogsItsError()
        {
            var converter = new CloudAssemblyToEtlConverter(new EtlBuilder());
            var toolAssembly = TestData.LoadJob().ToolAssemblies[1];
            var errors = new ErrorAggregator();

            // With the manual-import settings, a missing type name and an unknown name each make
            // the build return null and log one error; both errors carry 2 as Data.
            Assert.Null(converter.BuildEtlTool(toolAssembly, new ToolAssemblySettings(2, false, true, null), errors, ToolAssembly.UnitType.Metric));
            Assert.Null(converter.BuildEtlTool(toolAssembly, new ToolAssemblySettings(2, false, true, "Spoon"), errors, ToolAssembly.UnitType.Metric));
            Assert.Equal(new[] { "Could Not Import In Manual Mode: Tool Type Is Not Specified", "Could Not Import In Manual Mode: Unknown Tool Type" },
                errors.Errors.Select(e => e.Message));
            Assert.All(errors.Errors, e => Assert.Equal(2, e.Data));

            // The lower-case "solid_reamer" still resolves to Solid_Reamer, so the type-name match
            // ignores case.
            var reamer = converter.BuildEtlTool(toolAssembly, new ToolAssemblySettings(2, false, true, "solid_reamer"), errors, ToolAssembly.UnitType.Metric);
            Assert.Equal(ToolTechnologyType.Solid_Reamer, reamer.ToolTechnologyType);
        }
    }
}
