using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using DRATEREX.EspritTool;
using DRATEREX.EspritTool.FeedsAndSpeeds;
using EspritTechnology;

namespace DRATEREX.MiviNorExtension.FeedsAndSpeeds
{
    /// <summary>
    /// Fills the feed and speed CL codes of a technology, from the feeds-and-speeds custom properties of its tool
    /// or from a MiviNor result grid. The values come in millimeters and are written in the document's unit.
    /// </summary>
    public class FeedsAndSpeedsImporter
    {
        /// <summary>
        /// The pass whose row of PassClCodes a write goes to.
        /// </summary>
        public enum OperationPass
        {
            Rough,
            WallFinish,
            FloorFinish
        }

        /// <summary>
        /// Dividing by these gives the value in an inch document. A feed of 1000 mm/min is written
        /// as 1000 / 25.4 ≈ 39.37 in/min.
        /// </summary>
        private const double MillimetersPerInch = 25.4;
        /// <summary>
        /// A cutting speed of 100 m/min is written as 100 / 0.3048 ≈ 328.08 ft/min. Spindle speed
        /// has factor 1, so rpm is never changed.
        /// </summary>
        private const double MetersPerFoot = 0.3048;

        /// <summary>
        /// The symbols of the feeds and speeds, with their value per inch (or foot) in an inch document.
        /// </summary>
        private static readonly (string Symbol, double PerInch)[] Symbols =
        {
            (FeedSpeedPropertyName.SpindleSpeed, 1),
            (FeedSpeedPropertyName.CuttingSpeed, MetersPerFoot),
            (FeedSpeedPropertyName.FeedRate, MillimetersPerInch),
            (FeedSpeedPropertyName.FeedPerTooth, MillimetersPerInch),
            (FeedSpeedPropertyName.FeedPerRevolution, MillimetersPerInch)
        };

        /// <summary>
        /// The CL codes of each pass, in the order of <see cref="Symbols"/>.
        /// </summary>
        private static readonly Dictionary<OperationPass, ClCode[]> PassClCodes = new Dictionary<OperationPass, ClCode[]>
        {
            [OperationPass.Rough] = new[] { ClCode.SpindleSpeedRpm, ClCode.SpindleSpeedSpm, ClCode.XyFeedratePm, ClCode.XyFeedratePt, ClCode.FeedratePr },
            [OperationPass.WallFinish] = new[] { ClCode.FinishSpindleSpeedRpm, ClCode.FinishSpindleSpeedSpm, ClCode.FinishXyFeedratePm, ClCode.FinishXyFeedratePt, ClCode.FinishXyFeedratePt },
            [OperationPass.FloorFinish] = new[] { ClCode.FloorFinishSpindleSpeedRpm, ClCode.FloorFinishSpindleSpeedSpm, ClCode.FloorFinishXyFeedratePm, ClCode.FloorFinishXyFeedratePt, ClCode.FloorFinishXyFeedratePt }
        };

        /// <summary>
        /// The CL code of the technology that names the tool of its rough pass.
        /// </summary>
        public readonly int RoughToolPropertyCode = ClCode.ToolId.Code;

        /// <summary>
        /// Gives the document, its unit and the refresh after each CL code written.
        /// </summary>
        private readonly IFeedsAndSpeedsCallback _callback;

        public FeedsAndSpeedsImporter(IFeedsAndSpeedsCallback callback)
        {
            _callback = callback;
        }

