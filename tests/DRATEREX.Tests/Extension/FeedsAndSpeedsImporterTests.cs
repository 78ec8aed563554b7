/*
 * Tests FeedsAndSpeedsImporter on a document whose tools are built from the test job's ETL text.
 * An operation's technology names its tool through the ToolId string and holds the parameters of
 * each pass, keyed by code. The importer finds the tool by that name and writes the tool's Vc and
 * fz into the chosen pass, in inch units when the document is inch. Each code it writes is
 * reported through DoModify.
 */
using System.Collections.Generic;
using DRATEREX.LordeVel.Converter;
using DRATEREX.LordeVel.Converter.Errors;
using DRATEREX.MiviNorExtension.FeedsAndSpeeds;
using EspritConstants;
using EspritTechnology;
using Xunit;

namespace DRATEREX.Tests.Extension
{
    public class FeedsAndSpeedsImporterTests
    {
        /// <summary>
        /// The add-in's side that the importer calls back: the document, its unit and the page refresh.
        /// </summary>
        private class Callback : IFeedsAndSpeedsCallback
        {
            public Esprit.Document EspritDocument { get; } = new Esprit.Document { SystemUnit = espUnitType.espUNITMETRIC };

            public List<int> Modified { get; } = new List<int>();

            public bool IsMetric() => EspritDocument.SystemUnit == espUnitType.espUNITMETRIC;

            public void DoModify(int clCode) => Modified.Add(clCode);
        }

        /// <summary>
        /// xUnit creates a new instance for each test, so every test starts with a fresh document,
        /// technology and modification list.
        /// </summary>
        private readonly Callback _callback = new Callback();
        private readonly Technology _operation = new Technology();

        public FeedsAndSpeedsImporterTests()
        {
            // The document holds the tools of the test job's two assemblies, imported from their ETL text.
            foreach (var toolAssembly in TestData.LoadJob().ToolAssemblies)
            {
                // Each assembly goes through EtlBuilder, and its ETL text is added to the
                // document, so the importer reads tools as they would be imported.
                _callback.EspritDocument.ToolAssemblies.Add(new EtlBuilder().BuildEtlTool(toolAssembly, false, new ErrorAggregator()).ToString(), null);
            }

            // ToolId names the shoulder mill. The codes are four parameters for each of three
            // passes, all set to 0.0 so that untouched values stay visible.
            _operation.Add("ToolId", 498, "Shoulder mill assembly");
            foreach (var code in new[] { 194, 418, 191, 416, 540, 541, 538, 539, 1709, 1713, 1708, 1712 })
            {
                _operation.Add("Code" + code, code, 0.0);
            }
        }

        private object[] Values(params int[] codes)
        {
            // Technology items are indexed by the code's text.
            return System.Array.ConvertAll(codes, code => _operation[code.ToString()].Value);
        }

        [Fact]
        public void UpdateFeedsAndSpeeds_FillsTheRoughPassFromTheToolsProperties()
        {
            new FeedsAndSpeedsImporter(_callback).UpdateFeedsAndSpeeds(_operation, 498, out var feeds, out var speed);

            // Only 418 and 416 change, taking the mill's Vc 200 and fz 0.1, and DoModify is called
            // in that order.
            Assert.Equal(new object[] { 0.0, 200.0, 0.0, 0.1 }, Values(194, 418, 191, 416));
            Assert.Equal(("0.1", "200"), (feeds, speed));
            Assert.Equal(new[] { 418, 416 }, _callback.Modified);
        }

        [Fact]
        public void UpdateFeedsAndSpeeds_WritesInchInAnInchDocument()
        {
            _callback.EspritDocument.SystemUnit = espUnitType.espUNITINCH;

            new FeedsAndSpeedsImporter(_callback).UpdateFeedsAndSpeeds(_operation, 498, out _, out _);

            // In an inch document, Vc is written as ft/min (200 / 0.3048 ≈ 656.17) and fz as
            // inches (0.1 / 25.4 ≈ 0.003937).
            Assert.Equal(200 / 0.3048, (double)_operation["418"].Value, 9);
            Assert.Equal(0.1 / 25.4, (double)_operation["416"].Value, 9);
        }

        [Fact]
        public void UpdateFeedsAndSpeeds_LeavesTheTechnologyWhenTheToolHasNoFeedsAndSpeeds()
        {
            var importer = new FeedsAndSpeedsImporter(_callback);

            // The drill has no feeds and speeds, and an unknown name finds no tool, so neither
            // call writes anything.
            _operation["ToolId"].Value = "Drill assembly";
            importer.UpdateFeedsAndSpeeds(_operation, 498, out var feeds, out var speed);
            _operation["ToolId"].Value = "No such tool";
            importer.UpdateFeedsAndSpeeds(_operation, 498, out _, out _);

            // Only the outputs of the drill call are kept, and both are null.
            Assert.Equal((null, null), (feeds, speed));
            Assert.Empty(_callback.Modified);
            Assert.All(Values(194, 418, 191, 416), v => Assert.Equal(0.0, v));
        }

        [Theory]
        [InlineData(FeedsAndSpeedsImporter.OperationPass.Rough, new[] { 194, 418, 191, 416 })]
        [InlineData(FeedsAndSpeedsImporter.OperationPass.WallFinish, new[] { 540, 541, 538, 539 })]
        [InlineData(FeedsAndSpeedsImporter.OperationPass.FloorFinish, new[] { 1709, 1713, 1708, 1712 })]
        public void UpdateFeedsAndSpeedsFromAPI_WritesTheGridIntoTheChosenPass(FeedsAndSpeedsImporter.OperationPass pass, int[] codes)
        {
            var grid = new Dictionary<string, double> { ["n"] = 3800, ["Vc"] = 120, ["Vf"] = 900, ["fz"] = 0.06, ["ap"] = 2 };

            new FeedsAndSpeedsImporter(_callback).UpdateFeedsAndSpeedsFromAPI(_operation, pass, grid);

            // n, Vc, Vf and fz land in the pass's four codes in that order; ap is written to none
            // of them.
            Assert.Equal(new object[] { 3800.0, 120.0, 900.0, 0.06 }, Values(codes));
            Assert.Equal(codes, _callback.Modified);
        }

        [Fact]
        public void GetPublisherOrderNumber_ReadsTheToolsMiviNorProperties()
        {
            var importer = new FeedsAndSpeedsImporter(_callback);

            // The publisher and order number match the MiviNor attributes in the mill's ETL.
            importer.GetPublisherOrderNumber(importer.GetTool(_operation, importer.RoughToolPropertyCode), out var publisher, out var orderNumber);

            Assert.Equal(("ACME", "M-200"), (publisher, orderNumber));
        }
    }
}
