/*
 * Checks how FeatureFactory classifies drawn geometry and that every classified feature reaches
 * both exporters. The shapes are chains, arc sets, point-to-point holes, hole features and turning
 * profiles. Create places each one in a document before CreateFeature reads it. The theory expects
 * one JSON object and one machiningFeature for every type except None. Further facts cover a
 * straight wall, inch documents with unified threads, and a thread whose size and pitch are filled
 * from the hole with warnings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using DRATEREX.LordeVel.Errors;
using DRATEREX.LordeVel.MiviNorReader;
using DRATEREX.MiviNorExtension.Features;
using Esprit;
using Esprit.MiviNor;
using Esprit.MiviNor.Features;
using EspritConstants;
using Newtonsoft.Json.Linq;
using Xunit;
using static DRATEREX.LordeVel.MiviNorReader.Features.MachiningFeature;
using static DRATEREX.Tests.Features.StandInDocument;
using static EspritConstants.espTurningFeatureProfileType;
using static EspritConstants.espTurningFeatureWorkType;

namespace DRATEREX.Tests.Features
{
    public class FeatureRulesTests
    {
        /// <summary>
        /// Each entry is a factory, so every theory case gets a new object. The keys must match the
        /// InlineData strings exactly, or the lookup throws KeyNotFoundException. The side strings
        /// hold one letter per side, matching the number of points or elements.
        /// </summary>
        private static readonly Dictionary<string, Func<GraphicObject>> Shapes = new Dictionary<string, Func<GraphicObject>>
        {
            ["flat closed chain"] = () => { var c = Chain("F", "CCCC", 0, 0, 40, 0, 40, 20, 0, 20); c.Depth = 0; return c; },
            ["circle of arcs"] = () => Arcs("C", "CC", new Arc(new Point(0, 0, 0), 5, 0, Math.PI), new Arc(new Point(0, 0, 0), 5, Math.PI, 2 * Math.PI)),
            ["slot with a curved side"] = () => Arcs("S", "COCO", new Segment(new Point(0, 0, 0), new Point(30, 0, 0)), new Segment(new Point(30, 0, 0), new Point(30, 10, 0)),
                new Arc(new Point(15, 10, 0), 15, 0, Math.PI), new Segment(new Point(0, 10, 0), new Point(0, 0, 0))),
            ["shoulder around a corner"] = () => Chain("S", "CCOO", 0, 0, 40, 0, 40, 20, 0, 20),
            ["two walls, open sides unequal"] = () => Chain("P", "COCOC", 0, 0, 40, 0, 40, 20, 20, 30, 0, 20),
            ["two walls, material added"] = () => { var c = Chain("P", "COCOC", 0, 0, 40, 0, 40, 20, 20, 30, 0, 20); c.MaterialRemoval = espMaterialRemoval.espMatRemAddMaterial; return c; },
            ["closed, material added"] = () => { var c = Chain("P", "CCCC", 0, 0, 40, 0, 40, 20, 0, 20); c.MaterialRemoval = espMaterialRemoval.espMatRemAddMaterial; return c; },
            ["single wall"] = () => Arcs("W", "C", new Segment(new Point(0, 0, 0), new Point(80, 0, 0))),
            ["pocket named as a slot"] = () => Chain("My straight slot", "CCCC", 0, 0, 40, 0, 40, 20, 0, 20),
            ["feature set"] = () => new FeatureSet { Name = "Set", Key = "Set" },
            ["ptop through counterbore"] = () => Ptop("H", p => { p.Through = true; p.CounterBoreDiameter = 9; p.CounterBoreDepth = 4; }),
            ["ptop countersink"] = () => Ptop("H", p => p.ChamferDiameter = 8),
            ["ptop through"] = () => Ptop("H", p => p.Through = true),
            ["normal hole"] = () => Holes("H", h => h.Type = espFeatureHoleType.espFeatureNormalHole),
            ["tapped through hole"] = () => Holes("H", h => { h.Type = espFeatureHoleType.espFeatureTappedHole; h.ThroughAll = true; }),
            ["spotface hole"] = () => Holes("H", h => h.Type = espFeatureHoleType.espFeatureSpotface),
            ["face then cylinder"] = () => Turning("T", espTurningFeatureWorkOuter, espTurningFeatureProfileContour, 30, 0, 25, 0, 25, -40),
            ["cylinder, step up, cylinder"] = () => Turning("T", espTurningFeatureWorkOuter, espTurningFeatureProfileContour, 20, 0, 20, -10, 25, -10, 25, -40),
            ["outer groove with walls"] = () => Turning("T", espTurningFeatureWorkOuter, espTurningFeatureProfileGroove, 30, 0, 25, 0, 25, -5, 30, -5),
            ["outer groove without walls"] = () => Turning("T", espTurningFeatureWorkOuter, espTurningFeatureProfileGroove, 30, 0, 25, -3, 30, -6),
            ["face to the center"] = () => Turning("T", espTurningFeatureWorkFace, espTurningFeatureProfileContour, 30, 0, 0, 0),
            ["inner groove"] = () => Turning("T", espTurningFeatureWorkInner, espTurningFeatureProfileGroove, 10, 0, 12, 0, 12, -5, 10, -5),
            ["oblique face"] = () => Turning("T", espTurningFeatureWorkFace, espTurningFeatureProfileContour, 10, 0, 20, -5),
        };

        private static FeatureChain Arcs(string name, string sides, params GraphicObject[] elements)
        {
            var chain = NewChain(name);
            foreach (var element in elements)
            {
                chain.Add(element);
            }

            // The side letters are applied only after all elements have been added.
            return OpenSides(chain, sides);
        }

        /// <summary>
        /// Pairs of shapes that differ in one detail show what decides the type. A depth of 0 makes
        /// the closed rectangle a planar surface, and added material turns both the open and the
        /// closed outline into a convex contour surface. A slot-like name alone turns a rectangular
        /// pocket into a straight slot, and a groove without straight walls becomes a V groove. The
        /// oblique face matches no type.
        /// </summary>
        [Theory]
        [InlineData("flat closed chain", EnumFeatureType.Planar_Surface)]
        [InlineData("circle of arcs", EnumFeatureType.Cylindrical_Pocket)]
        [InlineData("slot with a curved side", EnumFeatureType.Curve_Slot)]
        [InlineData("shoulder around a corner", EnumFeatureType.Contoured_Shoulder)]
        [InlineData("two walls, open sides unequal", EnumFeatureType.General_Open_Pocket)]
        [InlineData("two walls, material added", EnumFeatureType.Convex_Contour_Surface)]
        [InlineData("closed, material added", EnumFeatureType.Convex_Contour_Surface)]
        [InlineData("single wall", EnumFeatureType.Straight_Shoulder)]
        [InlineData("pocket named as a slot", EnumFeatureType.Straight_Slot)]
        [InlineData("feature set", EnumFeatureType.General_Closed_Pocket)]
        [InlineData("ptop through counterbore", EnumFeatureType.Counterbore_Thru_Hole)]
        [InlineData("ptop countersink", EnumFeatureType.Countersunk_Blind_Hole)]
        [InlineData("ptop through", EnumFeatureType.Simple_Thru_Hole)]
        [InlineData("normal hole", EnumFeatureType.Hole_Circular_Interpolation)]
        [InlineData("tapped through hole", EnumFeatureType.Threaded_Thru_Hole)]
        [InlineData("spotface hole", EnumFeatureType.Counterbore_Blind_Hole)]
        [InlineData("face then cylinder", EnumFeatureType.OD_Simple_Cylinder)]
        [InlineData("cylinder, step up, cylinder", EnumFeatureType.OD_Increasing_Profile)]
        [InlineData("outer groove with walls", EnumFeatureType.OD_Rectangular_Groove)]
        [InlineData("outer groove without walls", EnumFeatureType.OD_VGroove)]
        [InlineData("face to the center", EnumFeatureType.OD_Planar_Face_From_Solid)]
        [InlineData("inner groove", EnumFeatureType.ID_Rectangular_Groove)]
        [InlineData("oblique face", EnumFeatureType.None)]
        public void MachiningType_IsToldFromTheGeometry_AndEveryDetectedTypeIsExported(string shape, EnumFeatureType expected)
        {
            var graphicObject = Shapes[shape]();
            // Create places the object in a metric document before the factory reads it.
            Create(true, graphicObject);
            var feature = FeatureFactory.CreateFeature(graphicObject, true);

            Assert.Equal(expected, feature.MachiningType);
            var exported = ExportBoth(feature, true, new ErrorLog());
            // Both exporters drop a None feature; every other type yields exactly one entry in
            // each.
            Assert.Equal(expected == EnumFeatureType.None ? (0, 0) : (1, 1), (exported.Json.Length, exported.Xml.Length));
        }

        private static (JToken[] Json, XElement[] Xml) ExportBoth(EspritFeature feature, bool metric, IErrorLogger log)
        {
            // GetTempFileName creates empty files, which the exporters then fill.
            var json = Path.GetTempFileName();
            var xml = Path.GetTempFileName();
            new JsonCloudExporter().Export(new List<EspritFeature> { feature }, new Job("part", "", ""), json);
            // Only the XML exporter takes a document and a log, so the unit and any warnings reach
            // it through those; the JSON exporter gets just the features and the job.
            new XmlCloudExporter(Create(metric), log).Export(new List<EspritFeature> { feature }, new Job("part", "", ""), xml);
            return (JObject.Parse(File.ReadAllText(json))["Features"].ToArray(), XDocument.Load(xml).Root.Descendants("machiningFeature").ToArray());
        }

        [Fact]
        public void StraightWallOfColinearClosedSides_IsAStraightShoulderWithItsDepthAndLength()
        {
            var wall = Arcs("W", "CC", new Segment(new Point(0, 0, 0), new Point(40, 0, 0)), new Segment(new Point(40, 0, 0), new Point(80, 0, 0)));
            Create(true, wall);

            var feature = FeatureFactory.CreateFeature(wall, true);

            Assert.Equal(EnumFeatureType.Straight_Shoulder, feature.MachiningType);
            var xml = ExportBoth(feature, true, new ErrorLog()).Xml[0];
            // Ls is 80 because the two colinear 40-long segments are taken as one wall.
            Assert.Equal(("5", "80"), (Parameter(xml, "Ds"), Parameter(xml, "Ls")));
        }

        [Fact]
        public void InchDocument_WritesInchUnitsAndUnifiedThreads()
        {
            // Diameter 0.25 with pitch 0.05 gives 1 / 0.05 = 20 threads per inch, written as 1/4 -
            // 20 with form UN.
            var hole = Holes("Tap", h => { h.Type = espFeatureHoleType.espFeatureThreadedHole; h.HoleDiameter = 0.2; h.ThreadDiameter = 0.25; h.ThreadPitch = 0.05; });
            var turning = Turning("T", espTurningFeatureWorkOuter, espTurningFeatureProfileContour, 1, 0, 1, -2);
            Create(false, hole, turning);

            var thread = ExportBoth(FeatureFactory.CreateFeature(hole, false), false, new ErrorLog());
            Assert.Equal("Inch", (string)thread.Json[0]["Units"]);
            Assert.Equal(("Imperial", "UN", "1/4 - 20", "20"), ((string)thread.Xml[0].Attribute("unit"), Parameter(thread.Xml[0], "Fo"), Parameter(thread.Xml[0], "Ts"), Parameter(thread.Xml[0], "Pi")));
            // The stock, 60 mm across, is converted to inches: (2.3622 - 2) / 2
            Assert.Equal("0.1811", Parameter(ExportBoth(FeatureFactory.CreateFeature(turning, false), false, new ErrorLog()).Xml[0], "Sr"));
        }

        [Fact]
        public void ThreadWithoutDiameterOrPitch_IsWrittenFromTheHoleAndTheStandardPitch_WithWarnings()
        {
            var hole = Holes("Tap", h => { h.Type = espFeatureHoleType.espFeatureThreadedHole; h.HoleDiameter = 12; });
            Create(true, hole);
            var log = new ErrorLog();

            // The hole has a diameter but no thread diameter and no thread pitch.
            var xml = ExportBoth(FeatureFactory.CreateFeature(hole, true), true, log).Xml[0];

            // Dn takes the hole's 12, and the pitch is the standard coarse 1.75 for M12; two
            // warnings are logged.
            Assert.Equal(("12", "M12 X 1^75", "1.75"), (Parameter(xml, "Dn"), Parameter(xml, "Ts"), Parameter(xml, "Pi")));
            Assert.Equal(2, log.Errors.Count);
            Assert.All(log.Errors, e => Assert.Equal(ErrorLevel.Warning, e.Level));
        }
    }
}