        /// <summary>
        /// After the tool named by a CL code changed: the rough pass gets the tool's feeds and speeds.
        /// </summary>
        /// <param name="feeds">the feed written, or null</param>
        /// <param name="speed">the speed written, or null</param>
        public void UpdateFeedsAndSpeeds(Technology tech, int clCode, out string feeds, out string speed)
        {
            // Both stay null when no tool is found or nothing is written.
            feeds = null;
            speed = null;

            var tool = GetTool(tech, clCode);
            if (tool == null)
            {
                return;
            }

            // Properties that are missing or not numbers are left out, so Write skips their CL
            // codes.
            var values = new Dictionary<string, double>();
            foreach (var symbol in Symbols.Select(s => s.Symbol))
            {
                // The property is turned into invariant text before parsing, so a decimal point
                // reads the same in any user culture.
                if (double.TryParse(Convert.ToString(tool.CustomProperties.ValueByNameDefault(symbol, null), CultureInfo.InvariantCulture),
                        NumberStyles.Float, CultureInfo.InvariantCulture, out var value))
                {
                    values[symbol] = value;
                }
            }

            var written = Write(tech, OperationPass.Rough, values);
            // Takes the first feed written, in the order of Symbols. When none was written, the
            // default pair has a null Value.
            feeds = written.FirstOrDefault(v => v.Key == FeedSpeedPropertyName.FeedRate || v.Key == FeedSpeedPropertyName.FeedPerTooth
                                                || v.Key == FeedSpeedPropertyName.FeedPerRevolution).Value;
            // Spindle speed wins over cutting speed when both were written.
            speed = written.FirstOrDefault(v => v.Key == FeedSpeedPropertyName.SpindleSpeed || v.Key == FeedSpeedPropertyName.CuttingSpeed).Value;
        }

        /// <summary>
        /// Writes the values of a result grid (symbol without brackets → metric value) into a pass of the technology.
        /// </summary>
        public void UpdateFeedsAndSpeedsFromAPI(Technology tech, OperationPass pass, Dictionary<string, double> values)
        {
            // The written values are not needed by this caller.
            Write(tech, pass, values);
        }

        /// <summary>
        /// The tool in the document that a CL code of the technology names.
        /// </summary>
        public Technology GetTool(Technology tech, int code)
        {
            // A null technology or an empty parameter gives an empty id, and so no tool.
            var toolId = Convert.ToString(tech?[code.ToString(CultureInfo.InvariantCulture)]?.Value, CultureInfo.InvariantCulture);
            if (string.IsNullOrEmpty(toolId) || _callback.EspritDocument == null)
            {
                return null;
            }

            // Tools are matched on the text of their own tool id. The first match wins when
            // several tools share it.
            return _callback.EspritDocument.Tools.FirstOrDefault(t =>
                Convert.ToString(t[ClCode.ToolId.Code.ToString(CultureInfo.InvariantCulture)]?.Value, CultureInfo.InvariantCulture) == toolId);
        }

        public void GetPublisherOrderNumber(Technology tool, out string publisher, out string orderNumber)
        {
            // A property that is missing or not a string gives null.
            publisher = tool?.CustomProperties.ValueByNameDefault(IsoToEtlConverter.MiviNorPublisherCustomPropertyName, null) as string;
            orderNumber = tool?.CustomProperties.ValueByNameDefault(IsoToEtlConverter.MiviNorOrderNumberCustomPropertyName, null) as string;
        }

        /// <returns>The symbols written, with the values as written.</returns>
        private List<KeyValuePair<string, string>> Write(Technology tech, OperationPass pass, Dictionary<string, double> values)
        {
            // The unit is read once for the whole write.
            var isMetric = _callback.IsMetric();
            var written = new List<KeyValuePair<string, string>>();
            for (var i = 0; i < Symbols.Length; i++)
            {
                var (symbol, perInch) = Symbols[i];
                // Index i pairs a symbol with its CL code, so each row of PassClCodes must keep
                // the order and length of Symbols.
                var clCode = PassClCodes[pass][i];
                var parameter = tech[clCode.Code.ToString(CultureInfo.InvariantCulture)];
                // Skipped when the technology lacks the CL code or the value is not given. Feed
                // per revolution is also skipped whenever feed per tooth is present, so feed per
                // tooth alone sets that feed.
                if (parameter == null || !values.TryGetValue(symbol, out var value)
                    || (symbol == FeedSpeedPropertyName.FeedPerRevolution && values.ContainsKey(FeedSpeedPropertyName.FeedPerTooth)))
                {
                    continue;
                }

                // The value is stored in the document's unit.
                parameter.Value = isMetric ? value : value / perInch;
                // Tells the host page that this CL code changed, once per value written.
                _callback.DoModify(clCode.Code);
                // Records the value read back from the parameter, so the text is the value as
                // stored.
                written.Add(new KeyValuePair<string, string>(symbol, Convert.ToString(parameter.Value, CultureInfo.InvariantCulture)));
            }

            return written;
        }
    }
}
