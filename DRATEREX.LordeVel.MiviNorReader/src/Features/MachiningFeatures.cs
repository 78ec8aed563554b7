/*
 * Collects machining features from a document: Read finds each machiningFeature element at any
 * depth and parses it through its own subtree, and Write wraps all features, in list order, in a
 * machiningFeatures element.
 */
namespace DRATEREX.LordeVel.MiviNorReader.Features
{
	using System.Collections.Generic;
    using System.Xml;

	public class MachiningFeatures : List<MachiningFeature>
	{
		public void Read(XmlReader inXmlReader)
		{
			while (inXmlReader.Read())
			{
				if (inXmlReader.IsStartElement() && (inXmlReader.Name == "machiningFeature"))
				{
					var mf = new MachiningFeature();
					var xreader = inXmlReader.ReadSubtree();
					mf.Read(xreader);
					xreader.Close();
					Add(mf);
				}
			}
		}

		public void Write(XmlWriter inXmlWriter)
		{
			inXmlWriter.WriteStartElement("machiningFeatures");
			foreach (var item in this)
			{
				item.Write(inXmlWriter);
			}
			inXmlWriter.WriteEndElement();
		}
	}
}
