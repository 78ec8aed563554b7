/*
 * Tests how tool item properties are looked up by name on the main tool of the first assembly in
 * the shared report job. They cover comma-separated name lists, numbered copies of a name,
 * choosing the metric or inch value, parsing numbers under a culture with a comma decimal
 * separator, and string and integer lookups with a fallback.
 */
using System.Globalization;
using System.Threading;
using DRATEREX.LordeVel.MiviNorReader;
using DRATEREX.LordeVel.MiviNorReader.Xml;
using Xunit;

namespace DRATEREX.Tests.Reader
{
    public class ItemsTests
    {
        /// <summary>
        /// Loads the report job again on each access, so each test works on its own copy.
        /// </summary>
        private static Items MillProperties => TestData.LoadJob().ToolAssemblies[0].MainTool.Properties;

        [Fact]
        public void FindItemDoubleValue_TakesTheFirstNameFoundAndItsNumberedCopies()
        {
            var properties = MillProperties;

            // XX is not in the properties, so the lookup moves on along the list and returns the
            // DC value.
            Assert.Equal(25, properties.FindItemDoubleValue("XX,DC,DCX"));
            Assert.Equal(11, properties.FindItemDoubleValue("APMX"));
            // APMX has a numbered copy holding 9; without the flag the lookup gives 11, and with
            // it the smaller value.
            Assert.Equal(9, properties.FindItemDoubleValue("APMX", ifMultipleValueGetMin: true));
            Assert.Equal(12.7, properties.FindItemDoubleValue("APMXS"));
            // With XX absent the test expects 4, the second of the extra arguments.
            Assert.Equal(4, properties.FindItemDoubleValue("XX", 3, 4, 70));
        }

        [Fact]
        public void TryFindItemDoubleValue_ReadsTheValueOfTheUnit()
        {
            var properties = MillProperties;

            Assert.True(properties.TryFindItemDoubleValue("DC", out var name, out var metric));
            Assert.Equal(("DC", 25.0), (name, metric));
            // Passing 70 reads the inch value, 0.9843, which is 25 mm / 25.4 rounded.
            Assert.True(properties.TryFindItemDoubleValue("DC", out _, out var inch, 70));
            Assert.Equal(0.9843, inch);
            Assert.True(properties.TryFindItemDoubleValue("APMX", out name, out var smallest, 71, true));
            // The name returned is the numbered copy APMX_1 that held the smallest value.
            Assert.Equal(("APMX_1", 9.0), (name, smallest));
            Assert.False(properties.TryFindItemDoubleValue("XX", out _, out _));
        }

        [Fact]
        public void NumbersAreReadInTheInvariantCulture_AndATryLookupOfAWordFails()
        {
            var culture = Thread.CurrentThread.CurrentCulture;
            // de-DE uses a comma as decimal separator, so reading "0.5" right proves parsing does
            // not follow the thread culture.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                var job = new Job();
                job.LoadFromXML(TestData.WriteJob("<job><toolAssemblies><assembly id=\"1\" name=\"A\"><toolItem id=\"1\" productGroup=\"ToolItem\"><properties>"
                    + "<parameter name=\"DC\" unit=\"mm\" imperialValue=\"0.5\">0</parameter><parameter name=\"NOF\" unit=\"\">four</parameter>"
                    + "</properties></toolItem></assembly></toolAssemblies></job>"));
                var properties = job.ToolAssemblies[0].MainTool.Properties;

                // The expected 12.7 is 0.5 × 25.4, so here the value comes from the imperial
                // attribute and not from the element text 0.
                Assert.Equal(12.7, properties.FindItemDoubleValue("DC"), 9);
                // "four" is not a number, so the try lookup fails.
                Assert.False(properties.TryFindItemDoubleValue("NOF", out _, out _));
            }
            finally
            {
                // Restores the culture even when an assertion fails, so later tests on this thread
                // are unaffected.
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void StringAndIntegerLookups()
        {
            var properties = MillProperties;

            // The name out value shows that ZEFP, the second name in the list, is the one matched.
            Assert.True(properties.TryFindItemIntegerValue("NOF,ZEFP", out var name, out var flutes));
            Assert.Equal(("ZEFP", 3), (name, flutes));
            Assert.Equal("90", properties.FindItemStringValue("KAPR"));
            // XX is missing, so the given default comes back.
            Assert.Equal("none", properties.FindItemStringValue("XX", "none"));
            // Expected false even though the find methods read an APMX value above.
            Assert.False(properties.ContainsParameter("APMX"));
        }
    }
}
