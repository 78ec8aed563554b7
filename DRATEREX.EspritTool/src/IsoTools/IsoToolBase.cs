#region Usings

#region Referenced Assemblies

using DRATEREX.LordeVel.MiviNorReader.Interface;
using DRATEREX.LordeVel.MiviNorReader.Output;
using static DRATEREX.LordeVel.MiviNorReader.Output.Graphics;
using DRATEREX.LordeVel.MiviNorReader.Tools;
using DRATEREX.EspritTool.Etl;
using DRATEREX.EspritTool.Etl.EspritEnums;
using DRATEREX.EspritTool.PropertyDefaults;
using DRATEREX.EspritTool.Properties;
using System;
using System.Linq;
using System.Text;

#endregion

#endregion

namespace DRATEREX.EspritTool.IsoTools
{
  /// <summary>
  /// Base for the ISO tool wrappers; AssemblyLta changes its offset when the runtime instance is a
  /// MillTool or a Drill.
  /// </summary>
  public abstract class IsoToolBase
  {
    protected const double
      ZeroValue = 0.0;

    /// <summary>
    /// Throws before any accessor is built when MainTool is null, so every instance holds a
    /// non-null MainTool at construction time.
    /// </summary>
    protected IsoToolBase( ToolAssembly toolAssembly)
    {
      if( toolAssembly.MainTool == null)
      {
        throw new ArgumentException( Resources.ToolAssemblyHasNoMainTool, nameof(toolAssembly));
      }

      CloudAssembly = toolAssembly; 
      var unitType = CloudAssembly.DocumentUnit;
      
      if( toolAssembly.Insert != null)
      {
        InsertProperties = new PropertyAccessor( toolAssembly.Insert, PropertyDefaultsHelper.Provider,
                                                 unitType);
      }
      else
      {
        // With no insert, insert lookups read the secondary tool, or else the main tool, so
        // InsertProperties is never built over a null item.
        var item = toolAssembly.SecondaryTool ?? toolAssembly.MainTool;
        InsertProperties = new PropertyAccessor( item, PropertyDefaultsHelper.Provider, 
                                                 unitType);
      }

      ToolProperties = new PropertyAccessor( toolAssembly.MainTool, PropertyDefaultsHelper.Provider, 
                                             unitType);
      MeasurementProperties = new PropertyAccessor( toolAssembly.Measurements, "Assembly",
                                                    PropertyDefaultsHelper.Provider, 
                                                    unitType);
    }

    public ToolAssembly CloudAssembly { get; }

