// Stand-in for the ESPRIT API: the document of Esprit, its selection group, parts and event window, in memory.
using System.Collections.Generic;
using System.Linq;
using EspritConstants;
using EspritTechnology;

namespace Esprit
{
    public interface IDualDocument
    {
        string Name { get; }
        DocumentProperties DocumentProperties { get; }
        Group Group { get; }
        espUnitType SystemUnit { get; }
    }

    public class Document : IDualDocument
    {
        public string Name { get; set; }
        public DocumentProperties DocumentProperties { get; } = new DocumentProperties();
        public Group Group { get; } = new Group();
        public espUnitType SystemUnit { get; set; }
        public Dictionary<int, Part> Parts { get; } = new Dictionary<int, Part>();
        public ToolAssemblies ToolAssemblies { get; } = new ToolAssemblies();
        public IEnumerable<Technology> Tools => ToolAssemblies.Select(t => t.Tool);

        /// <summary>
        /// The technology on the technology page, and how it is edited.
        /// </summary>
        public Technology ActiveTechnology { get; set; }
        public espTechEditType ActiveTechnologyEditType { get; set; }
    }

    public class DocumentProperties
    {
        public string Author { get; set; }
    }

    /// <summary>
    /// The selected graphic objects, 1-based.
    /// </summary>
    public class Group
    {
        public List<GraphicObject> Items { get; } = new List<GraphicObject>();
        public int Count => Items.Count;
        public object this[int index] => Items[index - 1];
    }

    public class Part
    {
        public Workpiece Workpiece { get; } = new Workpiece();
    }

    public class Workpiece
    {
        public List<Stock> Stocks { get; } = new List<Stock>();
    }

    public class Stock
    {
        public BoundingBox BoundingBox { get; } = new BoundingBox();
    }

    /// <summary>
    /// A box in millimeters; its height is along Y, across the turning axis Z.
    /// </summary>
    public class BoundingBox
    {
        public double MinPointx { get; set; }
        public double MinPointy { get; set; }
        public double MinPointz { get; set; }
        public double MaxPointx { get; set; }
        public double MaxPointy { get; set; }
        public double MaxPointz { get; set; }
        public double Height => MaxPointy - MinPointy;
    }

    public class EventWindow
    {
        public List<string> Messages { get; } = new List<string>();

        public void AddMessage(espMessageType type, string location, string text)
        {
            Messages.Add($"{type} {location}: {text}");
        }
    }
}
