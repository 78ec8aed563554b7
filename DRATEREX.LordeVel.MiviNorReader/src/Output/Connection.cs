/*
 * Reads one connection element, recording the toolItemId of its machineSide and workpieceSide
 * children as the two ends of the link.
 */
namespace DRATEREX.LordeVel.MiviNorReader.Output
{
    using System.Xml;

    public class Connection
    {
        public int? MachineSide { get; private set; }

        public int? WorkpieceSide { get; private set; }

        /// <summary>
        /// Either side stays null when its element is missing or its toolItemId is not an integer;
        /// if a side appears twice, the last valid value wins.
        /// </summary>
        public void Read(XmlReader inXmlReader)
        {
            while (inXmlReader.Read())
            {
                if (inXmlReader.IsStartElement())
                {
                    switch (inXmlReader.Name)
                    {
                        case "machineSide":
                            if (int.TryParse(inXmlReader.GetAttribute("toolItemId"), out int toolItemId))
                            {
                                MachineSide = toolItemId;
                            }
                            break;
                        case "workpieceSide":
                            if (int.TryParse(inXmlReader.GetAttribute("toolItemId"), out toolItemId))
                            {
                                WorkpieceSide = toolItemId;
                            }
                            break;
                    }
                }
            }
        }
    }
}
