/*
 * Runs the Write Features export on a document of seven features and checks both output formats.
 * Export calls the private ExportEspritFeatures by reflection with a temporary path whose
 * extension, .json or .xml, selects the writer. The JSON file holds a Features array; the XML file
 * holds a job root with machiningFeature elements. The oblique turning face is detected as no
 * feature, so six entries come out, in the order the features were built.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using DRATEREX.LordeVel.Errors;
using Esprit;
using Esprit.MiviNor;
using EspritConstants;
using EspritFeatures;
using Newtonsoft.Json.Linq;
using Xunit;
using static DRATEREX.Tests.Features.StandInDocument;

namespace DRATEREX.Tests.Features
{
    public class FeatureExportTests
    {
        private static GraphicObject[] Features()
        {
            // A closed 40 × 20 rectangle; the lower blend, set to a 0.5 chamfer, is what makes its
            // corner style read Edge break.
            var pocket = Chain("Pocket1", "CCCC", 0, 0, 40, 0, 40, 20, 0, 20);
            var blend = Properties(((ComFeature)pocket.ComGraphicObject).CustomProperties);
            blend.Add("Lower_BlendType", espFeatureMillBlendType.espFeatureMillBlendChamfer);
            blend.Add("Lower_ChamferLength", 0.5);
            return new GraphicObject[]
            {
                pocket,
                Chain("Slot1", "COCO", 0, 30, 30, 30, 30, 40, 0, 40),
                Chain("Shoulder1", "COOO", 0, 50, 50, 50, 50, 60, 0, 60),
                Holes("Tap1", h => { h.Type = espFeatureHoleType.espFeatureThreadedHole; h.ThreadDiameter = 8; h.ThreadPitch = 1.25; h.ThreadDepth = 10; }),
                Ptop("Drill1", p => { }),
                Turning("Turn1", espTurningFeatureWorkType.espTurningFeatureWorkOuter, espTurningFeatureProfileType.espTurningFeatureProfileContour, 25, 0, 25, -40),
                Turning("Oblique1", espTurningFeatureWorkType.espTurningFeatureWorkFace, espTurningFeatureProfileType.espTurningFeatureProfileContour, 10, 0, 20, -5),
            };
        }

        /// <summary>
        /// The job of "Write Features" after its save dialog: the selected features, exported by the file's extension.
        /// </summary>
        private static string Export(Document document, string extension, IErrorLogger log = null)
        {
            // A new GUID name gives each export its own file.
            var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + extension);
            // Reflection ties the test to the method's name and parameters: if the method is
            // renamed, GetMethod returns null and Invoke throws. ErrorLog is used when no logger
            // is given.
            typeof(ExportFeaturesToCloud).GetMethod("ExportEspritFeatures", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(new ExportFeaturesToCloud(document, log ?? new ErrorLog()), new object[] { file });
            return file;
        }

        private static XElement[] XmlFeatures(string file)
        {
            var job = XDocument.Load(file).Root;
            Assert.Equal("job", job.Name.LocalName);
            // Descendants finds machiningFeature elements at any depth under the job root.
            return job.Descendants("machiningFeature").ToArray();
        }

        [Fact]
        public void WriteFeatures_Json_HoldsOneObjectPerDetectedFeature()
        {
            var json = JObject.Parse(File.ReadAllText(Export(Create(true, Features()), ".json")));

            var features = json["Features"].ToArray();
            Assert.Equal(new[] { "RectangularPocket_Stationary", "RectangularSlot_Stationary", "Shoulder_Stationary", "InternalThread_Stationary", "CircularHole_Stationary", "ExternalCylSurface_Rotating" },
                features.Select(f => (string)f["FeatureClass"]));
            Assert.All(features, f => Assert.Equal("Metric", (string)f["Units"]));
            // The slot's width 10 and length 30 follow from its 30 × 10 rectangle, and the pocket
            // keeps 40 and 20.
            Assert.Equal((5.0, 40.0, 20.0, "Edge break"), ((double)features[0]["Depth"], (double)features[0]["Length"], (double)features[0]["Width"], (string)features[0]["FeatureCornerStyle"]));
            Assert.Equal((10.0, 30.0), ((double)features[1]["Width"], (double)features[1]["Length"]));
            Assert.Equal((8.0, 1.25, 10.0), ((double)features[3]["NominalDiameter"], (double)features[3]["ThreadPitch"], (double)features[3]["ThreadLength"]));
            Assert.Equal((5.0, 12.0), ((double)features[4]["HoleDiameter"], (double)features[4]["HoleDepth"]));
            // The outer contour at 25 from 0 to −40 gives end diameter 50 and length 40. Stock to
            // remove is (60 − 50) / 2 = 5.
            Assert.Equal((5.0, 50.0, 40.0), ((double)features[5]["StockToRemove"], (double)features[5]["EndDiameter"], (double)features[5]["Length"]));
        }

        [Fact]
        public void WriteFeatures_Xml_HoldsAJobWithOneMachiningFeaturePerDetectedFeature()
        {
            var features = XmlFeatures(Export(Create(true, Features()), ".xml"));

            Assert.Equal(new[] { "3", "13", "10", "30", "27", "74" }, features.Select(f => (string)f.Attribute("featureId")));
            Assert.Equal("Pocket1", (string)features[0].Attribute("name"));
            Assert.All(features, f => Assert.Equal("Metric", (string)f.Attribute("unit")));
            Assert.Equal(("5", "0"), (Parameter(features[0], "Dp"), Parameter(features[0], "Rm")));
            Assert.Equal("10", Parameter(features[1], "Ws"));
            Assert.Equal(("50", "10"), (Parameter(features[2], "Ls"), Parameter(features[2], "Ws")));
            // In the thread size text, the pitch's decimal point is written as ^, so pitch 1.25
            // becomes M8 X 1^25.
            Assert.Equal(("M", "M8 X 1^25", "8", "1.25", "10"), (Parameter(features[3], "Fo"), Parameter(features[3], "Ts"), Parameter(features[3], "Dn"), Parameter(features[3], "Pi"), Parameter(features[3], "Lu")));
            Assert.Equal(("5", "12", "Conical", "118"), (Parameter(features[4], "Dh"), Parameter(features[4], "Lh"), Parameter(features[4], "Hb"), Parameter(features[4], "At")));
            Assert.Equal(("50", "40", "5"), (Parameter(features[5], "Dc"), Parameter(features[5], "Lc"), Parameter(features[5], "Sr")));
        }
    }
}