    /// <summary>
    /// Falls through four sources in turn. First the measured "LTA", then coordinate-system Z
    /// positions, then the measured "OAL", and last a value built from items. At each step, a value
    /// that came from default substitution makes the code move on to the next source.
    /// </summary>
    public virtual ValueEx<double> AssemblyLta
    {
      get
      {
        // The false argument is also passed on the "OAL" read below; a result that came from
        // default substitution is not returned.
        var lta = MeasurementProperties.GetDouble( "LTA", false);

        if( !lta.UsedDefaultValueSubstitutions())
        {
          return lta;
        }

        double? zIscsCoordinate = null;
        // A CRP system gives the Z directly; otherwise the machining-zero Z is shifted by the
        // tool's cutting length or maximum cut depth.
        var iscsCs = CloudAssembly.GetCrpCoordinateSystem();

        if( iscsCs == null)
        {
          iscsCs = CloudAssembly.GetCoordinateSystem( CoordinateSystemType.MachiningZero);

          if( iscsCs != null)
          {
            double offsetFromMcs = 0;
            if( this is MillTool millTool)
            {
              offsetFromMcs = millTool.CuttingLength.Value;
            }
            else if( this is Drill drill)
            {
              offsetFromMcs = drill.DepthOfCutMaximum.Value;
            }
        
           // Example: a machining-zero Z of 30 on a MillTool with a cutting length of 10 gives 20.
           // With an MCS Z of 120, the result is 120 - 20 = 100.
           zIscsCoordinate = iscsCs.Origin.Z - offsetFromMcs;
          }
        }
        else
        {
          zIscsCoordinate = iscsCs.Origin.Z;
        }

        if( zIscsCoordinate.HasValue)
        {
          var mcsCs = CloudAssembly.GetMcsCoordinateSystem();
          // A missing MCS counts as Z = 0, so the result is the negated Z coordinate.
          lta = new ValueEx<double>(( mcsCs?.Origin.Z ?? 0d) - zIscsCoordinate.Value);
          return lta;
        }

        lta = MeasurementProperties.GetDouble( "OAL", false);

        if( !lta.UsedDefaultValueSubstitutions())
        {
          return lta;
        }

        // Starts the sum at zero; Add and Subtract below return new values rather than changing
        // this one.
        lta = new ValueEx<double>(0);

        // Without a holder item, the value comes from one combined lookup over the measurements
        // and the tool properties using comma-separated key lists, with no per-item summing.
        if( !CloudAssembly.HasHolderItem())
        {
          lta = MeasurementProperties.GetDouble( "LTA,LF,LPR,OAL", ToolProperties,
                                                 "LTA,OHX,OAL,LF");
        }
        else
        {
          // Each item adds length by its product group. A holder adds its first matching length.
          // An adapter or extension adds "LPR" only when that key is present. A tool item adds its
          // own length as worked out below. Other groups add nothing.
          foreach( ToolItem toolItem in CloudAssembly.ToolItems)
          {
            var toolItemProperties =
              new PropertyAccessor( toolItem, PropertyDefaultsHelper.Provider,
                                              CloudAssembly.DocumentUnit);

            if( toolItem.ProductGroup == ProductGroupType.Holder)
            {
              lta = lta.Add( toolItemProperties.GetDouble( "LTA,OHX,LPR,OAL"));
            }

            if( toolItem.ProductGroup == ProductGroupType.Adapter ||
                toolItem.ProductGroup == ProductGroupType.Extension)
            {
              if( toolItemProperties.Contains( "LPR"))
                lta = lta.Add( toolItemProperties.GetDouble( "LPR"));
            }

            if( toolItem.ProductGroup == ProductGroupType.ToolItem)
            {
              var itemLength = toolItemProperties.GetDouble( "LTA,OHX,LPR,LF,THUB,OAL");

              // When both keys exist, the item adds "OAL" minus "LSCMS", and the other length keys
              // are ignored.
              if( toolItemProperties.Contains( "OAL") && toolItemProperties.Contains( "LSCMS"))
              {
                lta = lta.Add( toolItemProperties.GetDouble( "OAL")).Subtract( toolItemProperties.GetDouble( "LSCMS"));
              }
              else
              {
                if( !itemLength.UsedDefaultValueSubstitutions())
                {
                  lta = lta.Add( itemLength);
                  var pl = toolItemProperties.GetDouble( "PL");

                  // A defaulted "PL" is skipped unless the MCType name contains "DRILL". Example:
                  // item length 50 with no "PL" on a non-drill item adds 50 only, because the
                  // continue skips the "PL" addition that follows.
                  if( pl.UsedDefaultValueSubstitutions())
                  {
                    if( !toolItem.MCType.ToString().ToUpperInvariant().Contains( "DRILL"))
                    {
                      continue;
                    }
                  }
                  lta = lta.Add( pl);
                }
                else
                {
                  // Reached when none of the length keys gave a real value; "OAL" minus "LS" is
                  // used even if either of them is itself a default.
                  var oal = toolItemProperties.GetDouble( "OAL");
                  var ls = toolItemProperties.GetDouble( "LS");

                  lta = lta.Add( oal).Subtract( ls);
                }
              }
            }
          }
        }
            
        return lta;
      }
    }

    protected virtual ValueEx<string> ToolCatalogNumber
    {
      get
      {
        // An empty string stands for a missing main tool or a missing attribute, so callers always
        // get a non-null value.
        return new ValueEx<string>(
          CloudAssembly.MainTool?.GetAttribute( "catalogNumber") ?? string.Empty);
      }
    }

    protected virtual ValueEx<string> InsertCatalogNumber
    {
      get
      {
        return new ValueEx<string>( CloudAssembly.Insert?.GetAttribute( "catalogNumber") ?? string.Empty);
      }
    }

    public virtual string ToolName => CloudAssembly.Name ?? string.Empty;

    public virtual bool IsValidToolItem()
    {
      return CloudAssembly.MainTool != null;
    }

