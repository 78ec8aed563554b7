/*
 * Tests the view models behind the job window and the feeds-and-speeds parser.
 * ToolAssemblyReportViewModel validates one assembly by building its ETL tool and GDML and then
 * lists each parameter with its value, sources and warnings. ToolAssemblyOptionsViewModel writes
 * each option change for an assembly id to settings.xml. A validation that reads the same file
 * later builds the tool that those options select. ToolAssemblyDataViewModel builds the tree of
 * tool items from the assembly structure and selects an item.
 */
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using DRATEREX.EspritTool;
using DRATEREX.EspritTool.Etl.EspritEnums;
using DRATEREX.LordeVel.Converter;
using DRATEREX.LordeVel.Converter.Domain;
using DRATEREX.LordeVel.Converter.Gdml;
using DRATEREX.LordeVel.Converter.Settings;
using DRATEREX.LordeVel.Converter.UI.ViewModels;
using DRATEREX.LordeVel.Errors;
using DRATEREX.LordeVel.MiviNorReader;
using DRATEREX.LordeVel.MiviNorReader.Output;
using DRATEREX.Tests.EspritTool;
using Xunit;

namespace DRATEREX.Tests.Converter
{
    public class JobWindowTests
    {
        /// <summary>
        /// Every read writes an empty job first and puts settings.xml in that job's folder.
        /// </summary>
        private static string SettingsFile => Path.Combine(Path.GetDirectoryName(TestData.WriteJob("<job/>")), "settings.xml");

        private static async Task<ToolAssemblyReportViewModel> Validate(ToolAssembly toolAssembly, ISettingsRepository settings = null)
        {
            // When no repository is passed, it uses a new one on a fresh settings file, so the
            // default import options apply.
            var report = new ToolAssemblyReportViewModel(new EtlBuilder(), new GdmlConverterFactory(new FaceMeshConverter()), settings ?? new SettingsRepository(SettingsFile));
            // Loading runs the whole validation without any cancellation.
            await report.LoadDataAsync(CancellationToken.None, toolAssembly);
            return report;
        }

        [Fact]
        public async Task Validation_ReportsTheParametersAndTheirIssues()
        {
            var report = await Validate(TestData.LoadJob().ToolAssemblies[0]);

            Assert.True(report.EtlToolLoaded);
            Assert.Empty(report.EtlErrors);
            Assert.Empty(report.GdmlErrors);
            var shank = report.ParameterInfos.Single(p => p.ClCode == ClCode.ShankDiameter.Code);
            // The shank diameter is 26, taken from DCX. The listed ISO parameters were not found,
            // DC is the alternative, and there is no error level.
            Assert.Equal(("26", "DCX", "DCON,BD,DCONMS,DMM,DF,BDX,DHUB", "DC", null), (shank.Value, shank.ParametersUsed, shank.ParametersNotFound, shank.ParametersAlternative, shank.ErrorLevel));
            var inserts = report.ParameterInfos.Single(p => p.ClCode == ClCode.NumberOfInserts.Code);
            Assert.Equal(ErrorLevel.Warning, inserts.ErrorLevel);
            // No tooth count was found, so 0 is used and the parameter gets a Warning.
            Assert.Equal("ISO Parameter \"ZNF,ZEFF,CICT,NOF\" not found. Used 0s default value for Number of teeth instead", inserts.Warnings);
            Assert.StartsWith("ISO Parameter \"EPSR\" not found. Alternative parameter",
                report.ParameterInfos.Single(p => p.ClCode == ClCode.DiamondAngle.Code).Warnings);
            // HasIssues is true even though EtlErrors and GdmlErrors are empty, because parameter
            // warnings also count as issues.
            Assert.True(report.HasIssues);
        }

        [Fact]
        public async Task Validation_ReportsEtlAndGdmlErrors_AndAnAssemblyThatCannotBeConverted()
        {
            // Tool 5 gives the two ETL warnings of the custom-mill fallback. Its GDML conversion
            // fails with a Fatal followed by an Error.
            var boringHead = await Validate(EtlConversionTests.LoadTool(5));
            Assert.Equal(new[] { ErrorLevel.Warning, ErrorLevel.Warning }, boringHead.EtlErrors.Select(e => e.ErrorLevel).ToArray());
            Assert.Equal(new[] { ErrorLevel.Fatal, ErrorLevel.Error }, boringHead.GdmlErrors.Select(e => e.ErrorLevel).ToArray());
            Assert.Equal("Conversion from McCloud to GDML failed: Boring head", boringHead.GdmlErrors.Last().Message);
            Assert.True(boringHead.HasGdmlErrors);
            Assert.True(boringHead.HasIssues);

            var job = new Job();
            job.LoadFromXML(TestData.WriteJob("<job><toolAssemblies><assembly id=\"9\" name=\"Empty\"/></toolAssemblies></job>"));
            // An assembly with no items builds no ETL tool, so there are no parameters and one
            // Error is logged.
            var empty = await Validate(job.ToolAssemblies[0]);
            Assert.False(empty.EtlToolLoaded);
            Assert.Empty(empty.ParameterInfos);
            Assert.Equal(ErrorLevel.Error, empty.EtlErrors.Single().ErrorLevel);
            Assert.True(empty.HasIssues);
        }

