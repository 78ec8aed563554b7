/*
 * Checks that missing or unreadable tool properties are recorded rather than lost. Each converted
 * value carries ParameterRequests that name the property asked for and the one actually used.
 * Where a default or an alternative stepped in, the request also holds a Substitute with its
 * reason and warning level. The tests reuse Convert from EtlConversionTests, combine ValueEx
 * values to watch the requests merge, and read properties through PropertyAccessor in both units.
 */
using System.IO;
using System.Linq;
using DRATEREX.EspritTool;
using DRATEREX.EspritTool.Etl;
using DRATEREX.EspritTool.Etl.EspritEnums;
using DRATEREX.EspritTool.IsoTools;
using DRATEREX.EspritTool.IsoTools.ToolDtos;
using DRATEREX.EspritTool.PropertyDefaults;
using DRATEREX.LordeVel.MiviNorReader;
using DRATEREX.LordeVel.MiviNorReader.Output;
using Xunit;
using static DRATEREX.Tests.EspritTool.EtlConversionTests;

namespace DRATEREX.Tests.EspritTool
{
    public class ToolRulesTests
    {
        private static Substitute SubstituteOf(EtlTool etlTool, ClCode clCode)
        {
            // IsType fails unless the parameter is exactly EtlParameterEx. SingleOrDefault returns
            // null when no request holds a substitute and throws if more than one does.
            var parameter = Assert.IsType<EtlParameterEx>(etlTool.Parameters.Single(p => p.ClCode == clCode));
            return parameter.Dependencies.ParameterRequests.Select(r => r.Substitute).SingleOrDefault(s => s != null);
        }

        [Fact]
        public void MissingProperties_TravelWithTheirSubstitutes()
        {
            var etlTool = Convert(TestData.LoadJob().ToolAssemblies[0], new ErrorList());

            var diameter = (EtlParameterEx)etlTool.Parameters.Single(p => p.ClCode == ClCode.ToolDiameter);
            // DC exists on the mill, so the diameter's single request resolves to it and carries
            // no substitute.
            Assert.Equal("DC", diameter.Dependencies.ParameterRequests.Single().EffectiveParameter);
            Assert.Null(SubstituteOf(etlTool, ClCode.ToolDiameter));

            var inserts = SubstituteOf(etlTool, ClCode.NumberOfInserts);
            // None of the listed codes is present, so the insert count falls back to the default 0
            // with a warning.
            Assert.Equal(("ZNF,ZEFF,CICT,NOF", "0"), (inserts.Code, inserts.SubstituteValue));
            Assert.Equal(SubstituteReason.MissingPropertyReplaceByDefault, inserts.SubstituteReason);
            Assert.Equal(SubstituteWarningLevel.Warning, inserts.WarningLevel);
            Assert.Equal("ToolItem", inserts.ToolType);

            // EPSR is missing: the angle of the square insert is used instead.
            var insertAngle = SubstituteOf(etlTool, ClCode.DiamondAngle);
            Assert.Equal(("EPSR", null), (insertAngle.Code, insertAngle.SubstituteValue));
            Assert.Equal(SubstituteReason.MissingPropertyUsedAlternative, insertAngle.SubstituteReason);
        }

        [Fact]
        public void TurningHolder_WithUnknownLetters_FallsBackWithSubstitutes()
        {
            // Plain text replacement swaps three property letters of the holder for ones the rules
            // do not know. Each pattern must match the file text exactly, or the test runs on the
            // original letters.
            var xml = File.ReadAllText(TestData.PathOf("job", "Tools.xml"))
                .Replace("\"HAND\" unit=\"\">R<", "\"HAND\" unit=\"\">X<")
                .Replace("\"MTP\" unit=\"\">P<", "\"MTP\" unit=\"\">Z<")
                .Replace("\"CEATC\" unit=\"\">S<", "\"CEATC\" unit=\"\">Q<");
            var job = new Job();
            job.LoadFromXML(TestData.WriteJob(xml));
            var holder = job.ToolAssemblies.Single(a => a.ID == 4);
            var errors = new ErrorList();

            var etlTool = Convert(holder, errors);

            // Unknown letters log no error; they show only as substitutes, here moving the shank
            // style from 20 to 22.
            Assert.Empty(errors);
            Assert.Equal("22", etlTool.Parameters.Single(p => p.ClCode == ClCode.ShankStyle).ToString());
            Assert.Equal(SubstituteReason.UnknownPropertyInterpretation, SubstituteOf(etlTool, ClCode.ShankStyle).SubstituteReason);

            // The holder properties are set again on a new TurningHolder so that the substitute
            // comments for hand and clamping style can be read directly from the last request of
            // each.
            var turningTool = (TurningTool)new IsoToolFactory(errors).CreateIsoTool(holder, false);
            var turningHolder = new TurningHolder();
            turningTool.SetCommonHolderProperties(turningHolder, HolderType.Standard);
            Assert.Equal("Property 'HAND' (value 'X') is not equal to RLN property (value 'R, L, N').",
                turningHolder.HolderHand.Dependencies.ParameterRequests.Last().Substitute.Comment);
            Assert.Equal("Property MTP value 'Z' not found to match any Tool Turning holder PCLNR Clamping Style.",
                turningHolder.HolderClampStyle.Dependencies.ParameterRequests.Last().Substitute.Comment);
        }

