/*
 * Wraps one tool item read from XML. Read merges the attributes of each element its loop visits,
 * including the graphics, properties and measurements elements themselves, into one table where
 * later values replace earlier ones. It parses the contents of those three elements into separate
 * item lists. Most public properties are computed from that table on each access, so nothing is
 * cached. The model and coordinate-system lookups search the graphics and measurements lists, and
 * static helpers map the isoType, isoDescription and mcType strings to the ISOType and MCType
 * enums.
 */
using DRATEREX.LordeVel.MiviNorReader.Tools;
using DRATEREX.LordeVel.MiviNorReader.Xml;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;

namespace DRATEREX.LordeVel.MiviNorReader.Output
{
  public class ToolItem
  {
    private readonly string _sourceDirectory;
    private readonly Attributes _attributes = new Attributes();
    private readonly Items _graphics = new Items();
    private readonly Items _measurements = new Items();
    public Items Properties { get; } = new Items();

    /// <summary>
    /// IsTurningTool, IsTurningCartridge and IsUnsupportedTurningTool all test membership in this
    /// set, so a cartridge type counts as turning only if it is listed here.
    /// </summary>
    private static readonly HashSet<MCType> TurningCartridges = new HashSet<MCType>()
    {
      MCType.CARTRIDGE_INDEX_AXIAL_GROOVING,
      MCType.CARTRIDGE_INDEX_AXIAL_GROOVING_A,
      MCType.CARTRIDGE_INDEX_EXTERNAL_GROOVING_PARTING,
      MCType.CARTRIDGE_INDEX_EXTERNAL_GROOVING_PARTING_A,
      MCType.CARTRIDGE_INDEX_INTERNAL_GROOVING_PARTING,
      MCType.CARTRIDGE_INDEX_INTERNAL_GROOVING_PARTING_A,
      MCType.CARTRIDGE_INDEX_THREAD_TURNING,
      MCType.CARTRIDGE_INDEX_THREAD_TURNING_A,
      MCType.CARTRIDGE_INDEX_TURNING,
      MCType.CARTRIDGE_INDEX_TURNING_A,
      MCType.CARTRIDGE_SOLID_AXIAL_GROOVING,
      MCType.CARTRIDGE_SOLID_EXTERNAL_GROOVING_PARTING,
      MCType.CARTRIDGE_SOLID_INTERNAL_GROOVING_PARTING,
      MCType.CARTRIDGE_SOLID_THREAD_TURNING,
      MCType.CARTRIDGE_SOLID_TURNING
    };

    public CoordinateSystem ESPRIT_PCS_Override { get; set; }

    public CoordinateSystem ESPRIT_MCS_Override { get; set; }

    public CoordinateSystem ESPRIT_CSW_Left_Override { get; set; }

    public CoordinateSystem ESPRIT_CSW_Right_Override { get; set; }

    /// <summary>
    /// A missing attribute yields an empty string rather than null; OrderNumber follows the same
    /// rule.
    /// </summary>
    public string Publisher
    {
      get
      {
        string attribute = this.GetAttribute("publisher");
        return !string.IsNullOrEmpty(attribute) ? attribute : "";
      }
    }

    public string OrderNumber
    {
      get
      {
        string attribute = this.GetAttribute("orderNumber");
        return !string.IsNullOrEmpty(attribute) ? attribute : "";
      }
    }

    public int? Hand { get; set; }

    /// <summary>
    /// Returns 0 when id is missing or not an integer, so an id of 0 cannot be told apart from an
    /// absent one.
    /// </summary>
    public int Id
    {
      get
      {
        string attribute = this.GetAttribute("id");
        int result;
        return string.IsNullOrEmpty(attribute) || !int.TryParse(attribute, out result) ? 0 : result;
      }
    }

    public string UniqueId
    {
      get
      {
        return this.GetUniqueId();
      }
    }

    /// <summary>
    /// Returns None when productGroup is empty and Other when it names no ProductGroupType member;
    /// for example, "Cartridge" parses to Cartridge.
    /// </summary>
    public ProductGroupType ProductGroup
    {
      get
      {
        string attribute = this.GetAttribute("productGroup");
        if (string.IsNullOrEmpty(attribute))
          return ProductGroupType.None;
        ProductGroupType result;
        return Enum.TryParse<ProductGroupType>(attribute, out result) ? result : ProductGroupType.Other;
      }
    }

