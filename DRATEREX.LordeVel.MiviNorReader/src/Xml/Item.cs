/*
 * Represents one XML element as a tag, an attribute list, a text value and an imperial counterpart
 * value. Read fills these from an element subtree, keeping the metric and imperial values
 * consistent for millimetre items. Write emits the tag, attributes and value again. Items builds
 * its lists from these and searches them by name, attribute or value.
 */
using System;
using System.Globalization;
using System.Xml;

namespace DRATEREX.LordeVel.MiviNorReader.Xml
{
    public class Item
    {
        public string Tag { get; set; }

        public Attributes Attributes { get; set; }

        public string Name
        {
            get => Attributes.Name;
            set => Attributes.Name = value;
        }

        public string Description
        {
            get => Attributes.Description;
            set => Attributes.Description = value;
        }

        public string Unit => Attributes.Unit;

        public string ImperialUnit => Attributes.ImperialUnit;

        public string Value { get; set; }
        public string ImperialValue { get; set; }

        public Item()
        {
            Value = Tag = ImperialValue = "";
            Attributes = new Attributes();
        }

        public Item(string tag, Attributes attributes, string value, string imperialValue)
        {
            Tag = tag;
            Value = value;
            ImperialValue = imperialValue;
            Attributes = attributes;
        }

        /// <summary>
        /// Copies the reference to the attribute list, so both items share it and renaming one
        /// renames the other.
        /// </summary>
        public Item(Item dataNode)
        {
            Tag = dataNode.Tag;
            Value = dataNode.Value;
            ImperialValue = dataNode.ImperialValue;
            Attributes = dataNode.Attributes;
        }

        public virtual void Read(XmlReader inXmlReader)
        {
            while (inXmlReader.Read())
            {
                if (inXmlReader.IsStartElement())
                {
                    // Reset first so that a missing imperialValue attribute can be detected and
                    // filled from Value below.
                    ImperialValue = "";

                    while (inXmlReader.MoveToNextAttribute())
                    {
                        var tmpAttName = inXmlReader.Name;
                        var tmpAttValue = inXmlReader.Value;
                        var newAttrib = new Tuple<string, string>(tmpAttName, tmpAttValue);
                        if (tmpAttName == "imperialValue")
                        {
                            ImperialValue = tmpAttValue;
                        }
                        // Uses Add, not AddOrReplace, so reading into an item that already holds
                        // attributes keeps the older entries in front, and lookups find those
                        // first.
                        Attributes.Add(newAttrib);
                    }

                    // Collects the element's text; a value with no imperialValue attribute gets
                    // the same text as its imperial value.
                    Value = inXmlReader.ReadString();
                    if (ImperialValue == "")
                    {
                        ImperialValue = Value;
                    }
                    try
                    {
	                    double val = double.Parse(Value, CultureInfo.InvariantCulture);
	                    double valImp = double.Parse(ImperialValue, CultureInfo.InvariantCulture);

	                    //convert mm/in in case of unit difference
	                    if (Unit == "mm")
	                    {
		                    // Fills whichever side is zero from the other. With unit mm, Value "0"
		                    // and imperialValue "2" give Value "50.8", and Value "25.4" with
		                    // imperialValue "0" gives ImperialValue "1". Non-numeric text makes
		                    // Parse throw, and the catch leaves both values as read.
		                    if (val == 0 && valImp != 0)
			                    Value = (valImp*25.4).ToString(CultureInfo.InvariantCulture);
		                    else if (valImp == 0 && val != 0)
			                    ImperialValue = (val/25.4).ToString(CultureInfo.InvariantCulture);
	                    }
                    }
                    catch
                    {
                    }
                    // Taken after ReadString, when for a text-only element the reader is on its
                    // closing tag, which carries the same name.
                    Tag = inXmlReader.Name;
                }
            }
        }

        /// <summary>
        /// Writes attributes in list order, so an imperialValue read from the file goes back out as
        /// an attribute, while the ImperialValue property itself is not written.
        /// </summary>
        public virtual void Write(XmlWriter inXmlWriter)
        {
            inXmlWriter.WriteStartElement(Tag);
            foreach (var item in Attributes)
            {
                inXmlWriter.WriteAttributeString(item.Item1, item.Item2);
            }
            inXmlWriter.WriteValue(Value);
            inXmlWriter.WriteEndElement();
        }

        public Tuple<string, string> FindAttribute(string attributeName)
        {
            return Attributes.Find(delegate (Tuple<string, string> x) { return x.Item1 == attributeName; });
        }

        /// <summary>
        /// Same empty-string fallback as Attributes.FindAttributeStringValue.
        /// </summary>
        public string FindAttributeStringValue(string attributeName)
        {
            string retVal = "";
            var attrib = FindAttribute(attributeName);
            if (attrib != null)
            {
                retVal = attrib.Item2;
            }
            return retVal;
        }
    }
}