    public virtual bool IsValidInsert()
    {
      return ( CloudAssembly?.MainTool != null) && ( CloudAssembly.Insert != null);            
    }

    public ISOType GetInsertOldType()
    {
      if (!IsValidInsert() || (CloudAssembly.Insert == null))
      {
        return ISOType.None;
      }

      return CloudAssembly.Insert.ISOType;
    }

    public MCType GetInsertMCType()
    {
      if (CloudAssembly != null && CloudAssembly.Insert != null)
      {
          return CloudAssembly.Insert.MCType;
      }

      return MCType.None;
    }

    /// <summary>
    /// Maps the single-letter "SC" code of the insert to a shape MCType, e.g. "K" gives
    /// INSERT_TRIANGLE and "H" gives INSERT_HEXAGONAL. A missing "SC" and the "-" code both return
    /// the insert's own MCType.
    /// </summary>
    public ValueEx<MCType> GetInsertType()
    {
      if( !IsValidInsert() || CloudAssembly.Insert == null)
      {
        return new ValueEx<MCType>(MCType.None);
      }

      var productType = InsertProperties.GetString( "SC");
      // No SC in INSERT definition use generic model
      if( productType.UsedDefaultValueSubstitutions())
      {
        return new ValueEx<MCType>(CloudAssembly.Insert.MCType); 
      }
      
      switch( productType.Value)
      {
        case "S":
          return new ValueEx<MCType>(MCType.ThreadCutterInsert);
        case "T":
          return new ValueEx<MCType>(MCType.ToolTipInsert);
        case "C":
        case "D":
        case "E":
        case "M":
        case "V":
          return new ValueEx<MCType>(MCType.INSERT_SQUARE);
        case "L":
          return new ValueEx<MCType>(MCType.INSERT_RECTANGULAR);
        case "A":
        case "B":
        case "K":
        case "N":
          return new ValueEx<MCType>(MCType.INSERT_TRIANGLE);
        case "P":
          return new ValueEx<MCType>(MCType.INSERT_PENTAGONAL);
        case "O":
          return new ValueEx<MCType>(MCType.INSERT_OCTOGONAL);
        case "H":
          return new ValueEx<MCType>(MCType.INSERT_HEXAGONAL);
        case "W":
          return new ValueEx<MCType>(MCType.INSERT_TRIGON);
        case "R":
          return new ValueEx<MCType>(MCType.INSERT_ROUND);
        case "-":  // multiple type
          return new ValueEx<MCType>(CloudAssembly.Insert.MCType);
        default:
          // Unknown codes give None, flagged as a warning with a message that holds the property
          // name and the value read.
          return new ValueEx<MCType>(MCType.None, "InsertType",
                                                                    SubstituteReason.UnknownPropertyInterpretation,
                                                                    SubstituteWarningLevel.Warning, "None", 
                                                                    
                                                                    string.Format( Resources.ParamValueNotCorrespondToInsertType, 
                                                                                   productType.Name,
                                                                                   productType.Value));
      }
    }

    public MCType GetToolType()
    {
      if (CloudAssembly?.MainTool == null)
      {
        return MCType.None;
      }

      return CloudAssembly.MainTool.MCType;
    }

    public string GetToolBrand()
    {
      // Null when there is no main tool, because of the null-conditional access.
      return CloudAssembly.MainTool?.GetAttribute( "publisher");
    }

    protected PropertyAccessor ToolProperties { get; }
 
    protected PropertyAccessor InsertProperties { get; }

    protected PropertyAccessor MeasurementProperties { get; }

    /// <summary>
    /// Splits the comma list into keys and asks the defaults provider for a metric value. The
    /// result is flagged as a missing property replaced by its default, with a warning.
    /// </summary>
    protected ValueEx<double> GetDefaultValueEx( string propertyList)
    {
      return ValueEx<double>.CreateDefault( PropertyDefaultsHelper.Provider
                                             .GetPropertyDefaultMetricValueDouble( propertyList.Split( ',')),
                                            propertyList, SubstituteReason.MissingPropertyReplaceByDefault,
                                            SubstituteWarningLevel.Warning);
    }

