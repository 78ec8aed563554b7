/*
 * Turns an ISO tool description into an EtlTool and stamps shared data from its tool assembly onto
 * the result. Convert picks the first entry of _converters whose CanConvert accepts the tool and
 * hands off the conversion. It reports failures through ErrorLogger and returns null instead of
 * throwing. After a successful conversion, and in CreateDefaultTool, SetCommonProperties appends a
 * publisher and components comment, adds feeds-and-speeds custom properties, and records the
 * assembly ID, publishers and order numbers. The two constructor flags decide whether order
 * numbers and feeds-and-speeds values appear in comment text.
 */
using DRATEREX.EspritTool.Converters;
using DRATEREX.EspritTool.Etl;
using DRATEREX.EspritTool.FeedsAndSpeeds;
using DRATEREX.EspritTool.IsoTools;
using DRATEREX.EspritTool.Properties;
using DRATEREX.LordeVel.Errors;
using DRATEREX.LordeVel.MiviNorReader.Output;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace DRATEREX.EspritTool
{
    public class IsoToEtlConverter
    {
        /// <summary>
        /// Each of these names is also passed as the property's caption, so renaming one changes
        /// both.
        /// </summary>
        public const string MiviNorItemPublishersCustomPropertyName = "MiviNorItemPublishers";
        public const string MiviNorItemOrderNumbersCustomPropertyName = "MiviNorItemOrderNumbers";
        public const string MiviNorAssemblyIdCustomPropertyName = "MiviNorAssemblyId";
        public const string MiviNorPublisherCustomPropertyName = "MiviNorPublisher";
        public const string MiviNorOrderNumberCustomPropertyName = "MiviNorOrderNumber";

        /// <summary>
        /// Order matters: Convert takes the first converter that accepts a tool, so an earlier
        /// entry wins when two could handle the same input.
        /// </summary>
        private readonly ToolConverter[] _converters = new ToolConverter[]
        {
            new SolidEndMillConverter(),
            new IndexableEndMillConverter(),
            new DrillToolConverter(),
            new TurningToolConverter(),
            new CustomMillToolConverter()
        };

        public IsoToEtlConverter(bool includeOrderNumbersInComments, bool includeFeedsAndSpeedsInfoInComments, IErrorLogger errorLogger)
        {
            IncludeOrderNumbersInComments = includeOrderNumbersInComments;
            IncludeFeedsAndSpeedsInfoInComments = includeFeedsAndSpeedsInfoInComments;
            ErrorLogger = errorLogger;
        }

        /// <summary>
        /// Common properties are applied only when a tool was produced; every failure ends in a
        /// null return rather than an exception.
        /// </summary>
        public EtlTool Convert(IsoToolBase isoTool, ToolAssembly.UnitType toolUnit)
        {
            EtlTool etlTool = null;
            var converter = _converters.FirstOrDefault(toolConverter => toolConverter.CanConvert(isoTool));
            var convertHasThrown = false;
            if (converter != null)
            {
                try
                {
                    etlTool = converter.Convert(isoTool, ErrorLogger);
                }
                catch (Exception ex)
                {
                    ErrorLogger.LogError(ErrorLevel.Error, ex.Message, null);
                    convertHasThrown = true;
                }
            }

            if (etlTool == null)
            {
                // Skipped after an exception, so that failure is logged once with the exception's
                // message; it fires when no converter matched or the chosen converter returned
                // null.
                if (!convertHasThrown)
                {
                    ErrorLogger.LogError(ErrorLevel.Error,
                        string.Format(Resources.ToolTypeNotSupported1, isoTool.GetToolType()), null);
                }

                return null;
            }

            SetCommonProperties(etlTool, isoTool.CloudAssembly);
            return etlTool;
        }

        /// <summary>
        /// Builds an empty tool of the given type named after the assembly and applies the same
        /// comment and custom properties as Convert. The parameter under ToolUnit's code (813) is
        /// then removed, so the result carries nothing under that code whatever the constructor
        /// set.
        /// </summary>
        public EtlTool CreateDefaultTool(ToolAssembly toolAssembly, Etl.EspritEnums.ToolTechnologyType toolType,
            ToolAssembly.UnitType toolUnit)
        {
            var etlTool = new EtlTool(toolType, toolAssembly.Name, toolUnit);
            SetCommonProperties(etlTool, toolAssembly);
            etlTool.RemoveParameter(ClCode.ToolUnit.Code);
            return etlTool;
        }

        public bool IncludeOrderNumbersInComments { get; }

        public bool IncludeFeedsAndSpeedsInfoInComments { get; }
        public IErrorLogger ErrorLogger { get; }

        /// <summary>
        /// The step order fixes the comment layout: the publisher and components text is appended
        /// before any feeds-and-speeds block, so it comes first in the Comment parameter.
        /// </summary>
        private void SetCommonProperties(EtlTool etlTool, ToolAssembly toolAssembly)
        {
            AppendCommonComment(etlTool, toolAssembly);
            FillFeedsAndSpeeds(etlTool, toolAssembly);
            SetMiviNorAssemblyId(etlTool, toolAssembly.ID);
            SetMainToolKey(etlTool, toolAssembly);
        }

        /// <summary>
        /// Checks seven parameters in a fixed order and adds a custom property for each value
        /// found, regardless of IncludeFeedsAndSpeedsInfoInComments; that flag controls only the
        /// comment text. The comment is appended only if at least one value exists, so a tool
        /// without data gets no bare header.
        /// </summary>
        private void FillFeedsAndSpeeds(EtlTool etlTool, ToolAssembly toolAssembly)
        {
            var commentBuilder = new StringBuilder();
            // The builder begins with an empty line, then the header, and each value that follows
            // gets its own line break.
            commentBuilder.AppendLine();
            commentBuilder.Append(Resources.FsCommentHeader);
            var allFeedsSpeeds = new[]
            {
                FeedSpeedParameter.AxialDepthOfCut, FeedSpeedParameter.RadialWidthOfCut,
                FeedSpeedParameter.FeedPerTooth, FeedSpeedParameter.FeedRate, FeedSpeedParameter.CuttingSpeed,
                FeedSpeedParameter.SpindleSpeed, FeedSpeedParameter.FeedPerRevolution
            };
            var hasFeedSpeeds = false;
            foreach (var feedSpeedParameter in allFeedsSpeeds)
            {
                var parameterValue = FeedSpeedConverter.ExtractFromToolAssembly(toolAssembly, feedSpeedParameter);
                if (parameterValue != null)
                {
                    hasFeedSpeeds = true;
                    etlTool.AddOrUpdateCustomProperty(FeedSpeedConverter.ConvertToCustomProperty(parameterValue));
                    if (IncludeFeedsAndSpeedsInfoInComments)
                    {
                        commentBuilder.AppendLine();
                        // For inch documents, the imperial value is written when both its value
                        // and unit are present, and continue skips the metric line. Otherwise
                        // control falls through to Value and Unit, so a missing imperial unit
                        // yields the metric figure instead of a blank.
                        if (toolAssembly.DocumentUnit == ToolAssembly.UnitType.Inch)
                        {
                            if (parameterValue.ImperialValue.HasValue &&
                                !string.IsNullOrWhiteSpace(parameterValue.ImperialUnit))
                            {
                                commentBuilder.Append(
                                    $"{parameterValue.FeedSpeedParameter.Caption} ({parameterValue.FeedSpeedParameter.Symbol}): {parameterValue.ImperialValue} {parameterValue.ImperialUnit}");
                                continue;
                            }
                        }

                        commentBuilder.Append(
                            $"{parameterValue.FeedSpeedParameter.Caption} ({parameterValue.FeedSpeedParameter.Symbol}): {parameterValue.Value} {parameterValue.Unit}");
                    }
                }
            }

            if (IncludeFeedsAndSpeedsInfoInComments && hasFeedSpeeds)
            {
                etlTool.AppendNewLineToParameter(ClCode.Comment, commentBuilder.ToString());
            }
        }

        /// <summary>
        /// Stores the assembly ID under one string used as both name and caption.
        /// </summary>
        private void SetMiviNorAssemblyId(EtlTool etlTool, int assemblyId)
        {
            etlTool.AddOrUpdateCustomProperty(new EtlCustomStringProperty(MiviNorAssemblyIdCustomPropertyName,
                MiviNorAssemblyIdCustomPropertyName, assemblyId));
        }

        /// <summary>
        /// The MainTool publisher and order number are set only when MainTool exists. The item
        /// lists are written in every case: each non-blank attribute is kept in item order,
        /// duplicates included, and joined with ", ". An assembly with no such attributes therefore
        /// gets empty-string properties rather than none.
        /// </summary>
        private void SetMainToolKey(EtlTool etlTool, ToolAssembly toolAssembly)
        {
            if (toolAssembly.MainTool != null)
            {
                etlTool.AddOrUpdateCustomProperty(new EtlCustomStringProperty(
                    MiviNorPublisherCustomPropertyName, MiviNorPublisherCustomPropertyName,
                    toolAssembly.MainTool.Publisher));
                etlTool.AddOrUpdateCustomProperty(new EtlCustomStringProperty(
                    MiviNorOrderNumberCustomPropertyName, MiviNorOrderNumberCustomPropertyName,
                    toolAssembly.MainTool.OrderNumber));
            }

            var publishers = new List<string>();
            var orderNumbers = new List<string>();
            foreach (var toolItem in toolAssembly.ToolItems)
            {
                var publisher = toolItem.GetAttribute("publisher");
                var orderNumber = toolItem.GetAttribute("orderNumber");
                if (!string.IsNullOrWhiteSpace(publisher))
                {
                    publishers.Add(publisher);
                }

                if (!string.IsNullOrWhiteSpace(orderNumber))
                {
                    orderNumbers.Add(orderNumber);
                }
            }

            etlTool.AddOrUpdateCustomProperty(new EtlCustomStringProperty(MiviNorItemPublishersCustomPropertyName,
                MiviNorItemPublishersCustomPropertyName, string.Join(", ", publishers)));
            etlTool.AddOrUpdateCustomProperty(new EtlCustomStringProperty(
                MiviNorItemOrderNumbersCustomPropertyName, MiviNorItemOrderNumbersCustomPropertyName,
                string.Join(", ", orderNumbers)));
        }

        private void AppendCommonComment(EtlTool etlTool, ToolAssembly toolAssembly)
        {
            etlTool.AppendNewLineToParameter(ClCode.Comment, GetCommonComment(toolAssembly, IncludeOrderNumbersInComments));
        }

        /// <summary>
        /// Builds the publishers line, the components (catalog numbers) line and, when
        /// includeOrderNumbers is set, an order-numbers line. Publishers are de-duplicated through
        /// a HashSet, but catalog and order numbers are not. For two items with publisher X and
        /// catalog numbers A and B, the result is the Publisher label with ": X", a line break,
        /// then the Components label with ": A, B".
        /// </summary>
        public string GetCommonComment(ToolAssembly toolAssembly, bool includeOrderNumbers)
        {
            var publishers = new HashSet<string>();
            var catalogNumbers = new List<string>();
            var orderNumbers = new List<string>();
            foreach (var toolItem in toolAssembly.ToolItems)
            {
                var publisher = toolItem.GetAttribute("publisher");
                if (!string.IsNullOrWhiteSpace(publisher) && !publishers.Contains(publisher))
                {
                    publishers.Add(publisher);
                }

                var catalogNumber = toolItem.GetAttribute("catalogNumber");
                if (!string.IsNullOrWhiteSpace(catalogNumber))
                {
                    catalogNumbers.Add(catalogNumber);
                }

                var orderNumber = toolItem.GetAttribute("orderNumber");
                if (!string.IsNullOrWhiteSpace(orderNumber))
                {
                    orderNumbers.Add(orderNumber);
                }
            }

            var nl = Environment.NewLine;
            var result = string.Format("{0}: {1}", Resources.Publisher, string.Join(", ", publishers));
            result += nl + string.Format("{0}: {1}", Resources.Components, string.Join(", ", catalogNumbers));
            if (includeOrderNumbers)
            {
                result += nl + string.Format("{0}: {1}", Resources.EDPs, string.Join(", ", orderNumbers));
            }

            return result;
        }
    }
}
