/*
 * Keeps an element's attributes as an ordered list of name/value tuples, with lookups that return
 * an empty string for a missing name and an AddOrReplace that updates a value without moving it.
 */
namespace DRATEREX.LordeVel.MiviNorReader.Xml
{
    using System;
    using System.Collections.Generic;
    using System.Xml;

    public class Attributes : List<Tuple<string, string>>
    {
        public string Name
        {
            get => FindAttributeStringValue("name");
            set => AddOrReplace("name", value);
        }

        public string Description
        {
            // The key is "description", lowercased from the property name; Unit builds "unit" the
            // same way.
            get => FindAttributeStringValue(nameof(Description).ToLowerInvariant());
            set => AddOrReplace(nameof(Description).ToLowerInvariant(), value);
        }

        public string Unit => FindAttributeStringValue(nameof(Unit).ToLowerInvariant());

        public string ImperialUnit => FindAttributeStringValue("imperialUnit");

        public string ImperialValue => FindAttributeStringValue("imperialValue");

        /// <summary>
        /// Names match case-sensitively. Inserting before removing keeps the position: replacing b
        /// in [a,b,c] gives [a,b',b,c], then [a,b',c]. With duplicate names, only the first is
        /// replaced.
        /// </summary>
        public void AddOrReplace(string attributeName, string attributeValue)
        {
            var item = new Tuple<string, string>(attributeName, attributeValue);
            var index = FindAttributeIndex(attributeName);
            if (index == -1)
            {
                Add(item);
            }
            else
            {
                Insert(index, item);
                RemoveAt(index + 1);
            }
        }

        public int FindAttributeIndex(string inAttribName)
        {
            return FindIndex(delegate (Tuple<string, string> x) { return (x.Item1 == inAttribName); });
        }

        public Tuple<string, string> FindAttribute(string inAttribName)
        {
            return Find(delegate (Tuple<string, string> x) { return (x.Item1 == inAttribName); });
        }

        /// <summary>
        /// Returns "" both for a missing attribute and for one whose value is empty, so callers
        /// cannot tell the two apart.
        /// </summary>
        public string FindAttributeStringValue(string inAttribName)
        {
            string retVal = "";
            var attrib = FindAttribute(inAttribName);
            if (attrib != null)
            {
                retVal = attrib.Item2;
            }
            return retVal;
        }

        /// <summary>
        /// Joins pairs as name|value separated by commas, e.g. "name|x,unit|mm"; an empty list
        /// gives "".
        /// </summary>
        public override string ToString()
        {
            var sResult = "";
            for (var i = 0; i < Count; i++)
            {
                var item = this[i];
                if (i != 0) sResult += ",";
                sResult += item.Item1;
                sResult += "|";
                sResult += item.Item2;
            }
            return sResult;
        }
    }
}