    /// <summary>
    /// Prefers the main tool, then the insert. When neither holds the keys, the value is read from
    /// the tool accessor again, so its own default handling fills the result.
    /// </summary>
    protected ValueEx<double> GetItemThenInsertDoublePropertyEx( string itemPropertyList, string insertPropertyList)
    {
      if( ToolProperties.Contains( itemPropertyList))
      {
        return ToolProperties.GetDouble( itemPropertyList);
      }
  
      if( InsertProperties.Contains( insertPropertyList))
      {
        return InsertProperties.GetDouble( insertPropertyList);
      }
      
      return ToolProperties.GetDouble( itemPropertyList);
    }

    protected ValueEx<string> GetItemThenInsertStringPropertyEx( string itemPropertyList, string insertPropertyList)
    {
      if( ToolProperties.Contains( itemPropertyList))
      {
        return ToolProperties.GetString( itemPropertyList);
      }

      if( InsertProperties.Contains( insertPropertyList))
      {
        return InsertProperties.GetString( insertPropertyList);
      }
      
      return ToolProperties.GetString( itemPropertyList);
    }


    /// <summary>
    /// Same order as above, but a key that is found is read with false. When neither item holds the
    /// keys, the caller's default is returned under the item key list.
    /// </summary>
    protected ValueEx<double> GetItemThenInsertDoublePropertyEx( string itemPropertyList, string insertPropertyList
                                                                 , double defaultValue)
    {
      if( ToolProperties.Contains( itemPropertyList))
      {
        return ToolProperties.GetDouble( itemPropertyList, false);
      }
  
      if( InsertProperties.Contains( insertPropertyList))
      {
        return InsertProperties.GetDouble( insertPropertyList, false);
      }
      
      return ValueEx<double>.CreateDefault( defaultValue, itemPropertyList, 
                                            SubstituteReason.MissingPropertyReplaceByDefault, 
                                            SubstituteWarningLevel.Warning);
    }

    /// <summary>
    /// String version of the item-first lookup; the caller's default is returned only when neither
    /// accessor holds its key list.
    /// </summary>
    protected ValueEx<string> GetItemThenInsertStringPropertyEx( string itemPropertyList, string insertPropertyList
                                                                 , string defaultValue)
    {
      if( ToolProperties.Contains( itemPropertyList))
      {
        return ToolProperties.GetString( itemPropertyList);
      }

      if( InsertProperties.Contains( insertPropertyList))
      {
        return InsertProperties.GetString( insertPropertyList);
      }

      return ValueEx<string>.CreateDefault( defaultValue, itemPropertyList, 
                                              SubstituteReason.MissingPropertyReplaceByDefault, 
                                              SubstituteWarningLevel.Warning);
    }

    /// <summary>
    /// Mirror of the item-first lookup: the insert is read first, and when neither item has the
    /// keys, the insert accessor supplies its default.
    /// </summary>
    protected ValueEx<double> GetInsertThenItemDoublePropertyEx( string itemPropertyList, string insertPropertyList)
    {
      if( InsertProperties.Contains( insertPropertyList))
      {
        return InsertProperties.GetDouble( insertPropertyList);
      }
  
      if( ToolProperties.Contains( itemPropertyList))
      {
        return ToolProperties.GetDouble( itemPropertyList);
      }
      
      return InsertProperties.GetDouble( insertPropertyList); 
    }

    protected ValueEx<string> GetInsertThenItemStringPropertyEx( string itemPropertyList, string insertPropertyList)
    {
      if( InsertProperties.Contains( insertPropertyList))
      {
        return InsertProperties.GetString( insertPropertyList);
      }

      if( ToolProperties.Contains( itemPropertyList))
      {
        return ToolProperties.GetString( itemPropertyList);
      }
      
      return InsertProperties.GetString( insertPropertyList);
    }

    /// <summary>
    /// Setting noDefaultSubstituteWarning lowers the level on the returned default from Warning to
    /// Info. The default is labelled with the insert key list.
    /// </summary>
    protected ValueEx<double> GetInsertThenItemDoublePropertyEx( string itemPropertyList, string insertPropertyList
                                                                 , double defaultValue, bool noDefaultSubstituteWarning = false)
    {
      if( InsertProperties.Contains( insertPropertyList))
      {
        return InsertProperties.GetDouble( insertPropertyList, false);
      }
  
      if( ToolProperties.Contains( itemPropertyList))
      {
        return ToolProperties.GetDouble( itemPropertyList, false);
      }
      
      return noDefaultSubstituteWarning
               ? ValueEx<double>.CreateDefault( defaultValue, insertPropertyList,
                                                SubstituteReason.MissingPropertyReplaceByDefault,
                                                SubstituteWarningLevel.Info)
               : ValueEx<double>.CreateDefault( defaultValue, insertPropertyList,
                                                SubstituteReason.MissingPropertyReplaceByDefault,
                                                SubstituteWarningLevel.Warning);
    }

