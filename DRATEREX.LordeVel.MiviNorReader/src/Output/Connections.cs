/*
 * Builds the list of connections by finding each connection element and letting Connection.Read
 * parse it through a subtree, so only that element's children are read and the outer reader
 * resumes after it.
 */
namespace DRATEREX.LordeVel.MiviNorReader.Output
{
    using System.Collections.Generic;
    using System.Xml;

    public class Connections : List<Connection>
    {
        public void Read(XmlReader inXmlReader)
        {
            while (inXmlReader.Read())
            {
                if (inXmlReader.IsStartElement() && (inXmlReader.Name == "connection"))
                {
                    using (var readerSubTree = inXmlReader.ReadSubtree())
                    {
                        var value = new Connection();
                        value.Read(readerSubTree);
                        readerSubTree.Close();
                        Add(value);
                    }
                }
            }
        }
    }
}
