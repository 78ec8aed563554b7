/*
 * Builds the tool assembly list by finding each assembly element and reading it through its own
 * subtree into a ToolAssembly created with the source directory. Assemblies are appended in
 * document order, and the outer reader resumes after each one.
 */
namespace DRATEREX.LordeVel.MiviNorReader.Output
{
    using System.Collections.Generic;
    using System.Xml;

    public class ToolAssemblies : List<ToolAssembly>
    {
        public void Read(XmlReader inXmlReader, string sourceDirectory)
        {
            while (inXmlReader.Read())
            {
                if (inXmlReader.IsStartElement() && (inXmlReader.Name == "assembly"))
                {
                    using (var readerSubTree = inXmlReader.ReadSubtree())
                    {
                        var value = new ToolAssembly(sourceDirectory);
                        value.Read(readerSubTree);
                        readerSubTree.Close();
                        Add(value);
                    }
                }
            }
        }
    }
}
