/*
 * Tests the GDML converter from GdmlConverterFactory, which writes a GDML file for a MiviNor tool
 * assembly and returns whether it succeeded. It places each tool item's mesh as a physvol, can add
 * an ETL tool as a polycone, and logs each failure in an ErrorAggregator. Most tests write their
 * own job XML through TestData.WriteJob and load it with Job.LoadFromXML. They then convert it and
 * read back the written file with XDocument, using Placements to compare placements as plain text.
 */
using System.IO;
using System.Linq;
using System.Xml.Linq;
using DRATEREX.EspritTool;
using DRATEREX.EspritTool.Etl;
using DRATEREX.EspritTool.Etl.EspritEnums;
using DRATEREX.LordeVel.Converter.Errors;
using DRATEREX.LordeVel.Converter.Gdml;
using DRATEREX.LordeVel.Errors;
using DRATEREX.LordeVel.MiviNorReader;
using DRATEREX.LordeVel.MiviNorReader.Output;
using Xunit;

namespace DRATEREX.Tests.Converter
{
    public class GdmlConverterTests
    {
        /// <summary>
        /// Every read writes an empty job first and puts tool.gdml in that job's folder.
        /// </summary>
        private static string GdmlFile => Path.Combine(Path.GetDirectoryName(TestData.WriteJob("<job/>")), "tool.gdml");

        /// <summary>
        /// Each call builds a new converter and a new aggregator. It returns the converter's result
        /// together with the messages it logged. When etlTool is null, only the assembly's own
        /// meshes are converted.
        /// </summary>
        private static (bool, ErrorAggregator) Convert(string gdmlFile, ToolAssembly toolAssembly, EtlTool etlTool = null)
        {
            var errors = new ErrorAggregator();
            var converter = new GdmlConverterFactory(new FaceMeshConverter()).CreateGdmlConverter();
            return (converter.ConvertToGdml(gdmlFile, toolAssembly, etlTool, errors), errors);
        }

        private static string[] Placements(XDocument gdml)
        {
            // Turns each physvol into "name at x y z", for example "Square insert at 12.5 0 -145".
            // Only the one-letter attributes of position are kept, in document order, so
            // attributes with longer names are left out.
            return gdml.Descendants("physvol").Select(p => p.Attribute("name").Value + " at "
                + string.Join(" ", p.Element("position").Attributes().Where(a => a.Name.LocalName.Length == 1).Select(a => a.Value))).ToArray();
        }

        [Fact]
        public void ConvertToGdml_PlacesEachComponentAsTheAssemblyStructureSays()
        {
            var file = GdmlFile;

            var (converted, errors) = Convert(file, TestData.LoadJob().ToolAssemblies[0]);

            Assert.True(converted, string.Join("; ", errors.Errors.Select(e => e.Message)));
            Assert.Empty(errors.Errors);
            var gdml = XDocument.Load(file);
            // Each item is placed where the assembly structure chains it: the chuck at the origin,
            // the mill 100 below it, and the insert at x 12.5 and z -145.
            Assert.Equal(new[] { "Shrink fit chuck at 0 0 0", "Shoulder mill D25 at 0 0 -100", "Square insert at 12.5 0 -145" }, Placements(gdml));
            Assert.Equal(3, gdml.Descendants("tessellated").Count());
            // Each of the three items gives one tessellated solid, and each solid has four
            // triangular facets.
            Assert.All(gdml.Descendants("tessellated"), s => Assert.Equal(4, s.Elements("triangular").Count()));
            Assert.Equal("Tool", gdml.Root.Element("setup").Element("world").Attribute("ref").Value);
        }

        [Fact]
        public void ConvertToGdml_HangsTheEtlToolUnderACartridge()
        {
            // The job has a single cartridge item whose EspritPCS lies at the origin, so the ETL
            // tool hangs straight from it.
            var file = TestData.WriteJob("<job><toolAssemblies><assembly id=\"9\" name=\"Cartridge\">"
                + "<toolItem id=\"1\" productGroup=\"Cartridge\" mcType=\"CARTRIDGE_INDEX_TURNING\" description=\"Boring cartridge\">"
                + "<graphics><model complexity=\"RenderedModel\" format=\"FCT\">" + TestData.PathOf("job", "mill.fct") + "</model></graphics>"
                + "<measurements><CoordinateSystem name=\"EspritPCS\" type=\"EspritPCS\" complexity=\"RenderedModel\" description=\"\" origin=\"0 0 0\" imperialValue=\"0 0 0\" u-axis=\"0 0 1\" v-axis=\"1 0 0\"/></measurements>"
                + "</toolItem><assemblyStructure><root toolItemId=\"1\"/></assemblyStructure></assembly></toolAssemblies></job>");
            var job = new Job();
            job.LoadFromXML(file);
            var etlTool = new EtlTool(ToolTechnologyType.Solid_Drill, "Cartridge", ToolAssembly.UnitType.Metric);
            etlTool.AddOrUpdateParameter(new EtlParameter(ClCode.ToolDiameter, 16m));
            // A diameter of 16 and a length of 40 should give a polycone running from z 0 to z -40
            // with rmax 8, which is half of 16.
            etlTool.AddOrUpdateParameter(new EtlParameter(ClCode.ToolLength, 40m));

            var gdmlFile = GdmlFile;

            var (converted, _) = Convert(gdmlFile, job.ToolAssemblies[0], etlTool);

            Assert.True(converted);
            var polycone = XDocument.Load(gdmlFile).Descendants("polycone").Single();
            Assert.Equal(new[] { "0", "-40" }, polycone.Elements("zplane").Select(z => z.Attribute("z").Value));
            Assert.All(polycone.Elements("zplane"), z => Assert.Equal("8", z.Attribute("rmax").Value));
        }