        [Fact]
        public void AssemblyWithoutMainTool_GivesNullAndAnError()
        {
            var job = new Job();
            job.LoadFromXML(TestData.WriteJob("<job><toolAssemblies><assembly id=\"9\" name=\"Empty\"/></toolAssemblies></job>"));
            var errors = new ErrorList();

            Assert.Null(new IsoToolFactory(errors).CreateIsoTool(job.ToolAssemblies[0], importAsCustomTool: true));
            Assert.Equal(new[] { "Error: Tool assembly has no Tool/Main Tool." }, errors);
        }

        [Fact]
        public void ValueEx_ArithmeticMergesTheDependencies()
        {
            var found = new ValueEx<double>(2, new ValueDependencies(new ParameterRequest("DC,DCX", "DC", null)));
            var missing = ValueExBase.CreateDefault(3.0, "LF");

            // Arithmetic keeps the requests of both operands in order: 2 + 3 = 5, with effective
            // parameters DC and then null, the null coming from the LF default.
            var sum = found.Add(missing);
            Assert.Equal(5, sum.Value);
            Assert.Equal(new[] { "DC", null }, sum.Dependencies.ParameterRequests.Select(r => r.EffectiveParameter));
            Assert.True(sum.UsedDefaultValueSubstitutions());
            Assert.False(found.UsedDefaultValueSubstitutions());
            // Halving and subtraction keep the requests too: 5 / 2 = 2.5 and 2 − 3 = −1.
            Assert.Equal(2.5, sum.Halved().Value);
            Assert.Equal(2, sum.Halved().Dependencies.ParameterRequests.Count);
            Assert.Equal(-1, found.Subtract(missing).Value);
            // Requests are not deduplicated: four sources, two of them repeated, give four
            // requests.
            Assert.Equal(4, ValueExBase.CreateDependent(0.0, found, missing, found, missing).Dependencies.ParameterRequests.Count);
            // The valid copy drops the default-substitution flag that the sum took over from the
            // LF default.
            Assert.False(sum.GetValidCopy().UsedDefaultValueSubstitutions());

            // Resetting the default turns it into a used-alternative substitute with level Warning
            // and no substitute value.
            var alternative = missing.ResetDefaultSubstituteValue("LF", SubstituteReason.MissingPropertyUsedAlternative, null);
            var substitute = alternative.Dependencies.ParameterRequests.Single().Substitute;
            Assert.Equal((SubstituteReason.MissingPropertyUsedAlternative, SubstituteWarningLevel.Warning, null),
                (substitute.SubstituteReason, substitute.WarningLevel, substitute.SubstituteValue));
        }

        [Fact]
        public void PropertyAccessor_ReadsTheValueOfItsUnit()
        {
            var mill = TestData.LoadJob().ToolAssemblies[0].MainTool;
            var metric = new PropertyAccessor(mill, PropertyDefaultsHelper.Provider, ToolAssembly.UnitType.Metric);
            var inch = new PropertyAccessor(mill, PropertyDefaultsHelper.Provider, ToolAssembly.UnitType.Inch);

            // The metric accessor reads 25 mm and the inch accessor reads 0.9843, which is 25 /
            // 25.4 to four places. GetMetricDouble returns 25 even from the inch accessor.
            Assert.Equal(25, metric.GetDouble("DC").Value);
            Assert.Equal(0.9843, inch.GetDouble("DC").Value);
            Assert.Equal(25, inch.GetMetricDouble("DC", 0).Value);
            // With several APMX values, the flag picks the smallest.
            Assert.Equal(0.3543, inch.GetDouble("APMX", ifMultipleValueGetMin: true).Value);

            // For a missing property, the default depends on the accessor's unit: 5 in metric and
            // 0.2 in inch. The substitute records the inch default as the text "0.2".
            Assert.Equal(5, metric.GetDouble("XX", 5, 0.2).Value);
            var inchDefault = inch.GetDouble("XX", 5, 0.2);
            Assert.Equal(0.2, inchDefault.Value);
            Assert.Equal("0.2", inchDefault.Dependencies.ParameterRequests.Single().Substitute.SubstituteValue);

            // PRFA and HAND come from the defaults provider, and the string default R is flagged
            // as a substitution.
            Assert.Equal(90, metric.GetDouble("PRFA").Value);
            Assert.Equal("R", metric.GetString("HAND").Value);
            Assert.True(metric.GetString("HAND").UsedDefaultValueSubstitutions());
        }
    }
}