        [Fact]
        public async Task ImportOptions_AreSavedAndChooseTheToolThatTheNextValidationBuilds()
        {
            var file = SettingsFile;
            var toolTypes = new[] { new EspritToolType(ToolTechnologyType.Solid_Drill, "Drill"), new EspritToolType(ToolTechnologyType.Solid_Reamer, "Reamer") };
            // These options belong to assembly id 2 and write to the same file that the later
            // validations read.
            var options = new ToolAssemblyOptionsViewModel(2, new SettingsRepository(file), toolTypes);
            var drill = TestData.LoadJob().ToolAssemblies[1];
            // With the default options, the drill is built as its own type and has a tip angle.
            Assert.Contains((await Validate(drill, new SettingsRepository(file))).ParameterInfos, p => p.ClCode == ClCode.TipAngle.Code);

            options.ImportAsCustomTool = true;
            Assert.True(options.IsDifferentFromDefault);
            // The setter has already written the file, because a new repository on it reads
            // ImportAsCustom as true.
            Assert.True(new SettingsRepository(file).GetAssemblySetting(2).ImportAsCustom);
            var custom = await Validate(drill, new SettingsRepository(file));
            Assert.Contains(custom.ParameterInfos, p => p.ClCode == ClCode.ToolGeometry.Code);
            // The custom tool is described by its geometry, so the tip angle is gone.
            Assert.DoesNotContain(custom.ParameterInfos, p => p.ClCode == ClCode.TipAngle.Code);

            options.IsManualImport = true;
            options.SelectedManualImportToolType = toolTypes[1];
            var reopened = new ToolAssemblyOptionsViewModel(2, new SettingsRepository(file), toolTypes);
            // The stored type is resolved back to the same instance from toolTypes when the
            // options are reopened.
            Assert.Same(toolTypes[1], reopened.SelectedManualImportToolType);
            Assert.True(reopened.IsManualImport);
            var manual = await Validate(drill, new SettingsRepository(file));
            // A manual import of the reamer has only ToolId and Comment, in that order.
            Assert.Equal(new[] { ClCode.ToolId.Code, ClCode.Comment.Code }, manual.ParameterInfos.Select(p => p.ClCode).ToArray());

            options.ImportAsCustomTool = false;
            options.IsManualImport = false;
            // Turning both options off brings the settings back to the default.
            Assert.False(options.IsDifferentFromDefault);
        }

        [Fact]
        public void ToolItemTree_FollowsTheAssemblyStructure_AndSelectsTheTool()
        {
            var data = new ToolAssemblyDataViewModel(new ObservableCollection<ToolItemViewModel>());
            // The job is loaded in inches, so DC is converted: 25 mm divided by 25.4 is 0.98425,
            // which is shown as 0.9843 in.
            data.LoadDataFromJobAssembly(TestData.LoadJob(ToolAssembly.UnitType.Inch).ToolAssemblies[0]);

            var holder = data.ToolItemsHierarchy.Single();
            Assert.Equal("Shrink fit chuck", holder.Description);
            Assert.Equal("Square insert", holder.Children.Single().Children.Single().Description);
            // The root is the chuck, its child is selected, and the insert sits one level below
            // that child.
            Assert.Same(holder.Children.Single(), data.SelectedItem);
            var dc = data.SelectedItem.Parameters.First();
            Assert.Equal(("DC", "0.9843", "in"), (dc.Name, dc.Value, dc.Unit));

            var noStructure = new ToolAssemblyDataViewModel(new ObservableCollection<ToolItemViewModel>());
            noStructure.LoadDataFromJobAssembly(TestData.LoadJob().ToolAssemblies[1]);
            // Without an assembly structure the tree stays empty, but an item is still selected
            // and its values stay in millimetres.
            Assert.Empty(noStructure.ToolItemsHierarchy);
            Assert.Equal("Twist drill D8.5", noStructure.SelectedItem.Description);
            Assert.Equal(("8.5", "mm"), (noStructure.SelectedItem.Parameters.First().Value, noStructure.SelectedItem.Parameters.First().Unit));
        }

        [Fact]
        public void FeedsAndSpeedsResultGrid_BecomesATable()
        {
            new FeedsAndSpeedsHelper().GetFnSDataFromResultGridString(
                "MiviNorResultGrid,1|Property,Symbol,Value,Unit|Cutting speed,(vc),200,m/min|Feed per tooth,(fz),0.1,mm", out var table);
            Assert.Equal(new[] { "Property", "Symbol", "Value", "Unit" }, table.Columns.Cast<System.Data.DataColumn>().Select(c => c.ColumnName));
            Assert.Equal(new object[] { "Feed per tooth", "(fz)", "0.1", "mm" }, table.Rows[1].ItemArray);

            // Text that is not a result grid still gives a table, but one with no columns and no
            // rows.
            new FeedsAndSpeedsHelper().GetFnSDataFromResultGridString("Cutting speed 200 m/min", out var other);
            Assert.Equal(0, other.Columns.Count + other.Rows.Count);
        }
    }
}