    /// <summary>
    /// String version of the insert-first lookup with a caller default; the same flag lowers the
    /// warning level to Info.
    /// </summary>
    protected ValueEx<string> GetInsertThenItemStringPropertyEx( string itemPropertyList, string insertPropertyList
                                                                 , string defaultValue, bool noDefaultSubstituteWarning = false)
    {
      if( InsertProperties.Contains( insertPropertyList))
      {
        return InsertProperties.GetString( insertPropertyList);
      }

      if( ToolProperties.Contains( itemPropertyList))
      {
        return ToolProperties.GetString( itemPropertyList);
      }

      return noDefaultSubstituteWarning
               ? ValueEx<string>.CreateDefault( defaultValue, insertPropertyList, 
                                                SubstituteReason.MissingPropertyReplaceByDefault, 
                                                SubstituteWarningLevel.Info)
               : ValueEx<string>.CreateDefault( defaultValue, insertPropertyList, 
                                                SubstituteReason.MissingPropertyReplaceByDefault,
                                                SubstituteWarningLevel.Warning);
    }

    /// <summary>
    /// String counterpart of GetDefaultValueEx: the provider's metric string default, flagged with
    /// a warning.
    /// </summary>
    protected ValueEx<string> GetDefaultValueStringEx( string propertyList)
    {
      return ValueEx<string>.CreateDefault( PropertyDefaultsHelper.Provider
                                             .GetPropertyDefaultMetricValueString( propertyList.Split( ',')),
                                            propertyList, SubstituteReason.MissingPropertyReplaceByDefault,
                                            SubstituteWarningLevel.Warning);
    }

    public virtual ValueEx<int> FluteCount
    {
      // Falls back to 2 flutes when none of the four keys is found on the main tool.
      get { return ToolProperties.GetInt( "NOF,ZEFF,ZNF,ZEFP", 2); }
    }

    /// <summary>
    /// Returns 0 when fromItem is null or both targets are null. toItem1 is used when present,
    /// otherwise toItem2. Inch targets use ImperialOrigin. Example: from Z 10 to Z 45 gives 35, and
    /// the order of the points does not matter.
    /// </summary>
    public double DistanceZBetweenCS( ToolAssembly.UnitType targetUnit
                           , ReferencePoint fromItem
                           , ReferencePoint toItem1
                           , ReferencePoint toItem2 = null)
    {
      if ( fromItem == null ||
           ( (toItem1 == null) && (toItem2 == null)))
      {
        return 0;
      }

      ReferencePoint to = toItem1;

      if ( toItem1 == null)
      {
        to = toItem2;
      }

      if ( to != null)
      {
        if ( targetUnit == ToolAssembly.UnitType.Inch)
        {
          return Math.Abs( to.ImperialOrigin.Z - fromItem.ImperialOrigin.Z);
        }

        return Math.Abs( to.Origin.Z - fromItem.Origin.Z);
      }
      return 0;
    }

