/*
 * Checks tool conversion from start to finish. A job XML is loaded and one assembly is picked.
 * IsoToolFactory turns it into an ISO tool, IsoToEtlConverter turns that into an EtlTool, and the
 * tool's ETL text is compared line by line. Both steps log into one ErrorList, so a test can
 * assert that a conversion logged nothing or can compare the exact messages. ToolRulesTests reuses
 * Convert, LoadTool and ErrorList through a static import.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DRATEREX.EspritTool;
using DRATEREX.EspritTool.Etl;
using DRATEREX.EspritTool.IsoTools;
using DRATEREX.LordeVel.Errors;
using DRATEREX.LordeVel.MiviNorReader;
using DRATEREX.LordeVel.MiviNorReader.Output;
using Xunit;

namespace DRATEREX.Tests.EspritTool
{
    /// <summary>
    /// Converts the test jobs' assemblies the way EtlBuilder does: IsoToolFactory, IsoToEtlConverter, EtlTool.ToString.
    /// </summary>
    public class EtlConversionTests
    {
        /// <summary>
        /// Records each logged message as "level: message", so a whole log can be compared with one
        /// string array; the data argument is dropped.
        /// </summary>
        internal class ErrorList : List<string>, IErrorLogger
        {
            public void LogError(ErrorLevel errorLevel, string message, object data = null)
            {
                Add(errorLevel + ": " + message);
            }
        }

        /// <summary>
        /// Loads the whole job file in the given unit and returns the one assembly with that id;
        /// Single throws if the id is missing or appears twice.
        /// </summary>
        internal static ToolAssembly LoadTool(int id, ToolAssembly.UnitType unit = ToolAssembly.UnitType.Metric, string file = "Tools.xml")
        {
            var job = new Job();
            job.LoadFromXML(TestData.PathOf("job", file), unit);
            return job.ToolAssemblies.Single(a => a.ID == id);
        }

        /// <summary>
        /// Returns null when the factory builds no ISO tool, as for an unsupported type without the
        /// custom option. Order numbers and feeds and speeds are requested for the comment, which
        /// is why the expected ETL holds the Publisher, EDPs and CF_CONST lines.
        /// </summary>
        internal static EtlTool Convert(ToolAssembly toolAssembly, ErrorList errors, bool importAsCustomTool = false)
        {
            var isoTool = new IsoToolFactory(errors).CreateIsoTool(toolAssembly, importAsCustomTool);
            if (isoTool == null)
                return null;

            return new IsoToEtlConverter(includeOrderNumbersInComments: true, includeFeedsAndSpeedsInfoInComments: true, errors)
                .Convert(isoTool, toolAssembly.DocumentUnit);
        }

        private static string[] Lines(EtlTool etlTool)
        {
            // ToString ends with a newline, so the last element is an empty string; the full
            // listing in the mill test ends with "" for that reason.
            return etlTool.ToString().Split(new[] { Environment.NewLine }, StringSplitOptions.None);
        }

        /// <summary>
        /// The expected lines stand in the ETL text in this order (indentation aside).
        /// </summary>
        private static void AssertHasLines(EtlTool etlTool, params string[] expected)
        {
            // Lines are trimmed, so the expected lines are written without indentation.
            var lines = Lines(etlTool).Select(l => l.Trim()).ToList();
            var index = 0;
            foreach (var line in expected)
            {
                // Each search starts after the previous match. The expected lines must therefore
                // appear in this order, other lines may sit between them, and a line expected
                // twice needs two occurrences.
                var found = lines.IndexOf(line, index);
                Assert.True(found >= 0, $"'{line}' not found after line {index} in:{Environment.NewLine}{etlTool}");
                index = found + 1;
            }
        }

        [Fact]
        public void IndexableMill_BecomesAFaceMillWithItsInsert()
        {
            var errors = new ErrorList();

            // This is the first assembly of the default test job, the shoulder mill. The whole ETL
            // text is compared, so any added, removed or reordered line fails the test.
            var etlTool = Convert(TestData.LoadJob().ToolAssemblies[0], errors);

            Assert.Empty(errors);
            Assert.Equal(new[]
            {
                "BEGIN_OPERATION; 34; Shoulder mill assembly; 0;",
                "   BEGIN_VERSION;",
                "      MAJOR_VERSION; 1;",
                "      MINOR_VERSION; 0;",
                "   END_VERSION;",
                "   ToolId; 498; ;",
                "   BEGIN_STRING; 498; ;",
                "      :Shoulder mill assembly",
                "   END_STRING;",
                "   ToolUnit; 813; 71;",
                "   OverallLength; 852; 150;",
                "   ToolDiameter; 103; 25;",
                "   ShankDiameter; 851; 26;",
                "   ToolLength; 105; 50;",
                "   CuttingLength; 853; 9.525;",
                "   NumberOfInserts; 111; 0;",
                "   UpperDiameter; 2528; 26;",
                "   CornerRadius; 2538; 0.8;",
                "   IcDiameter; 2537; 9.525;",
                "   InsertThickness; 815; 3.97;",
                "   DiamondAngle; 2542; 90;",
                "   OrientationAngle; 2544; 0;",
                "   Comment; 7; ;",
                "   BEGIN_STRING; 7; ;",
                "      :Publisher: ACME",
                "      :Components: SF-HSK63-25, SM25-3, SPMT09",
                "      :EDPs: H-100, M-200, I-300",
                "      :",
                "      :CF_CONST_COMMENT",
                "      :CF_CONST_AP (ap): 5 mm",
                "      :CF_CONST_FZ (fz): 0.1 mm",
                "      :CF_CONST_VC (Vc): 200 m/min",
                "   END_STRING;",
                "   BEGIN_ATTRIBUTES;",
                "      ap; CF_CONST_AP (mm); 80; String; 5; (null);",
                "      fz; CF_CONST_FZ (mm); 80; String; 0.1; (null);",
                "      Vc; CF_CONST_VC (m/min); 80; String; 200; (null);",
                "      MiviNorAssemblyId; MiviNorAssemblyId; 80; String; 1; (null);",
                "      MiviNorPublisher; MiviNorPublisher; 80; String; ACME; (null);",
                "      MiviNorOrderNumber; MiviNorOrderNumber; 80; String; M-200; (null);",
                "      MiviNorItemPublishers; MiviNorItemPublishers; 80; String; ACME, ACME, ACME; (null);",
                "      MiviNorItemOrderNumbers; MiviNorItemOrderNumbers; 80; String; H-100, M-200, I-300; (null);",
                "      END_ATTRIBUTES;",
                "   END_OPERATION;",
                ""
            }, Lines(etlTool));
        }

        [Fact]
        public void SolidEndMill_WithACornerRadius_BecomesABullNoseMillInInch()
        {
            var errors = new ErrorList();

            // Assembly 3 is read in inch, and lengths are the millimetre values divided by 25.4:
            // 10 mm gives 0.3937. The Vc comment line is 120 m/min / 0.3048 = 393.7 ft/min, but
            // the Vc attribute keeps the metric 120. The speed 3820 matches 1000 × 120 / (π × 10)
            // ≈ 3819.7, rounded.
            var etlTool = Convert(LoadTool(3, ToolAssembly.UnitType.Inch), errors);

            Assert.Empty(errors);
            AssertHasLines(etlTool,
                "BEGIN_OPERATION; 29; End mill D10; 0;",
                "ToolUnit; 813; 70;",
                "OverallLength; 852; 2.8346;",
                "ToolDiameter; 103; 0.3937;",
                "ShankDiameter; 851; 0.3937;",
                "ToolLength; 105; 2.8346;",
                "CuttingLength; 853; 0.8661;",
                "NumberOfFlutes; 111; 4;",
                "ToolRadius; 370; 0.0394;",
                ":Components: EM10R1",
                ":CF_CONST_VC (Vc): 393.7 ft/min",
                ":CF_CONST_N (n): 3820 1/min",
                "Vc; CF_CONST_VC (m/min); 80; String; 120; (null);",
                "MiviNorAssemblyId; MiviNorAssemblyId; 80; String; 3; (null);");
        }

        [Fact]
        public void SolidDrill_GetsItsPointAngleAndComputedPointLength()
        {
            var errors = new ErrorList();

            // The tip length matches the radius over the tangent of half the point angle: 4.25 /
            // tan 70° ≈ 1.5469. The tool length is the overall length plus that tip: 112 + 1.5469.
            var etlTool = Convert(TestData.LoadJob().ToolAssemblies[1], errors);

            Assert.Empty(errors);
            AssertHasLines(etlTool,
                "BEGIN_OPERATION; 1; Drill assembly; 0;",
                "ToolUnit; 813; 71;",
                "OverallLength; 852; 112;",
                "ToolDiameter; 103; 8.5;",
                "ToolLength; 105; 113.546873495631;",
                "TipAngle; 108; 140;",
                "TipLength; 113; 1.54687349563136;",
                ":Components: TD085, CH10",
                "MiviNorOrderNumber; MiviNorOrderNumber; 80; String; D-400; (null);");
        }

        [Fact]
        public void ChamferMill_WithoutAngles_TakesItsAngleFromTheRadialStep()
        {
            var job = new Job();
            // This chamfer mill has no angle properties. The radial step is (DCX 30 − DC 10) / 2 =
            // 10 over APMX 10, and atan(10 / 10) gives the expected 45°.
            job.LoadFromXML(TestData.WriteJob("<job><toolAssemblies><assembly id=\"7\" name=\"Chamfer mill\">"
                + "<toolItem id=\"1\" productGroup=\"ToolItem\" mcType=\"MILL_INDEX_CHAMFER\" description=\"Chamfer mill\"><properties>"
                + "<parameter name=\"DC\" unit=\"mm\">10</parameter><parameter name=\"DCX\" unit=\"mm\">30</parameter><parameter name=\"APMX\" unit=\"mm\">10</parameter>"
                + "</properties></toolItem></assembly></toolAssemblies></job>"));

            var etlTool = Convert(job.ToolAssemblies[0], new ErrorList());

            // Formatting to at most four decimals lets the computed angle be compared as the text
            // "45".
            Assert.Equal("45", etlTool.Parameters.Single(p => p.ClCode == ClCode.ChamferAngle).ToString("0.####"));
        }

        [Fact]
        public void TurningHolder_GetsHolderStyleHandAndInsert()
        {
            var errors = new ErrorList();

            // Assembly 4 is a turning holder with its insert; the holder values and then the
            // insert values must appear in the listed order.
            var etlTool = Convert(LoadTool(4), errors);

            Assert.Empty(errors);
            AssertHasLines(etlTool,
                "BEGIN_OPERATION; 38; Turning holder PCLNR; 0;",
                "OverallLength; 852; 150;",
                "ShankStyle; 823; 20;",
                "Hand; 826; 1;",
                "LeadAngle; 819; -5;",
                "ReliefAngle; 115; 5;",
                "A; 827; 0;",
                "InsertShape; 814; 2;",
                "NoseAngle; 414; 80;",
                "ICDiameter; 413; 12.7;",
                "InsertThickness; 815; 4.76;",
                "ToolNoseRadius; 437; 0.8;",
                "InsertHand; 837; 0;",
                ":Components: PCLNR2525M12, CNMG120408",
                "MiviNorItemOrderNumbers; MiviNorItemOrderNumbers; 80; String; T-600, I-700; (null);");
        }

        [Fact]
        public void ToolNothingFits_GivesAnError_AndAsCustomMillGetsTheSvgProfile()
        {
            var boringHead = LoadTool(5);
            var errors = new ErrorList();

            // Without the custom option, the unsupported boring head gives null and exactly one
            // error.
            Assert.Null(Convert(boringHead, errors));
            Assert.Equal(new[] { "Error: Tool type 'ROTATING_BORING_FINE_HEAD' is not supported. Assuming 'Milling'." }, errors);

            // A new list is assigned in place, so the emptiness check below covers only the custom
            // import, which builds a geometry of five items.
            var etlTool = Convert(boringHead, errors = new ErrorList(), importAsCustomTool: true);

            Assert.Empty(errors);
            Assert.Equal(5, etlTool.ToolGeometry.Count);
            AssertHasLines(etlTool,
                "BEGIN_OPERATION; 39; Boring head; 0;",
                "ToolDiameter; 103; 8.5;",
                "ToolLength; 105; 62;",
                "ToolGeometry; 440; ;",
                "BEGIN_CUSTOM_GEO; 440; ;",
                "BEGIN_CUSTOM_GEO_ITEM;",
                "Type; ; 0;",
                "Element; 03; 3;",
                "Element; 04; 1.5;",
                "END_CUSTOM_GEO_ITEM;",
                "Type; ; 1;",
                "Element; 00; 2.25;",
                "Element; 01; 60;",
                "Element; 03; 2;",
                "Element; 11; 1.5707963267949;",
                "END_CUSTOM_GEO;",
                ":Components: FBH8");
        }
    }
}
