/*
 * Tests how Job reads a tool report from XML and writes it back. The shared Report.xml is checked
 * for job header fields, two tool assemblies with their items, structure and performances,
 * coordinate systems, reference items at several complexities, and the MCS search through the
 * detailed structure. Small inline jobs written by TestData.WriteJob check the reading of the
 * assembly ID and connection sides, and the error messages for an ID that is not a number and for
 * a coordinate system missing its axes. Writing is checked by reading the written file back with
 * XDocument.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using DRATEREX.LordeVel.MiviNorReader;
using DRATEREX.LordeVel.MiviNorReader.Features;
using DRATEREX.LordeVel.MiviNorReader.Output;
using DRATEREX.LordeVel.MiviNorReader.Tools;
using Xunit;
using static DRATEREX.LordeVel.MiviNorReader.Output.Graphics;

namespace DRATEREX.Tests.Reader
{
    public class JobReaderTests
    {
        [Fact]
        public void LoadFromXml_ReadsJobAssembliesAndFeatures()
        {
            // The job is loaded in inch, so the assembly's document unit reads Inch.
            var job = TestData.LoadJob(ToolAssembly.UnitType.Inch);

            Assert.Equal("Test job", job.Name);
            Assert.Equal("ESPRIT", job.Target);
            Assert.Equal(new Version(2, 4, 1), job.Version);
            Assert.Equal("en", job.Language);
            Assert.Equal(2, job.ToolAssemblies.Count);

            var mill = job.ToolAssemblies[0];
            Assert.Equal(1, mill.ID);
            Assert.Equal("Shoulder mill assembly", mill.Name);
            Assert.Equal(ToolAssembly.UnitType.Inch, mill.DocumentUnit);
            Assert.Equal(2, mill.MainTool.Id);
            Assert.Equal(MCType.MILL_INDEX_SHOULDER, mill.MainTool.MCType);
            Assert.Equal(3, mill.Insert.Id);
            Assert.Equal(ISOType.ISO13399_201_S, mill.Insert.ISOType);
            // The mill has a main tool and an insert but no secondary tool; the drill below is the
            // other way round.
            Assert.Null(mill.SecondaryTool);
            Assert.True(mill.HasHolderItem());
            Assert.Equal("ACME_M-200_SM25-3", mill.MainTool.UniqueId);
            Assert.Equal(1, mill.AssemblyStructure.Root);
            // The two connections of the mill lead to tool items 2 and 3 on their workpiece side.
            Assert.Equal(new int?[] { 2, 3 }, mill.AssemblyStructure.Connections.Select(c => c.WorkpieceSide));
            Assert.Equal(3, mill.Performances.Count);

            var drill = job.ToolAssemblies[1];
            Assert.Equal(1, drill.MainTool.Id);
            Assert.Equal(2, drill.SecondaryTool.Id);
            Assert.Null(drill.Insert);
            Assert.False(drill.HasHolderItem());
            // The drill's SVG is the drill.svg that SvgReaderTests reads.
            Assert.EndsWith("drill.svg", drill.GetSvgFilename());

            var feature = Assert.Single(job.MachiningFeatures);
            Assert.Equal(MachiningFeature.EnumFeatureType.Simple_Blind_Hole, feature.FeatureId);
            Assert.Equal("Hole 1", feature.Name);
        }

        [Fact]
        public void CoordinateSystems_ReadOriginAxesAndType()
        {
            var mill = TestData.LoadJob().ToolAssemblies[0];

            var crp = mill.GetCrpCoordinateSystem();
            Assert.True(crp.Origin.Equals(new LordeVel.Geometry.XyzPoint(25, 0, -150), 1e-9));
            // -5.9055 is -150 mm / 25.4 rounded to four places.
            Assert.Equal(-5.9055, crp.ImperialOrigin.Z);
            Assert.True(mill.GetMcsCoordinateSystem().IsValid());

            // At RenderedModel the MCS carries axes, so it comes back as a full CoordinateSystem
            // with U along Z and V along X.
            var mcs = Assert.IsType<CoordinateSystem>(mill.MainTool.GetReferenceItem(EnumComplexity.RenderedModel, CoordinateSystemType.MCS));
            Assert.Equal(CoordinateSystemType.MCS, mcs.Type);
            Assert.Equal(1, mcs.U.Z);
            Assert.Equal(1, mcs.V.X);

            // A reference item without axes is only a point.
            var crpPoint = mill.MainTool.GetReferenceItem(EnumComplexity.AntiCollision, CoordinateSystemType.CRP);
            Assert.IsNotType<CoordinateSystem>(crpPoint);
            Assert.Equal(12.5, crpPoint.Origin.X);
        }

        [Fact]
        public void GetReferenceItem_FallsBackToAnyComplexityOnlyWhenAsked()
        {
            var tool = TestData.LoadJob().ToolAssemblies[0].MainTool;

            // The tool has no PCS at RenderedModel, so the lookup for that complexity alone gives
            // null.
            Assert.Null(tool.GetReferenceItem(EnumComplexity.RenderedModel, CoordinateSystemType.PCS));

            // The any-complexity lookup finds the PCS defined under another complexity.
            var pcs = Assert.IsType<CoordinateSystem>(tool.GetReferenceItemFromAnyComplexity(EnumComplexity.RenderedModel, CoordinateSystemType.PCS));
            Assert.Equal("Mill PCS", pcs.Description);
            Assert.True(pcs.IsValid());
            Assert.Equal(1, pcs.U.Z, 9);

            // CCR exists at no complexity, so even the fallback gives null.
            Assert.Null(tool.GetReferenceItemFromAnyComplexity(EnumComplexity.RenderedModel, CoordinateSystemType.CCR));
        }

        [Fact]
        public void MCSFinder_FindsTheConnectionsMcsAndFallsBackToAntiCollision()
        {
            var structure = TestData.LoadJob().ToolAssemblies[0].DetailedStructure;
            var finder = new MCSFinder(structure);

            var mcs = Assert.Single(finder.FindMCS(2, EnumComplexity.RenderedModel));
            Assert.Equal("Mill MCS", mcs.Description);

            // Item 3 has no RenderedModel MCS of its own; the one found has the X origin 12.5 of
            // the AntiCollision CRP point above.
            var insertMcs = Assert.Single(finder.FindMCS(3, EnumComplexity.RenderedModel));
            Assert.Equal(12.5, insertMcs.Origin.X);
            // With complexity None nothing is found, and item 1, the root, has no MCS at all.
            Assert.Empty(finder.FindMCS(3, EnumComplexity.None));
            Assert.Empty(finder.FindMCS(1, EnumComplexity.RenderedModel));

            // Item 1 has one CSW connection at RenderedModel and item 2 none.
            Assert.Equal(1, structure.CountConnections(1, EnumComplexity.RenderedModel, "CSW"));
            Assert.Equal(0, structure.CountConnections(2, EnumComplexity.RenderedModel, "CSW"));
        }

        [Fact]
        public void LoadFromXml_KeepsTheAssemblyIdBeforeItsToolItems_AndEachConnectionSide()
        {
            var job = new Job();
            // The assembly ID comes before its tool items, and only the workpiece side of the
            // connection carries a coordinate system.
            job.LoadFromXML(TestData.WriteJob("<job><toolAssemblies><assembly id=\"9\" name=\"Compact\"><toolItem id=\"1\" productGroup=\"ToolItem\" name=\"Mill\"/>"
                + "<detailedStructure><assemblyModel complexity=\"RenderedModel\"><connections><connection><machineSide toolItemId=\"1\"/>"
                + "<workpieceSide toolItemId=\"2\"><CoordinateSystem name=\"MCS\" origin=\"0 0 -50\" imperialValue=\"0 0 0\" u-axis=\"0 0 1\" v-axis=\"1 0 0\"/></workpieceSide>"
                + "</connection></connections></assemblyModel></detailedStructure></assembly></toolAssemblies></job>"));

            var assembly = job.ToolAssemblies.Single();
            Assert.Equal((9, "Compact"), (assembly.ID, assembly.Name));
            var connection = assembly.DetailedStructure.AssemblyModels.Single().DetailedConnections.Single();
            // A side without a CoordinateSystem element leaves its coordinate system null.
            Assert.Null(connection.MachineSide.CoordinateSystem);
            Assert.Equal(2, connection.WorkpieceSide.Id);
            Assert.Equal(-50, connection.WorkpieceSide.CoordinateSystem.Origin.Z);
        }

        [Fact]
        public void WriteToXml_WritesTheFeaturesWithTheirToolAssemblies_AndFailsWhereItCannotWrite()
        {
            var job = TestData.LoadJob();
            // The written file sits in a fresh temp folder made by WriteJob.
            var file = Path.Combine(Path.GetDirectoryName(TestData.WriteJob("<job/>")), "Written.xml");

            job.WriteToXML(file);

            var feature = XDocument.Load(file).Root.Element("machiningFeatures").Element("machiningFeature");
            // Feature ID 27 is written for the simple blind hole read from the report.
            Assert.Equal("27", feature.Attribute("featureId").Value);
            Assert.Equal("2", feature.Element("toolAssemblies").Element("toolAssembly").Attribute("id").Value);
            // file is a file, not a folder, so a path below it cannot be written and the write
            // throws an IOException.
            Assert.ThrowsAny<IOException>(() => job.WriteToXML(Path.Combine(file, "Written.xml")));
        }

        [Fact]
        public void LoadFromXml_FailsOnAWrongAssemblyId()
        {
            var file = TestData.WriteJob("<job><toolAssemblies><assembly id=\"A1\" name=\"Bad\"/></toolAssemblies></job>");

            // A non-integer assembly id fails the whole load with a message naming the assembly
            // and the id.
            var error = Assert.Throws<Exception>(() => new Job().LoadFromXML(file));

            Assert.Equal("Tool assembly 'Bad' identifier 'A1' is incorrect.", error.Message);
        }

        [Fact]
        public void CoordinateSystemWithoutAnAttribute_FailsWithTheResourceMessage()
        {
            // The coordinate system has no u-axis and v-axis, yet the load succeeds; the failure
            // only comes when the MCS is read.
            var file = TestData.WriteJob("<job><toolAssemblies><assembly id=\"1\" name=\"A\"><measurements>"
                + "<CoordinateSystem name=\"MCS\" type=\"MCS\" origin=\"0 0 0\" imperialValue=\"0 0 0\"/>"
                + "</measurements></assembly></toolAssemblies></job>");
            var job = new Job();
            job.LoadFromXML(file);

            var error = Assert.Throws<Exception>(() => job.ToolAssemblies[0].GetMcsCoordinateSystem());

            // The message comes from the resources, in German.
            Assert.Equal("Ungültige Koordinatensystem-XML-Attribute.", error.Message);
        }
    }
}