    /// <summary>
    /// All five outputs are zeroed first, so a null item or a missing reference leaves 0 rather
    /// than an unassigned value.
    /// </summary>
    public void GetSTPLengthsByComplexity( ToolItem toolItem
                            , EnumComplexity complexity
                                                 , ToolAssembly.UnitType targetUnit
                                                 , out double LPR
                                                 , out double LTA
                                                 , out double LF
                                                 , out double LSCMS
                                                 , out double PL)
    {
      LPR = 0;
      LTA = 0;
      LF = 0;
      LSCMS = 0;
      PL = 0;

      if( toolItem == null)
      {
        return;
      }

      // The as casts give null when the item found is not a CoordinateSystem, and
      // DistanceZBetweenCS turns that null into 0.
      CoordinateSystem isoCs =
        toolItem.GetReferenceItem( complexity,
                                   CoordinateSystemType.IsoStandards) as CoordinateSystem;
      CoordinateSystem referenceCs =
        toolItem.GetReferenceItem( complexity,
                                   CoordinateSystemType.Reference) as CoordinateSystem;
      CoordinateSystem cutCs =
        toolItem.GetReferenceItem( complexity,
                                   CoordinateSystemType.CUT) as CoordinateSystem;
      ReferencePoint refMcs = toolItem.GetReferenceItem( complexity, 
                                                         CoordinateSystemType.MCS);
      CoordinateSystem refCrp = toolItem.GetReferenceItem( complexity,
                                                           CoordinateSystemType.CRP)
                                  as
                                  CoordinateSystem;
      // Each length is a Z distance between two references. In the first three, the MCS or CRP
      // point is preferred and the CUT system is used when it is missing. "LSCMS" runs from the
      // ISO system to the reference system, and "PL" from the MCS point to the CRP.
      LF = DistanceZBetweenCS( targetUnit, isoCs, refMcs, cutCs);
      LTA = DistanceZBetweenCS( targetUnit, referenceCs, refMcs, cutCs);
      LPR = DistanceZBetweenCS( targetUnit, referenceCs, refCrp, cutCs);
      LSCMS = DistanceZBetweenCS( targetUnit, isoCs, referenceCs);
      PL = DistanceZBetweenCS( targetUnit, refMcs, refCrp);
    }

    /// <summary>
    /// Counts a vote for metric when the raw value is closer to the metric reference, and for inch
    /// when the value divided by 25.4 is closer. A tie adds no vote. Example: with a reference of
    /// 25.4, a value of 25.4 votes metric, while 645.16 votes inch because 645.16 / 25.4 = 25.4.
    /// </summary>
    private void isMetricOrInchCloser( double metricRefValue, double unknownUnit
                                       , ref int metricCount, ref int inchCount)
    {
      // Avoid adding to the count 0 == 0 or X == 0
      if( metricRefValue != 0 && unknownUnit != 0)
      {
        if( Math.Abs( metricRefValue - unknownUnit) < Math.Abs( metricRefValue - (unknownUnit / 25.4)))
        {
          metricCount++;
        }
        else if( Math.Abs( metricRefValue - unknownUnit) > Math.Abs( metricRefValue - (unknownUnit / 25.4)))
        {
          inchCount++;
        }
      }
    }

    /// <summary>
    /// Works out both the rendered and the anti-collision model lengths, then picks for each length
    /// separately. Example: an anti-collision "LTA" of 0 with a rendered "LTA" of 80 gives 80,
    /// while a positive anti-collision value always wins.
    /// </summary>
    public void GetSTPLengths( ToolItem toolItem
                             , ToolAssembly.UnitType targetUnit
                             , out double LPR
                             , out double LTA
                             , out double LF
                             , out double LSCMS
                             , out double PL)
    {
      LPR = 0;
      LTA = 0;
      LF = 0;
      LSCMS = 0;
      PL = 0;

      if( toolItem == null)
      {
        return;
      }

      GetSTPLengthsByComplexity( toolItem, EnumComplexity.RenderedModel, targetUnit, out double lpr1
                                 , out double lta1, out double lf1, out double lscms1, out double pl1);
      GetSTPLengthsByComplexity( toolItem, EnumComplexity.AntiCollision, targetUnit, out double lpr2
                                 , out double lta2, out double lf2, out double lscms2, out double pl2);

      // A zero or negative anti-collision result counts as missing; the same rule is used for each
      // of the five lengths below.
      if( lpr2 > 0)
      {
        LPR = lpr2;
      }
      else
      {
        LPR = lpr1;
      }

      if( lta2 > 0)
      {
        LTA = lta2;
      }
      else
      {
        LTA = lta1;
      }

      if( lf2 > 0)
      {
        LF = lf2;
      }
      else
      {
        LF = lf1;
      }

      if( lscms2 > 0)
      {
        LSCMS = lscms2;
      }
      else
      {
        LSCMS = lscms1;
      }

      if( pl2 > 0)
      {
        PL = pl2;
      }
      else
      {
        PL = pl1;
      }
    }
  }
}
