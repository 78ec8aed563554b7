/*
 * Builds in-memory ESPRIT documents and features that the feature export tests feed to the
 * exporter. Create gives a document in the chosen unit with one part at index 1, whose workpiece
 * has one stock spanning Y from -30 to 30, and attaches the selected objects to the document's
 * group. Chain and OpenSides build closed milling chains from corner pairs and flag chosen sides
 * as open through a custom property on the underlying element. Ptop, Holes and Turning fill in
 * default sizes first and then let the caller's callback override them. ErrorLog keeps each logged
 * level and message so tests can assert on them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using DRATEREX.LordeVel.Errors;
using Esprit;
using EspritConstants;
using EspritFeatures;
using EspritGeometry;
using EspritProperties;

namespace DRATEREX.Tests.Features
{
    /// <summary>
    /// Builds ESPRIT stand-in documents and features for the feature export tests.
    /// </summary>
    internal static class StandInDocument
    {
        public static Document Create(bool metric, params GraphicObject[] selected)
        {
            var document = new Document { Name = "part.esp", SystemUnit = metric ? espUnitType.espUNITMETRIC : espUnitType.espUNITINCH };
            var stock = new Stock();
            // Only the Y extent of the stock is set, so a test can check features against a 60
            // unit tall stock.
            stock.BoundingBox.MinPointy = -30;
            stock.BoundingBox.MaxPointy = 30;
            // Parts is indexed from 1 here, and Turning sets PartID to 1 to match this part.
            document.Parts[1] = new Part();
            document.Parts[1].Workpiece.Stocks.Add(stock);
            foreach (var graphicObject in selected)
            {
                // Each object gets its Document set before it joins the group, so it can reach the
                // document it was selected in.
                graphicObject.Document = document;
                document.Group.Items.Add(graphicObject);
            }

            return document;
        }

        /// <summary>
        /// A chain through the corners (x, y pairs), closed back to the first; 'O' marks an open side, 'C' a closed one.
        /// </summary>
        public static FeatureChain Chain(string name, string sides, params double[] corners)
        {
            var chain = NewChain(name);
            // Corners come as x, y pairs, so a trailing odd value is ignored.
            var count = corners.Length / 2;
            for (var i = 0; i < count; i++)
            {
                // j wraps to 0 on the last corner, so four corners give the sides 0-1, 1-2, 2-3
                // and 3-0, closing the chain.
                var j = (i + 1) % count;
                chain.Add(new Segment(new Point(corners[2 * i], corners[2 * i + 1], 0), new Point(corners[2 * j], corners[2 * j + 1], 0)));
            }

            return OpenSides(chain, sides);
        }

        public static FeatureChain NewChain(string name)
        {
            return new FeatureChain { Name = name, Key = name, Depth = 5 };
        }

        public static FeatureChain OpenSides(FeatureChain chain, string sides)
        {
            // Character i of sides belongs to chain element i + 1, since the COM element index
            // starts at 1; any character but 'O' leaves that side closed, as do sides past the end
            // of the string.
            for (var i = 0; i < sides.Length; i++)
            {
                if (sides[i] == 'O')
                {
                    // The property is named after the reserved enum member and set to true on that
                    // element's custom properties.
                    Properties(((ComFeature)chain.ComGraphicObject)[i + 1].CustomProperties).Add(nameof(espReservedCustomPropertyType.espCPLocalStart_OpenEdge), true);
                }
            }

            return chain;
        }

        public static string Parameter(XElement feature, string name)
        {
            // Descendants searches the whole feature subtree, and Single throws when no parameter,
            // or more than one, has the name.
            return feature.Descendants("parameter").Single(p => (string)p.Attribute("name") == name).Value;
        }

        public static CustomProperties Properties(object customProperties)
        {
            return (CustomProperties)customProperties;
        }

        public static FeaturePtop Ptop(string name, Action<FeaturePtop> set)
        {
            // The bottom angle is stored in radians: 118° × π / 180 ≈ 2.0595.
            var ptop = new FeaturePtop { Name = name, Key = name, Diameter = 5, Depth = 12, BottomAngle = 118 * Math.PI / 180 };
            set(ptop);
            return ptop;
        }

        public static HolesFeature Holes(string name, Action<ComFeatureHole> set)
        {
            // The callback runs before the hole goes into the holes collection, so it adjusts the
            // defaults of the single hole the feature holds.
            var hole = new ComFeatureHole { HoleDiameter = 6.8, HoleDepth = 14 };
            set(hole);
            var holes = new HolesFeature { Name = name, Key = name };
            ((ComFeatureHoles)holes.ComGraphicObject).Holes.Add(hole);
            return holes;
        }

        /// <summary>
        /// A turning chain about the Z axis through the points (radius, z pairs) in the XZ plane.
        /// </summary>
        public static TurningFeatureChain Turning(string name, espTurningFeatureWorkType work, espTurningFeatureProfileType profile, params double[] points)
        {
            var chain = new TurningFeatureChain { Name = name, Key = name };
            var feature = (ComTurningChainFeature)chain.ComGraphicObject;
            feature.Name = name;
            feature.PartID = 1;
            feature.WorkType = work;
            feature.ProfileType = profile;
            // The turning axis is Z and the feature plane normal is Y, which places the profile in
            // the XZ plane.
            feature.Axis.Vector.SetXyz(0, 0, 1);
            feature.FeaturePlane.W.SetXyz(0, 1, 0);
            // Consecutive points are joined without closing back, so three points (six values)
            // give the segments for i = 0 and i = 2.
            for (var i = 0; i + 3 < points.Length; i += 2)
            {
                var segment = new ComSegmentClass();
                segment.StartPoint.SetXyz(points[i], 0, points[i + 1]);
                segment.EndPoint.SetXyz(points[i + 2], 0, points[i + 3]);
                feature.Elements.Add(new ComFeatureElement(segment));
            }

            // Radii sit at even indices and are doubled into diameters; points 10,0 and 15,-20
            // give minimum 20, maximum 30 and a bounding box length of 20 from the Z span.
            var radii = Enumerable.Range(0, points.Length / 2).Select(i => points[2 * i]).ToList();
            feature.MinimumDiameter = 2 * radii.Min();
            feature.MaximumDiameter = 2 * radii.Max();
            feature.BoundingBoxLength = Enumerable.Range(0, points.Length / 2).Select(i => points[2 * i + 1]).Max() - Enumerable.Range(0, points.Length / 2).Select(i => points[2 * i + 1]).Min();
            return chain;
        }
    }

    /// <summary>
    /// Collects each level and message in call order; the data argument is dropped.
    /// </summary>
    internal class ErrorLog : IErrorLogger
    {
        public List<(ErrorLevel Level, string Message)> Errors { get; } = new List<(ErrorLevel, string)>();

        public void LogError(ErrorLevel errorLevel, string message, object data = null)
        {
            Errors.Add((errorLevel, message));
        }
    }
}