        [Fact]
        public void ConvertToGdml_ClampsATurningHolderAtItsPcs()
        {
            // The holder's EspritPCS origin is at 0 0 -50, while its EspritMCS is at the origin.
            var file = TestData.WriteJob("<job><toolAssemblies><assembly id=\"8\" name=\"Turning\">"
                + "<toolItem id=\"1\" productGroup=\"Machine\" mcType=\"TURN_HOLDER_EXTERNAL_SQUARE_SHANK\" description=\"Holder\">"
                + "<graphics><model complexity=\"RenderedModel\" format=\"FCT\">" + TestData.PathOf("job", "holder.fct") + "</model></graphics>"
                + "<measurements><CoordinateSystem name=\"EspritPCS\" type=\"EspritPCS\" complexity=\"RenderedModel\" description=\"\" origin=\"0 0 -50\" imperialValue=\"0 0 0\" u-axis=\"0 0 1\" v-axis=\"1 0 0\"/>"
                + "<CoordinateSystem name=\"EspritMCS\" type=\"EspritMCS\" complexity=\"RenderedModel\" description=\"\" origin=\"0 0 0\" imperialValue=\"0 0 0\" u-axis=\"0 0 1\" v-axis=\"1 0 0\"/></measurements>"
                + "</toolItem><assemblyStructure><root toolItemId=\"1\"/></assemblyStructure></assembly></toolAssemblies></job>");
            var job = new Job();
            job.LoadFromXML(file);
            var gdmlFile = GdmlFile;

            var (converted, _) = Convert(gdmlFile, job.ToolAssemblies[0]);

            Assert.True(converted);
            // The holder is shifted by the negated PCS origin, so -50 becomes 50 and the PCS comes
            // to rest at the world origin.
            Assert.Equal(new[] { "Holder at 0 0 50" }, Placements(XDocument.Load(gdmlFile)));
        }

        [Fact]
        public void ConvertToGdml_LogsWhatIsMissing()
        {
            var noRoot = new Job();
            // This assembly has no assemblyStructure element.
            noRoot.LoadFromXML(TestData.WriteJob("<job><toolAssemblies><assembly id=\"4\" name=\"Loose\"/></toolAssemblies></job>"));
            var (converted, errors) = Convert(GdmlFile, noRoot.ToolAssemblies[0]);
            Assert.False(converted);
            // The missing structure is fatal and nothing is converted; the error's Data is 4,
            // which matches the assembly id.
            Assert.Equal((ErrorLevel.Fatal, "Mivinor tool assembly structure contains multiple root nodes", (object)4),
                errors.Errors.Select(e => (e.ErrorLevel, e.Message, e.Data)).Single());

            // An item without a graphics element fails with the message that no models were found.
            Assert.Equal("Mivinor graphics models not found", ConvertItem("").Errors.Last().Message);
            // A model that points to drill.svg is not a face mesh, so the face-mesh step fails.
            Assert.Equal("Face mesh conversion failed: __", ConvertItem("<graphics><model complexity=\"RenderedModel\" format=\"FCT\">drill.svg</model></graphics>").Errors.Last().Message);
        }

        private static ErrorAggregator ConvertItem(string graphics)
        {
            var job = new Job();
            job.LoadFromXML(TestData.PathOf("job", "Report.xml"));
            var xml = "<job><toolAssemblies><assembly id=\"6\" name=\"One item\"><toolItem id=\"1\" productGroup=\"AdaptiveItem\">" + graphics
                + "</toolItem><assemblyStructure><root toolItemId=\"1\"/></assemblyStructure></assembly></toolAssemblies></job>";
            // The one-item job is saved as Report.xml in a freshly written job folder.
            var file = Path.Combine(Path.GetDirectoryName(TestData.WriteJob("<job/>")), "Report.xml");
            File.WriteAllText(file, xml);
            // drill.svg is copied next to the job so that the relative model path can find a file.
            File.Copy(TestData.PathOf("job", "drill.svg"), Path.Combine(Path.GetDirectoryName(file), "drill.svg"));
            var oneItem = new Job();
            oneItem.LoadFromXML(file);
            var (converted, errors) = Convert(GdmlFile, oneItem.ToolAssemblies[0]);
            // Every case handled here must fail; the caller checks the last logged message.
            Assert.False(converted);
            return errors;
        }
    }
}
