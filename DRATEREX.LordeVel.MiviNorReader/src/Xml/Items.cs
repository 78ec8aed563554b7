/*
 * Holds a flat list of Items, filled by reading every child element of a wrapper and searched by
 * tag and attributes, by parameter name or by an attribute value. Name lookups take a
 * comma-separated list of candidate names, tried left to right and stopping at the first that
 * matches; the multi-match form also accepts numbered variants such as ap_1. The typed getters
 * build on these lookups, either returning a default or reporting success through a bool. They
 * parse numbers with the invariant culture after turning commas into dots.
 */
namespace DRATEREX.LordeVel.MiviNorReader.Xml
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml;
    using DRATEREX.LordeVel.MiviNorReader.Interface;
    using DRATEREX.LordeVel.MiviNorReader.Output;

    public class Items : List<Item>, IItems
    {
        /// <summary>
        /// Every start element becomes an Item read through its own subtree, so the caller must
        /// position the reader past the wrapper element first, as MachiningFeature.Read does.
        /// </summary>
        public void Read(XmlReader inXmlReader)
        {
            while (inXmlReader.Read())
            {
                if (inXmlReader.IsStartElement())
                {
                    var item = new Item();
                    var xreader = inXmlReader.ReadSubtree();
                    item.Read(xreader);
                    xreader.Close();
                    Add(item);
                }
            }
        }

        public void Write(XmlWriter inXmlWriter)
        {
            // The wrapper is always named parameters, whatever the list holds.
            inXmlWriter.WriteStartElement("parameters");
            foreach (var item in this)
            {
                item.Write(inXmlWriter);
            }
            inXmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Tuples compare by name and value, so every pair in inAttributes must appear in the item.
        /// An empty set matches the first item with the tag, and null is returned when nothing
        /// matches.
        /// </summary>
        public Item FindItem(string inTag, Attributes inAttributes)
        {
            return Find(x => x.Tag == inTag &&
                             (x.Attributes.Intersect(inAttributes)).Count() == inAttributes.Count);
        }

        /// <summary>
        /// Same test as FindItem, returning all matches in list order, or an empty list.
        /// </summary>
        public List<Item> FindItems(string inTag, Attributes inAttributes)
        {
            return FindAll(x => x.Tag == inTag &&
                                (x.Attributes.Intersect(inAttributes)).Count() == inAttributes.Count);
        }

        /// <summary>
        /// Candidates are not trimmed, so "ap, ae" looks up " ae". Each is matched exactly against
        /// Name; the first candidate with a match wins, and null is returned when none match. An
        /// item without a name attribute has Name "", so an empty candidate matches it.
        /// </summary>
        public Item FindItemFromNames(string names)
        {
            var item = new Item();
            var arr = names.Split(',');
            foreach (var tmpStr in arr)
            {
                item = Find(x => x.Name == tmpStr);
                if (item != null) break;
            }
            return item;
        }

        /// <summary>
        /// A candidate matches its own name, or that name plus an underscore and an integer: "ap"
        /// finds "ap", "ap_1" and "ap_12" but not "apx" or "ap_a". Returns the matches for the
        /// first candidate that has any, or else an empty list.
        /// </summary>
        public List<Item> FindAllItemFromNames(string names)
        {
            var items = new List<Item>();
            var arr = names.Split(',');
            foreach (var tmpStr in arr)
            {
                items = FindAll(x =>
	                x.Name.StartsWith(tmpStr) &&
	                (x.Name.Length == tmpStr.Length ||
	                 x.Name.Length > tmpStr.Length &&
	                 x.Name[tmpStr.Length] == '_' &&
	                 int.TryParse(x.Name.Substring(tmpStr.Length + 1), out _)));
                if (items.Count > 0) break;
            }
            return items;
        }

        /// <summary>
        /// Picks the largest matching value, or the smallest when ifMultipleValueGetMin is set,
        /// always from Value and never from ImperialValue. The unit only selects which default
        /// applies when nothing matches, and a value that cannot be parsed throws. Example: items
        /// ap=2 and ap_1=3 give 3, or 2 with the flag.
        /// </summary>
        public double FindItemDoubleValue(string inParamName, double defaultMetricValue = 0.0, double defaultInchValue = 0.0, int unit = (int)ToolAssembly.UnitType.Metric, bool ifMultipleValueGetMin = false)
        {
            var defaultValue = defaultMetricValue;
            if (unit != (int)ToolAssembly.UnitType.Metric)
            {
                defaultValue = defaultInchValue;
            }
            var value = defaultValue;
            var items = FindAllItemFromNames(inParamName);
            // The sentinels start at the far end so the first parsed value always replaces them;
            // if they survive, no item matched and the default is used.
            value = double.MinValue;
            var tmpVal = double.MinValue;
            if (ifMultipleValueGetMin)
            {
                value = double.MaxValue;
                tmpVal = double.MaxValue;
            }
            if (items.Count > 0)
            {
                foreach (var tmpItem in items)
                {
                    // Commas become dots, so "2,5" parses as 2.5 under the invariant culture.
                    tmpVal = Convert.ToDouble((tmpItem.Value.Replace(',', '.')), System.Globalization.CultureInfo.InvariantCulture);
                    if ((!ifMultipleValueGetMin && (tmpVal > value)) ||
                        (ifMultipleValueGetMin && (tmpVal < value)))
                    {
                        value = tmpVal;
                    }
                }
            }
            if ((value == double.MinValue) || (value == double.MaxValue))
            {
                value = defaultValue;
            }
            return value;
        }

        /// <summary>
        /// Uses the first item whose attrName attribute equals attrValue; no match (First throws)
        /// or unparsable text returns inDefVal.
        /// </summary>
        public double FindItemByAttributeDoubleValue(string attrName, string attrValue, double inDefVal = 0)
        {
            var value = inDefVal;
            try
            {
                value = Convert.ToDouble((this.First(x => x.FindAttributeStringValue(attrName) == attrValue).Value.Replace(',', '.')), System.Globalization.CultureInfo.InvariantCulture);
                return value;
            }
            catch (Exception)
            {
                return value;
            }
        }

        /// <summary>
        /// Same lookup as FindItemByAttributeDoubleValue but reports success; on failure, value is
        /// 0 and the result is false.
        /// </summary>
        public bool TryFindItemByAttributeDoubleValue(string attrName, string attrValue, out double value)
        {
            value = 0;
            try
            {
                var item = this.First(x => x.FindAttributeStringValue(attrName) == attrValue);
                value = Convert.ToDouble(item.Value.Replace(',', '.'), System.Globalization.CultureInfo.InvariantCulture);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Imperial units read ImperialValue, which Item.Read fills from Value when the file has
        /// none. Items whose text is not a number are skipped rather than failing the call. False
        /// means no parseable match, with value left at double.MinValue and paramName empty; on
        /// success, paramName gives the winning item's name, e.g. "ap_1".
        /// </summary>
        public bool TryFindItemDoubleValue(string propertyList, out string paramName, out double value, int unit = (int)ToolAssembly.UnitType.Metric, bool ifMultipleValueGetMin = false)
        {
            paramName = string.Empty;
            value = double.MinValue;

            var items = FindAllItemFromNames(propertyList);
            double? doubleValue = double.MinValue;

            if (items.Count > 0)
            {
                // Create a list of tuples to store determine min and max.
                var doubleValues = new List<Tuple<string, double>>();

                foreach (var tmpItem in items)
                {
                    try
                    {
                        if (unit == (int)ToolAssembly.UnitType.Metric)
                        {
                            doubleValue = Convert.ToDouble((tmpItem.Value.Replace(',', '.')), System.Globalization.CultureInfo.InvariantCulture);
                        }
                        else
                        {
                            doubleValue = tmpItem.ImperialValue != null
                                ? Convert.ToDouble((tmpItem.ImperialValue.Replace(',', '.')), System.Globalization.CultureInfo.InvariantCulture)
                                : Convert.ToDouble((tmpItem.Value.Replace(',', '.')), System.Globalization.CultureInfo.InvariantCulture);
                        }
                    }
                    catch (FormatException)
                    {
                        doubleValue = null;
                    }

                    if (doubleValue != null)
                        doubleValues.Add(new Tuple<string, double>(tmpItem.Name, doubleValue.GetValueOrDefault()));
                }

                if (doubleValues.Count > 0)
                {
                    if (!ifMultipleValueGetMin)
                    {
                        // The strict comparison keeps the earlier item on ties, so equal values
                        // report the first name in list order.
                        var maxTuple = doubleValues.Aggregate((max, current) => (current.Item2 > max.Item2) ? current : max);
                        value = maxTuple.Item2;
                        paramName = maxTuple.Item1;
                    }
                    else
                    {
                        var minTuple = doubleValues.Aggregate((min, current) => (current.Item2 < min.Item2) ? current : min);
                        value = minTuple.Item2;
                        paramName = minTuple.Item1;
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Exact-name lookup only, without the numbered variants; returns defaultValue, null by
        /// default, when no candidate matches.
        /// </summary>
        public string FindItemStringValue(string inParamName, string defaultValue = null)
        {
            var value = defaultValue;
            var item = FindItemFromNames(inParamName);
            if (item != null)
            {
                value = Convert.ToString(item.Value);
            }
            return value;
        }

        /// <summary>
        /// Reports the matched item's name alongside its value; a false result leaves both empty.
        /// </summary>
        public bool TryFindItemStringValue(string propertyList, out string paramName, out string value)
        {
            paramName = string.Empty;
            value = string.Empty;
            var item = FindItemFromNames(propertyList);

            if (item != null)
            {
                try
                {
                    value = Convert.ToString(item.Value);
                    paramName = item.Name;
                    return true;
                }
                catch (FormatException)
                {
                    return false;
                }
            }
            else
                return false;
        }

        /// <summary>
        /// Convert.ToInt32 does not accept decimals, so "2.5" or "2,5" fails and, like a missing
        /// item, yields defaultValue.
        /// </summary>
        public int FindItemIntegerValue(string inMeasurementTag, int defaultValue = 0)
        {
            var value = defaultValue;
            try
            {
                var item = FindItemFromNames(inMeasurementTag);
                if (item != null)
                {
                    value = Convert.ToInt32(item.Value, System.Globalization.CultureInfo.InvariantCulture);
                }
            }
            catch
            {
            }
            return value;
        }

        /// <summary>
        /// Only FormatException is caught; text outside the Int32 range raises OverflowException to
        /// the caller.
        /// </summary>
        public bool TryFindItemIntegerValue(string propertyList, out string paramName, out int value)
        {
            value = 0;
            paramName = string.Empty;
            var item = FindItemFromNames(propertyList);

            if (item != null)
            {
                try
                {
                    value = Convert.ToInt32(item.Value, System.Globalization.CultureInfo.InvariantCulture);
                    paramName = item.Name;
                    return true;
                }
                catch (FormatException)
                {
                    return false;
                }
            }
            else
                return false;
        }

        /// <summary>
        /// Exact-name match only, so "ap" is not found when the list holds only "ap_1".
        /// </summary>
        public bool ContainsParameter(string paramNames)
        {
            return FindItemFromNames(paramNames) != null;
        }
    }
}
