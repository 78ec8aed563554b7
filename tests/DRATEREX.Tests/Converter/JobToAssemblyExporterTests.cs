/*
 * Tests JobToAssemblyExporter.SendToEsprit, which converts job tools into ETL text and GDML files
 * and adds them to the document's tool assemblies. It raises OnProgress for each tool as the tool
 * moves through its statuses. When the document already holds a tool of the same name, the
 * exporter asks a ToolUpdateRequest whether to replace it or add a copy. Here that request is an
 * Answer, which returns a fixed result and records the names it was asked about. xUnit creates a
 * new instance of the class for each test, so each test starts with an empty document, but
 * repeated Send calls within one test add to the same document.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DRATEREX.LordeVel.Converter;
using DRATEREX.LordeVel.Converter.Assembly;
using DRATEREX.LordeVel.Converter.Domain;
using DRATEREX.LordeVel.Converter.Errors;
using DRATEREX.LordeVel.Converter.Gdml;
using DRATEREX.LordeVel.Converter.Settings;
using DRATEREX.LordeVel.Converter.UI;
using DRATEREX.LordeVel.Errors;
using DRATEREX.LordeVel.MiviNorReader;
using DRATEREX.LordeVel.MiviNorReader.Output;
using DRATEREX.MiviNorExtension.EspritAPI;
using Xunit;

namespace DRATEREX.Tests.Converter
{
    public class JobToAssemblyExporterTests
    {
        /// <summary>
        /// The user's answer in the copy-or-replace dialog.
        /// </summary>
        private class Answer : ToolUpdateRequest
        {
            /// <summary>
            /// This is the fixed result that Request returns; it may be null.
            /// </summary>
            private readonly ToolUpdateRequestResult _result;

            public Answer(ToolUpdateRequestResult result)
                : base(null)
            {
                _result = result;
            }

            public List<string> AskedFor { get; } = new List<string>();

            /// <summary>
            /// Records every name that the exporter asks about and ignores the dialog entirely.
            /// </summary>
            public override ToolUpdateRequestResult Request(IEnumerable<string> toolNames)
            {
                AskedFor.AddRange(toolNames);
                return _result;
            }
        }

        private readonly Esprit.Document _document = new Esprit.Document();
        private readonly string _folder = Path.GetDirectoryName(TestData.WriteJob("<job/>"));
        private readonly Job _job = TestData.LoadJob();
        private readonly ErrorAggregator _errors = new ErrorAggregator();

        private List<string> Send(ToolUpdateRequest toolUpdateRequest, params Tool[] tools)
        {
            // The GDML files go to _folder, and the per-assembly settings are read from
            // settings.xml in that folder.
            var exporter = new JobToAssemblyExporter(new EspritToolAssemblies(_document),
                new GdmlFilePathProvider(new Esprit.Configuration { GdmlFolder = _folder }), new EtlBuilder(), toolUpdateRequest);
            var progress = new List<string>();
            // Each progress entry is recorded as "tool id status", for example "1 Done".
            exporter.OnProgress += (o, e) => progress.Add(e.ToolId + " " + e.ExportStatus);
            exporter.SendToEsprit(_job, tools, new GdmlConverterFactory(new FaceMeshConverter()).CreateGdmlConverter(),
                new SettingsRepository(Path.Combine(_folder, "settings.xml")), _errors, shouldSelectToolAssembly: true, mountToolsOnFirstAvailable: false);
            return progress;
        }

        /// <summary>
        /// userValues maps CL codes to values that override the converted ones; for example, [103]
        /// = "24" puts "ToolDiameter; 103; 24;" into the ETL text.
        /// </summary>
        private static Tool Mill(Dictionary<int, string> userValues = null) => new Tool(1, "Shoulder mill assembly", ToolAssembly.UnitType.Metric, userValues);

        [Fact]
        public void SendToEsprit_PutsEachToolIntoTheDocument_AndReportsABrokenOne()
        {
            // The tools are handled in the order given. The drill fails and is reported with
            // status Error and one Error whose Data is its id, 2. The mill is still exported after
            // it.
            var progress = Send(new Answer(null), new Tool(2, "Drill assembly", ToolAssembly.UnitType.Metric), Mill(new Dictionary<int, string> { [103] = "24" }));

            Assert.Equal(new[] { "2 InProgress", "2 Error", "1 InProgress", "1 Done" }, progress);
            var error = Assert.Single(_errors.Errors, e => e.ErrorLevel == ErrorLevel.Error);
            Assert.Equal(2, error.Data);
            Assert.StartsWith("Could not import Tool Assembly: Drill assembly", error.Message);

            var toolAssembly = Assert.Single(_document.ToolAssemblies);
            Assert.Equal("Shoulder mill assembly", toolAssembly.Name);
            // The MiviNor assembly id is stored on the tool as the custom property
            // MiviNorAssemblyId.
            Assert.Equal("1", toolAssembly.Tool.CustomProperties.ValueByNameDefault("MiviNorAssemblyId", null));
            Assert.Contains("ToolDiameter; 103; 24;", toolAssembly.EtlText);
            Assert.True(toolAssembly.Selected);
            // The GDML file name is the tool name, an underscore, then the id.
            Assert.Equal(Path.Combine(_folder, "Shoulder mill assembly_1.gdml"), toolAssembly.GdmlFile);
            Assert.True(File.Exists(toolAssembly.GdmlFile));
        }

        [Theory]
        [InlineData(ToolUpdateRequestResult.ActionType.Replace, 1)]
        [InlineData(ToolUpdateRequestResult.ActionType.Duplicate, 2)]
        public void SendToEsprit_AsksWhatToDoWithAToolTheDocumentHolds(ToolUpdateRequestResult.ActionType action, int count)
        {
            // The first Send puts the mill into the document so that the second Send finds its
            // name there.
            Send(new Answer(null), Mill());
            var answer = new Answer(new ToolUpdateRequestResult
            {
                IsCancelled = false,
                ToolActions = new Dictionary<string, ToolUpdateRequestResult.ActionType> { ["Shoulder mill assembly"] = action }
            });

            // Replace keeps a single assembly, whereas Duplicate adds a second one under the same
            // name.
            Assert.Equal(new[] { "1 InProgress", "1 Done" }, Send(answer, Mill()));
            Assert.Equal(new[] { "Shoulder mill assembly" }, answer.AskedFor);
            Assert.Equal(count, _document.ToolAssemblies.Count);
        }

        [Fact]
        public void SendToEsprit_LeavesASkippedToolAndStopsWhenCancelled()
        {
            Send(new Answer(null), Mill());

            // A result that is not cancelled but holds no action for the name leaves the tool out
            // and reports no progress for it.
            Assert.Empty(Send(new Answer(new ToolUpdateRequestResult { IsCancelled = false }), Mill()));
            // Cancelling stops the whole send, so the drill, which is not yet in the document, is
            // not exported either.
            Assert.Empty(Send(new Answer(ToolUpdateRequestResult.CancelResult()), Mill(), new Tool(2, "Drill assembly", ToolAssembly.UnitType.Metric)));
            Assert.Equal(1, _document.ToolAssemblies.Count);
        }
    }
}
