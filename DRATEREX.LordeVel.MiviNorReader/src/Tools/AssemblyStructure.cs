/*
 * Reads an assemblyStructure subtree, storing the toolItemId of the root element as Root and
 * passing the connections subtree to Connections.
 */
using DRATEREX.LordeVel.MiviNorReader.Output;
using System.Xml;

namespace DRATEREX.LordeVel.MiviNorReader.Tools
{
  public class AssemblyStructure
  {
    public Connections Connections { get; } = new Connections();

    public int? Root { get; private set; }

    public void Read(XmlReader inXmlReader)
    {
      while (inXmlReader.Read())
      {
        if (inXmlReader.IsStartElement())
        {
          string str = inXmlReader.Name;
          int result;
          switch (str)
          {
            case "root":
              // Root stays null, or keeps an earlier value, when toolItemId is missing or not an
              // integer; a later root element overwrites it.
              if (int.TryParse(inXmlReader.GetAttribute("toolItemId"), out result))
              {
                this.Root = result;
                continue;
              }
              continue;
            case "connections":
              using (XmlReader subtreeReader = inXmlReader.ReadSubtree())
              {
                // Clearing first means a second connections element replaces the earlier entries
                // instead of adding to them.
                this.Connections.Clear();
                this.Connections.Read(subtreeReader);
                subtreeReader.Close();
                continue;
              }
            default:
              continue;
          }
        }
      }
    }
  }
}