    /// <summary>
    /// Only the text before the first semicolon is mapped, and if that yields None or NA the
    /// isoDescription attribute decides. Example: for "201_5.1.2_C;X", the enum name
    /// ISO13399_201_5_1_2_C is tried first, and if it is not a member the table maps the string to
    /// ISO13399_201_C.
    /// </summary>
    public ISOType ISOType
    {
      get
      {
        string attribute = this.GetAttribute("isoType");
        ISOType isoType = ISOType.NA;
        if (!string.IsNullOrEmpty(attribute))
        {
          string[] strArray = attribute.Split(';');
          if (strArray.Length != 0)
            isoType = ToolItem.GetIsoTypeFromIsoAttr(strArray[0]);
        }
        if (isoType == ISOType.None || isoType == ISOType.NA)
          isoType = ToolItem.GetIsoTypeFromIsoDescription(this.GetAttribute("isoDescription"));
        return isoType;
      }
    }

    /// <summary>
    /// Maps the second semicolon-separated part of isoType, or returns NA when there are fewer than
    /// two parts.
    /// </summary>
    public ISOType ISOType2
    {
      get
      {
        string attribute = this.GetAttribute("isoType");
        if (string.IsNullOrEmpty(attribute))
          return ISOType.NA;
        string[] strArray = attribute.Split(';');
        return strArray.Length < 2 ? ISOType.NA : ToolItem.GetIsoTypeFromIsoAttr(strArray[1]);
      }
    }

    public bool IsLimitedSupportTurning
    {
      get
      {
        // True for a turning tool whose MCType name contains THREADING or GROOVING; for example,
        // CARTRIDGE_INDEX_AXIAL_GROOVING matches through GROOVING and through the cartridge set.
        return (this.MCType.ToString().Contains("THREADING") || this.MCType.ToString().Contains("GROOVING")) && this.IsTurningTool;
      }
    }

    public bool IsTurningTool
    {
      get
      {
        // Any one test is enough: an ISOType name starting with ISO13399_309, an MCType name
        // starting with TURN_, or membership in the cartridge set.
        return this.ISOType.ToString().StartsWith("ISO13399_309") || (this.MCType.ToString().StartsWith("TURN_") || ToolItem.TurningCartridges.Contains(this.MCType));
      }
    }

    public bool IsTurningCartridge => ToolItem.TurningCartridges.Contains(this.MCType);

    public bool IsUnsupportedTurningTool
    {
      get
      {
        return this.MCType.ToString().StartsWith("TURN_SOLID_") || ToolItem.TurningCartridges.Contains(this.MCType);
      }
    }

    public bool IsCartridge => this.MCType.ToString().StartsWith("CARTRIDGE");

    public string DinType => this.GetAttribute("dinType");

    public MCType MCType => ToolItem.MapMCType(this.GetAttribute("mcType"));

    public string Description => this._attributes.Description;

    public ToolItem(string sourceDirectory) => this._sourceDirectory = sourceDirectory;

    /// <summary>
    /// Unlike ToolAssembly.Read, this loop takes attributes at every depth it visits, so a nested
    /// element with the same attribute name replaces the toolItem's own value. Each recognised
    /// subtree is primed with one Read and closed afterwards, which leaves the outer reader on that
    /// element's end tag.
    /// </summary>
    public void Read(XmlReader inXmlReader)
    {
      while (inXmlReader.Read())
      {
        while (inXmlReader.MoveToNextAttribute())
          this._attributes.AddOrReplace(inXmlReader.Name, inXmlReader.Value);
        // IsStartElement moves the reader from the last attribute back to its owning element
        // before testing, so the attribute loop does not hide the element name.
        if (inXmlReader.IsStartElement())
        {
          switch (inXmlReader.Name)
          {
            case "graphics":
              XmlReader subtreeReader = inXmlReader.ReadSubtree();
              subtreeReader.Read();
              this._graphics.Read(subtreeReader);
              subtreeReader.Close();
              continue;
            case "properties":
              subtreeReader = inXmlReader.ReadSubtree();
              subtreeReader.Read();
              this.Properties.Read(subtreeReader);
              subtreeReader.Close();
              continue;
            case "measurements":
              subtreeReader = inXmlReader.ReadSubtree();
              subtreeReader.Read();
              this._measurements.Read(subtreeReader);
              subtreeReader.Close();
              continue;
            default:
              continue;
          }
        }
      }
    }

    /// <summary>
    /// Works like ToolAssembly.GetModelFullPath but searches this item's own graphics list,
    /// returning an empty string when nothing matches.
    /// </summary>
    public string GetModelFullPath(
      Graphics.EnumComplexity inComplexity,
      Graphics.EnumModelFormat inModelFormat)
    {
      string str = "";
      Item item = this._graphics.FindItem("model", new Attributes()
      {
        new Tuple<string, string>("complexity", inComplexity.ToString()),
        new Tuple<string, string>("format", inModelFormat.ToString())
      });
      if (item != null)
        str = Path.Combine(this._sourceDirectory, item.Value);
      return str;
    }

