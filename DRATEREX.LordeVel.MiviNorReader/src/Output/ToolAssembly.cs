/*
 * Loads one tool assembly from XML and answers queries about what it loaded. Read walks the whole
 * reader and keeps only the root node's attributes in a private table. It hands each measurements,
 * performance, graphics, toolItem, assemblyStructure and detailedStructure element to its own
 * parser through a subtree reader. After the walk it parses the id attribute and derives MainTool,
 * SecondaryTool and Insert from the collected tool items, so those three stay null until Read has
 * run. The path and coordinate-system helpers only look up what Read stored, resolving graphics
 * values against the directory given to the constructor.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using DRATEREX.LordeVel.MiviNorReader.Tools;
using DRATEREX.LordeVel.MiviNorReader.Xml;

namespace DRATEREX.LordeVel.MiviNorReader.Output
{
	public class ToolAssembly
	{
		public enum UnitType
		{
			Inch = 70,
			Metric = 71,
		}

		/// <summary>
		/// Base directory that relative graphics values are combined with; it is also passed to
		/// every ToolItem created in Read.
		/// </summary>
		private readonly string _sourceDirectory;

		/// <summary>
		/// Holds attributes of depth-0 nodes only; Name and ID come from here, and a repeated
		/// attribute name overwrites the earlier value.
		/// </summary>
		private readonly Attributes _attributes = new Attributes();
		public Items Measurements { get; } = new Items();
		public Items Performances { get; } = new Items();
		public Graphics Graphics { get; } = new Graphics();
		public ToolItems ToolItems { get; } = new ToolItems();
		/// <summary>
		/// A fresh instance is created for each assemblyStructure element, so the last one in the
		/// document wins; DetailedStructure behaves the same way.
		/// </summary>
		public AssemblyStructure AssemblyStructure { get; private set; } = new AssemblyStructure();
		public DetailedStructure DetailedStructure { get; private set; } = new DetailedStructure();

		public ToolAssembly(string sourceDirectory)
		{
			this._sourceDirectory = sourceDirectory;

			this.DocumentUnit = UnitType.Metric;
		}

		public string Name
		{
			get
			{
				return this._attributes.FindAttributeStringValue("name");
			}
		}

		public int ID { get; private set; }

		public UnitType DocumentUnit { get; set; }
		public ToolItem MainTool { get; private set; }
		public ToolItem SecondaryTool { get; private set; }

		/// <summary>
		/// The first ToolItem-group item becomes MainTool and the last further one becomes
		/// SecondaryTool; the last Cartridge is used only when no ToolItem-group item exists.
		/// Example: [ToolItem A, Cartridge C, ToolItem B, ToolItem D] gives MainTool A and
		/// SecondaryTool D, while [Cartridge C1, Cartridge C2] gives MainTool C2 and no
		/// SecondaryTool.
		/// </summary>
		private void UpdateMainTool()
		{
			ToolItem foundTool = null;
			ToolItem foundCartridge = null;
			ToolItem foundSecondaryTool = null;

			foreach (var item in this.ToolItems)
			{
				if (item.ProductGroup == ProductGroupType.ToolItem)
				{
					if (foundTool == null)
					{
						foundTool = item;
					}
					else
					{
						foundSecondaryTool = item;
					}
				}

				if (item.ProductGroup == ProductGroupType.Cartridge)
				{
					foundCartridge = item;
				}
			}

			MainTool = foundTool ?? foundCartridge;
			SecondaryTool = foundSecondaryTool;
		}

		public ToolItem Insert { get; private set; }

		/// <summary>
		/// With two or more inserts and a MainTool whose MCType name contains DRILL_INDEX, it takes
		/// the first insert whose MCType name contains INSERT_DRILL, falling back to the first
		/// insert; otherwise it takes the first insert, or null when there is none.
		/// </summary>
		private void UpdateInsert()
		{
			var foundInserts = this.ToolItems.Where(x => x.ProductGroup == ProductGroupType.Insert).ToArray();
			if (foundInserts.Length > 1)
			{
				if (this.MainTool != null)
				{
					if (this.MainTool.MCType.ToString().Contains("DRILL_INDEX"))
					{
						this.Insert = foundInserts.FirstOrDefault(x => x.MCType.ToString().Contains("INSERT_DRILL")) ?? foundInserts.First();
						return;
					}
				}
			}

			this.Insert = foundInserts.FirstOrDefault();
		}

		public void Read(XmlReader inXmlReader)
		{
			while (inXmlReader.Read())
			{
				// Attributes are taken only at depth 0, so nested elements cannot overwrite name
				// or id.
				if (inXmlReader.Depth == 0)
					while (inXmlReader.MoveToNextAttribute())
					{
						this._attributes.AddOrReplace(inXmlReader.Name, inXmlReader.Value);
					}

				if (inXmlReader.IsStartElement())
				{
					switch (inXmlReader.Name)
					{
						case "measurements":
							{
								// One Read puts the subtree reader on the measurements element
								// before Items.Read runs; closing it leaves the outer reader on
								// the element's end tag, so this loop does not visit the children
								// again.
								XmlReader readerMeasures = inXmlReader.ReadSubtree();
								readerMeasures.Read();
								this.Measurements.Read(readerMeasures);
								readerMeasures.Close();
							}
							break;
						case "performance":
							{
								XmlReader readerPerformance = inXmlReader.ReadSubtree();
								readerPerformance.Read();
								this.Performances.Read(readerPerformance);
								readerPerformance.Close();
							}
							break;
						case "graphics":
							{
								XmlReader readerGraphics = inXmlReader.ReadSubtree();
								readerGraphics.Read();
								this.Graphics.Read(readerGraphics);
								readerGraphics.Close();
							}
							break;
						case "toolItem":
							{
								// This branch has no priming Read because ToolItem.Read begins
								// with its own Read and takes the toolItem element's attributes on
								// that first step.
								var toolItem = new ToolItem(_sourceDirectory);
								var readerToolItem = inXmlReader.ReadSubtree();
								toolItem.Read(readerToolItem);
								readerToolItem.Close();
								this.ToolItems.Add(toolItem);
							}
							break;
						case "assemblyStructure":
							this.AssemblyStructure = new AssemblyStructure();
							XmlReader readerAssemblyStructure = inXmlReader.ReadSubtree();
							this.AssemblyStructure.Read(readerAssemblyStructure);
							readerAssemblyStructure.Close();
							break;
						case "detailedStructure":
							this.DetailedStructure = new DetailedStructure();
							var readerDetailedStructure = inXmlReader.ReadSubtree();
							this.DetailedStructure.Read(readerDetailedStructure);
							readerDetailedStructure.Close();
							break;
					}
				}
			}

			// Throws when id is missing or not an integer, and the message names the assembly.
			var idStr = this._attributes.FindAttributeStringValue("id");
			if (!int.TryParse(idStr, out var toolAssemblyId))
				throw new Exception($"Tool assembly '{this.Name}' identifier '{idStr}' is incorrect.");

			this.ID = toolAssemblyId;
			// The order matters because UpdateInsert reads the MainTool that UpdateMainTool sets.
			this.UpdateMainTool();
			this.UpdateInsert();
		}

		/// <summary>
		/// Returns an empty string, not null, when no model item matches; otherwise the combined
		/// path, without checking that the file exists.
		/// </summary>
		public string GetModelFullPath(Graphics.EnumComplexity inComplexity, Graphics.EnumModelFormat inModelFormat)
		{
			var result = "";

			var attributes = new Attributes();
			attributes.Add(new Tuple<string, string>("complexity", inComplexity.ToString()));
			attributes.Add(new Tuple<string, string>("format", inModelFormat.ToString()));

			var graphicsItem = this.Graphics.FindItem("model", attributes);
			if (graphicsItem != null)
			{
				result = Path.Combine(this._sourceDirectory, graphicsItem.Value);
			}

			return result;
		}

		public string GetModelFullPathNoComplexity(Graphics.EnumModelFormat inModelFormat)
		{
			var result = "";

			var attributes = new Attributes();
			attributes.Add(new Tuple<string, string>("format", inModelFormat.ToString()));

			var graphicsItem = this.Graphics.FindItem("model", attributes);
			if (graphicsItem != null)
			{
				result = Path.Combine(this._sourceDirectory, graphicsItem.Value);
			}

			return result;
		}

		public string GetImageFullPath()
		{
			var result = "";

			var attributes = new Attributes();

			var graphicsItem = this.Graphics.FindItem("image", attributes);
			if (graphicsItem != null)
			{
				result = Path.Combine(this._sourceDirectory, graphicsItem.Value);
			}

			return result;
		}

		/// <summary>
		/// Tries AntiCollision, then RenderedModel, then a format-only lookup, and returns null if
		/// the last candidate is not on disk; an empty path from a failed lookup counts as missing
		/// because File.Exists returns false for it.
		/// </summary>
		public string GetSvgFilename()
		{
			var result = this.GetModelFullPath(Graphics.EnumComplexity.AntiCollision, Graphics.EnumModelFormat.SVG);
			if (!File.Exists(result))
			{
				result = this.GetModelFullPath(Graphics.EnumComplexity.RenderedModel, Graphics.EnumModelFormat.SVG);
				if (!File.Exists(result))
				{
					result = this.GetModelFullPathNoComplexity(Graphics.EnumModelFormat.SVG);
				}
			}

			if (!File.Exists(result))
			{
				return null;
			}

			return result;
		}

		public double? GetClampingLength()
		{
			// Parses with the invariant culture, so "125.5" yields 125.5 on any locale; a missing
			// item or an unparseable value gives null.
			var item = Measurements.FirstOrDefault((Item x) => x.Tag == "ClampingLength");
			if (double.TryParse(item?.Value, NumberStyles.Any, CultureInfo.InvariantCulture, out var clampingLength))
			{
				return clampingLength;
			}
			else
			{
				return null;
			}
		}

		public IEnumerable<CoordinateSystem> GetCoordinateSystems()
		{
			// The result is deferred, so every enumeration filters Measurements again and builds
			// new CoordinateSystem objects.
			return Measurements.Where((item) => item.Tag == "CoordinateSystem").Select(CoordinateSystem.FromItem);
		}

		public CoordinateSystem GetCoordinateSystem(CoordinateSystemType csType)
		{
			return GetCoordinateSystems().FirstOrDefault(cs => cs.Type == csType);
		}

		public CoordinateSystem GetCrpCoordinateSystem()
		{
			return GetCoordinateSystem(CoordinateSystemType.CRP);
		}

		public CoordinateSystem GetMcsCoordinateSystem()
		{
			return GetCoordinateSystem(CoordinateSystemType.MCS);
		}


		public CoordinateSystem GetPcsCoordinateSystem()
		{
			return GetCoordinateSystem(CoordinateSystemType.PCS);
		}


		public CoordinateSystem GetCswCoordinateSystem()
		{
			return GetCoordinateSystem(CoordinateSystemType.CSW);
		}


		public CoordinateSystem GetCCRCoordinateSystem()
		{
			return GetCoordinateSystem(CoordinateSystemType.CCR);
		}

		/// <summary>
		/// Returns true when any tool item has productGroup AdaptiveItem; otherwise it requires a
		/// MainTool whose isoType attribute starts with 309.
		/// </summary>
		public bool HasHolderItem()
		{
			if (this.ToolItems.Any(t => t.GetAttribute("productGroup") == "AdaptiveItem"))
				return true;
			if (MainTool == null)
				return false;
			if (MainTool.GetAttribute("isoType").StartsWith("309"))
				return true;
			return false;
		}

		/// <summary>
		/// Only checks that a GDML model entry is listed, either on the assembly or on any tool
		/// item; the file on disk is not checked.
		/// </summary>
		public bool HasGDMLGraphics()
		{
			if (GetModelFullPathNoComplexity(Graphics.EnumModelFormat.GDML) != "")
				return true;
			if (this.ToolItems.Any(t => t.GetModelFullPathNoComplexity(Graphics.EnumModelFormat.GDML) != ""))
				return true;
			return false;
		}
	}
}