    public string GetModelFullPathNoComplexity(Graphics.EnumModelFormat inModelFormat)
    {
      string str = "";
      Item item = this._graphics.FindItem("model", new Attributes()
      {
        new Tuple<string, string>("format", inModelFormat.ToString())
      });
      if (item != null)
        str = Path.Combine(this._sourceDirectory, item.Value);
      return str;
    }

    /// <summary>
    /// Returns null when no CoordinateSystem measurement matches both the complexity and the type.
    /// </summary>
    public CoordinateSystem GetCoordinateSystem(
      Graphics.EnumComplexity inComplexity,
      CoordinateSystemType inCoordinateSystemType)
    {
      Item itemRef = this._measurements.FindItem("CoordinateSystem", new Attributes()
      {
        new Tuple<string, string>("complexity", inComplexity.ToString()),
        new Tuple<string, string>("type", inCoordinateSystemType.ToString())
      });
      return itemRef != null ? CoordinateSystem.FromItem(itemRef) : null;
    }

    public ReferencePoint GetReferenceItem(
      Graphics.EnumComplexity inComplexity,
      CoordinateSystemType inCoordinateSystemType)
    {
      return this.FindReferenceItem(new Attributes()
      {
        new Tuple<string, string>("complexity", inComplexity.ToString()),
        new Tuple<string, string>("type", inCoordinateSystemType.ToString())
      });
    }

    /// <summary>
    /// Falls back to a type-only lookup when the given complexity has no match, so the result may
    /// come from another complexity level.
    /// </summary>
    public ReferencePoint GetReferenceItemFromAnyComplexity(
      Graphics.EnumComplexity inComplexity,
      CoordinateSystemType inCoordinateSystemType)
    {
      return this.GetReferenceItem(inComplexity, inCoordinateSystemType) ?? this.FindReferenceItem(new Attributes()
      {
        new Tuple<string, string>("type", inCoordinateSystemType.ToString())
      });
    }

    private ReferencePoint FindReferenceItem(Attributes attributes)
    {
      Item itemRef = this._measurements.FindItem("CoordinateSystem", attributes);
      return itemRef != null ? ReferencePoint.FromItem(itemRef) : null;
    }

    /// <summary>
    /// Returns every matching measurement, not just the first.
    /// </summary>
    public List<CoordinateSystem> GetCoordinateSystems(
      Graphics.EnumComplexity inComplexity,
      CoordinateSystemType inCoordinateSystemType)
    {
      return this._measurements.FindItems("CoordinateSystem", new Attributes()
      {
        new Tuple<string, string>("complexity", inComplexity.ToString()),
        new Tuple<string, string>("type", inCoordinateSystemType.ToString())
      }).Select<Item, CoordinateSystem>(CoordinateSystem.FromItem).ToList<CoordinateSystem>();
    }

    public string GetAttribute(string attrName) => this._attributes.FindAttributeStringValue(attrName);

    /// <summary>
    /// The unit defaults to the Metric enum value cast to int; the defaults and the unit are passed
    /// through unchanged.
    /// </summary>
    public double GetPropertyDouble(
      string propertyNames,
      double defaultMetricValue = 0.0,
      double defaultInchValue = 0.0,
      int unit = (int)ToolAssembly.UnitType.Metric)
    {
      return this.Properties.FindItemDoubleValue(propertyNames, defaultMetricValue, defaultInchValue, unit, false);
    }

    public bool ContainsProperty(string propertyNames)
    {
      return this.Properties.ContainsParameter(propertyNames);
    }

    /// <summary>
    /// The description is lowercased before matching, so "Round Insert" gives ISO13399_201_R; any
    /// other text gives None.
    /// </summary>
    private static ISOType GetIsoTypeFromIsoDescription(string insertIsoDescription)
    {
      switch (insertIsoDescription.ToLowerInvariant())
      {
        case "round insert":
          return ISOType.ISO13399_201_R;
        case "parallelogram insert":
          return ISOType.ISO13399_201_A;
        case "trigon insert":
          return ISOType.ISO13399_201_W;
        case "square insert":
          return ISOType.ISO13399_201_S;
        case "hexagonal insert":
          return ISOType.ISO13399_201_H;
        case "octagonal insert":
          return ISOType.ISO13399_201_O;
        case "pentagonal insert":
          return ISOType.ISO13399_201_P;
        case "rhombic insert":
          return ISOType.ISO13399_201_C;
        case "rectangular insert":
          return ISOType.ISO13399_201_L;
        case "triangular insert":
          return ISOType.ISO13399_201_T;
        default:
          return ISOType.None;
      }
    }

    /// <summary>
    /// Tries the enum-name form first and consults the table only when that gives NA or None;
    /// strings not in the table return that NA or None unchanged.
    /// </summary>
    private static ISOType GetIsoTypeFromIsoAttr(string inIsoTypeStr)
    {
      ISOType fromEnumString = ToolItem.GetIsoTypeFromEnumString(inIsoTypeStr);
      if (fromEnumString != ISOType.NA && fromEnumString != ISOType.None)
        return fromEnumString;
      switch (inIsoTypeStr)
      {
        case "N/A":
          return ISOType.NA;
        case "201_5.1.1_T":
          return ISOType.ISO13399_201_T;
        case "201_5.1.2_S":
          return ISOType.ISO13399_201_S;
        case "201_5.1.2_C":
          return ISOType.ISO13399_201_C;
        case "201_5.1.2_D":
          return ISOType.ISO13399_201_D;
        case "201_5.1.2_E":
          return ISOType.ISO13399_201_E;
        case "201_5.1.2_F":
          return ISOType.ISO13399_201_F;
        case "201_5.1.2_G":
          return ISOType.ISO13399_201_G;
        case "201_5.1.2_M":
          return ISOType.ISO13399_201_M;
        case "201_5.1.2_V":
          return ISOType.ISO13399_201_V;
        case "201_5.1.3_P":
          return ISOType.ISO13399_201_P;
        case "201_5.1.3_H":
          return ISOType.ISO13399_201_H;
        case "201_5.1.3_O":
          return ISOType.ISO13399_201_O;
        case "201_5.1.4_W":
          return ISOType.ISO13399_201_W;
        case "201_5.2_L":
          return ISOType.ISO13399_201_L;
        case "201_5.2_A":
          return ISOType.ISO13399_201_A;
        case "201_5.2_B":
          return ISOType.ISO13399_201_B;
        case "201_5.2_K":
          return ISOType.ISO13399_201_K;
        case "201_5.3_R":
          return ISOType.ISO13399_201_R;
        case "XXXXXX":
          return ISOType.ISO13399_201_T;
        default:
          return fromEnumString;
      }
    }

    /// <summary>
    /// "N/A" maps to NA, while any other string that does not parse as an MCType member maps to
    /// None.
    /// </summary>
    private static MCType MapMCType(string inMcTypeStr)
    {
      if (inMcTypeStr == "N/A")
        return MCType.NA;
      MCType result;
      if (!Enum.TryParse<MCType>(inMcTypeStr, out result))
        result = MCType.None;
      return result;
    }

    /// <summary>
    /// Unless the ISO13399_ prefix is already present in any letter case, the method adds it and
    /// turns dots into underscores, so "201.R" becomes ISO13399_201_R. The parse itself is
    /// case-sensitive and falls back to NA.
    /// </summary>
    private static ISOType GetIsoTypeFromEnumString(string isoTypeStr)
    {
      if (!isoTypeStr.StartsWith("ISO13399_", StringComparison.InvariantCultureIgnoreCase))
        isoTypeStr = "ISO13399_" + isoTypeStr.Replace('.', '_');
      ISOType result;
      if (!Enum.TryParse<ISOType>(isoTypeStr, out result))
        result = ISOType.NA;
      return result;
    }

    /// <summary>
    /// Returns the first non-blank value among description, catalogNumber, mcType and productGroup,
    /// in that order, or an empty string if all are blank.
    /// </summary>
    public string GetDisplayName()
    {
      return new string[4]
      {
        this.GetAttribute("description"),
        this.GetAttribute("catalogNumber"),
        this.GetAttribute("mcType"),
        this.GetAttribute("productGroup")
      }.FirstOrDefault<string>(s => !string.IsNullOrWhiteSpace(s)) ?? string.Empty;
    }

    /// <summary>
    /// Uses catalogNumber when customerPartNumber is empty, so publisher P, order 12 and catalog C7
    /// give "P_12_C7"; a null piece concatenates as empty, leaving adjacent underscores.
    /// </summary>
    private string GetUniqueId()
    {
      string publisher = this.GetAttribute("publisher");
      string orderNumber = this.GetAttribute("orderNumber");
      string partNumber = this.GetAttribute("customerPartNumber");
      if (string.IsNullOrEmpty(partNumber))
        partNumber = this.GetAttribute("catalogNumber");
      return publisher + "_" + orderNumber + "_" + partNumber;
    }
  }
}
