using System;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using NLog;

using WpfGameLib;
using CommonLib;

namespace ProvisioningLib
{
  //========================================
  [Serializable()]
  public class UnitRangeItem
  {
    /// <summary>
    /// One weighted entry: a range category (TypeValue), the Unit type it yields (UTypeValue), two
    /// numbers and the commodities it needs. The public fields and read/write properties are what
    /// XmlSerializer saves.
    /// </summary>
    public static string CLASS_NAME = typeof(UnitRangeItem).ToString();
    private static Logger logger = LogManager.GetCurrentClassLogger();
    /// <summary>
    /// XmlSerializer writes these members by name. Renaming one stops saved files that use the old
    /// name from loading, while reordering or inserting members does not change the files.
    /// </summary>
    [XmlType("RangeUnitType")]
    public enum UnitType
    {
      NEW,    // allow any sort, the default at the Add (Aux Units) button
      PARADE,   // moved to the head of the list for now, this is the part that forces you to put new troops before your backbone, so they go away and you have to choose again.  sad but true.
      CAVALRY,
      CAVALRY2,
      FOOTINF,
      MORTARINF,  // shifted to be alphabetic and place new entries anywhere...
      JEEPMORTAR,
      JEEPFIELD,
      JEEPINF,
      JEEPPISTOL,
      JEEPRIFLE2,
      RIFLEINF,
      MGINF,
      TRUCKINF,
      TRUCKRIFLE,    // shifted to be alphabetic and place new entries anywhere...
      TRUCK_MORTAR,
      TRUCK_FIELD,
      TRUCK_ARTY,
      MOTORIZED,
      MOTORIZED2,
      MOTORIZEDMG,
      HALFTRACKS,
      TRACKMG,   // shifted to be alphabetic and place new entries anywhere...
      TRACK_FIELD,
      TRACK_ARTY,
      MECHANIZED,
      RECON,
      ARMCAR,
      LIGHTTANK,
      LICHTE,
      HEAVYTANK,
      SCHWERE,
      SPY,
      SHIP,
      AIR
    } // UnitType
    //======================================

    public Unit.UnitType UTypeValue;
    private UnitType mType;
    public UnitType TypeValue
    {
      get { return mType; }
      set { mType = value; }
    }

    private int mFromNumber;
    public int FromNumberValue
    {
      get { return mFromNumber; }
      set { mFromNumber = value; }
    }

    private int mToNumber;
    public int ToNumberValue
    {
      get { return mToNumber; }
      set { mToNumber = value; }
    }

    private CommodityList mCommodities;
    public CommodityList CommoditiesValue
    {
      get { return mCommodities; }
      set { mCommodities = value; }
    }


    public UnitRangeItem()
    {
      Reset();
    }

    public UnitRangeItem(UnitType aType, Unit.UnitType aUType,
                         int aFromNumber, int aToNumber,
                         CommodityList aCommodities)
    {
      Set(aType, aUType, aFromNumber, aToNumber, aCommodities);
    }

    public UnitRangeItem(UnitRangeItem aItem)
    {
      Set(aItem);
    }

    /// <summary>
    /// Weight form used by BuildRange: the weight is stored in mToNumber and mFromNumber is fixed
    /// at 0.
    /// </summary>
    public UnitRangeItem(UnitType aRangeUnitType, Unit.UnitType aUnitType, 
                          int aWeight, List<CommodityItem> aCommodities)
    {
      mType = aRangeUnitType;
      UTypeValue = aUnitType;
      mFromNumber = 0;
      mToNumber = aWeight;
      mCommodities = new CommodityList(aCommodities, 0);
    }

    public void Reset()
    {
      // Defaults after Reset are PARADE/INF with both numbers at -1 and an empty commodity list.
      // Loaded or built items overwrite all of these.
      mType = UnitType.PARADE;
      UTypeValue = Unit.UnitType.INF;
      mFromNumber = -1;
      mToNumber = -1;

      mCommodities = new CommodityList();
    }

    public void Set(UnitType aType, Unit.UnitType aUType,
                    int aFromNumber, int aToNumber,
                    CommodityList aCommodities)
    {
      mType = aType;
      UTypeValue = aUType;
      mFromNumber = aFromNumber;
      mToNumber = aToNumber;

      // Explicit copy for each item
      mCommodities = new CommodityList(aCommodities);
    }

    public void Set(UnitRangeItem aFrom)
    {
      mType = aFrom.mType;
      UTypeValue = aFrom.UTypeValue;
      mFromNumber = aFrom.mFromNumber;
      mToNumber = aFrom.mToNumber;

      // Explicit copy for each item
      mCommodities = new CommodityList(aFrom.mCommodities);
    }

    //=========
    // Object

    // We redefine ToString here not to be an exact duplicate
    public static string ToStringP(UnitRangeItem aValue)
    {
      if (aValue == null)
      {
        return "null";
      }
      return aValue.ToString();
    }

    public override string ToString()
    {
      // Shows only the commodity count, not the commodities themselves.
      return "mType=" + mType.ToString() +
            ", UType=" + UTypeValue.ToString() +
            ", mFromNumber=" + mFromNumber.ToString() + ", mToNumber=" + mToNumber.ToString() +
            ", mCommodities= " + ((mCommodities == null) ? "null" : "(Cnt=" + mCommodities.GetCount().ToString() + ")");
    }  // ToString

    #region Logit

    // Different output levels based on aDepth
    public void Logit(LogLevel aLevel, string aIndent, string aHeader, IdLibrary.LogDocDepth aDepth)
    {
      string lst = LogitDetailToString(aLevel, aIndent, aHeader, aDepth);
      logger.Log(aLevel, lst);
    }

    public string LogitDetailToString(LogLevel aLevel, string aIndent, string aHeader, IdLibrary.LogDocDepth aDepth)
    {
      // Returns an empty string when the logger would drop this level, so the string is not built.
      if (!IdLibrary.WithinLoggerLevel(logger, aLevel))
      {
        return "";
      }

      StringBuilder lsb = new StringBuilder();

      //------
      // For sub objects, call the sub-object's Logit output.
      // For 1-line classes, don't add extra linefeeds as one-lines are barely readable as-is.

      //------
      if (aDepth == IdLibrary.LogDocDepth.ONELINER)
      {
        lsb.Append(aIndent + aHeader + " " + ToString());
        return lsb.ToString();
      }
      //------

      lsb.AppendLine(aIndent + aHeader + " UnitRangeItem (" + aDepth.ToString() + "):");
      lsb.AppendLine(aIndent + "    " + 
            "mType=" + mType.ToString() + ", UType=" + UTypeValue.ToString() + 
            ", mFromNumber=" + mFromNumber.ToString() + ", mToNumber=" + mToNumber.ToString());
      lsb.AppendLine();

      if ((mCommodities == null) || (mCommodities.GetCount() < 1))
      {
        lsb.Append(aIndent + "    mCommodities is null or empty");
      }
      else
      {
        lsb.AppendLine(aIndent + "    mCommodities (Count=" + mCommodities.GetCount().ToString() + "):");
        for (int i = 0; i < mCommodities.GetCount(); i++)
        {
          string lstr;
          // Children are logged one level shallower than the parent: DETAIL stays DETAIL, LIST
          // becomes TERSE and TERSE becomes ONELINER. A ONELINER parent returns before this loop.
          // Other depths print "unknown" per entry.
          switch (aDepth)
          {
            case IdLibrary.LogDocDepth.DETAIL:
              lstr = mCommodities[i].LogitDetailToString(aLevel, aIndent + "    ", "[" + i.ToString() + "]:", aDepth);
              break;
            case IdLibrary.LogDocDepth.LIST:
              lstr = mCommodities[i].LogitDetailToString(aLevel, aIndent + "    ", "[" + i.ToString() + "]:", IdLibrary.LogDocDepth.TERSE);
              break;
            case IdLibrary.LogDocDepth.TERSE:
              lstr = mCommodities[i].LogitDetailToString(aLevel, aIndent + "    ", "[" + i.ToString() + "]:", IdLibrary.LogDocDepth.ONELINER);
              break;
            default:
              lstr = "unknown";
              break;
          }
          lsb.AppendLine(lstr);
        }
      }

      lsb.AppendLine(aIndent + "    End of UnitRangeItem");

      return lsb.ToString();
    }  // LogitDetailToString

    #endregion Logit


    //========================================
    // Serializing to XML
    //========================================
    #region Serializing

    // ToXML/FromXML will convert to and from 1 large string.
    // Use File read/write to do the same for a bunch to be stored in a single file
    public string ToXML()
    {
      try
      {
        XmlSerializer lserializer = new XmlSerializer(typeof(UnitRangeItem));

        // Writer with UTF-8 for forging alliances
        using (StringWriter lWriter = new IdLibrary.Utf8StringWriter())
        {
          lserializer.Serialize(lWriter, this);
          return lWriter.ToString();
        } // using
      }
      catch (Exception ex)
      {
        logger.Error("ToXML: Exception '" + ex + "'");
        throw new Exception("ToXML", ex);
      }

    }  // ToXML

    // WARNING: This does the assign, but doesn't Set into this!!!  So you can't use this as an alternate constructor!
    // If you try you'll get 'use of unassigned local variable 'fi2'
    // So use the following like:  FileInfoItem fi2 = new FileInfoItem(); fi2.FromXML(xml);
    // Yes, that's all more verbose than a C++ type statement like FileInfoItem fi2 = xml;
    public UnitRangeItem FromXML(string xml)
    {
      // Null or empty input gives null, not an exception and not an empty item.
      UnitRangeItem lval = null;

      if ((xml != null) && (xml.Length > 0))
      {
        try
        {
          XmlSerializer lserializer = new XmlSerializer(typeof(UnitRangeItem));

          XmlReaderSettings lSettings = new XmlReaderSettings();
          // Input containing a DTD throws instead of being read, and with no resolver nothing
          // outside the string is fetched. The exception is logged and rethrown wrapped.
          lSettings.DtdProcessing = DtdProcessing.Prohibit;
          lSettings.XmlResolver = null;
          using (XmlReader lXmlReader = XmlReader.Create(new StringReader(xml), lSettings))
          {
            lval = ((UnitRangeItem)lserializer.Deserialize(lXmlReader));
          }
        }
        catch (Exception ex)
        {
          logger.Error("FromXML: Got exception '" + ex + "'");
          throw new Exception("FromXML", ex);
        }
      }
      return lval;
    }  // FromXML

    public bool WriteFile(string fileName)
    {
      try
      {
        // Any exception from opening the file or from ToXML is logged at Info and reported as
        // false, not thrown.
        using StreamWriter lWriter = new StreamWriter(fileName);
        lWriter.Write(ToXML());
        lWriter.Close();
      }
      catch (Exception ex)
      {
        logger.Info("WriteFile: Got exception '" + ex + "'");
        return false;
      }
      return true;
    } // WriteFile

    public bool ReadFile(string fileName)
    {
      try
      {
        using StreamReader lReader = new StreamReader(fileName);
        string lstr = lReader.ReadToEnd();
        lReader.Close();

        // An empty file makes FromXML return null, and Set(null) then throws before any field
        // changes. The catch turns that into false, so this object is left as it was.
        UnitRangeItem lTemp = FromXML(lstr);
        // Fields change only after a full successful parse. A parse failure returns false with the
        // old contents intact.
        Set(lTemp);
      }
      catch (Exception ex)
      {
        logger.Info("ReadFile: Got exception '" + ex + "'");
        return false;
      }
      return true;
    } // ReadFile

    #endregion Serializing


    //========================================
    #region Tester

    // Tester
    // NOTE: This writes then reads the file testUnitRange.xml
    public static bool Tester()
    {
      // The path is relative, so the file lands in the current directory. The list Tester uses the
      // same name, so running both overwrites one file.
      string lFileName = "testUnitRange.xml";
      logger.Info("");
      logger.Info("Tester:1:");

      // Local objects
      UnitRangeItem lItem0;
      UnitRangeItem lItem1;
      UnitRangeItem lItem2;

      try
      {
        // Test2: constructors
        lItem0 = new UnitRangeItem();

        lItem1 = BuildSample(1);
        lItem2 = new UnitRangeItem(lItem1);
        // Changing the copy shows that the copy constructor does not share state with lItem1.
        lItem2.TypeValue = UnitRangeItem.UnitType.CAVALRY;
      }
      catch (Exception ex)
      {
        logger.Error("Tester: Constructor test got ex: " + ex);
        return false;
      }

      // Test3: Logit/ToStringP
      try
      {
        logger.Info("Tester: ToStringP(fi2)=[" + ToStringP(lItem1) + "]");
        logger.Info("");
        lItem1.Logit(LogLevel.Info, "", "Tester: Logit without indent:", IdLibrary.LogDocDepth.DETAIL);
        lItem2.Logit(LogLevel.Info, "   ", "Tester: Logit with indent:", IdLibrary.LogDocDepth.ONELINER);
      }
      catch (Exception ex)
      {
        logger.Error("Tester: Logit test got ex: " + ex);
        return false;
      }

      // Test6: Serializing to/from file
      try
      {
        logger.Info("");
        if (!lItem1.WriteFile(lFileName))
        {
          logger.Info("Tester: WriteFile(" + lFileName + ") failed, returning false");
          return false;
        }

        // Reading into the default-built item checks that ReadFile replaces every field set by
        // Reset.
        if (!lItem0.ReadFile(lFileName))
        {
          logger.Info("Tester: Read " + lFileName + " failed, returning false");
          return false;
        }
        lItem0.Logit(LogLevel.Info, "", "Tester: Read " + lFileName + ":", IdLibrary.LogDocDepth.DETAIL);
      }
      catch (Exception ex)
      {
        logger.Error("Tester: Read/Write test got ex: " + ex);
        return false;
      }

      //
      logger.Info("Tester: tests completed successfully");
      return true;
    }  // Tester

    public static UnitRangeItem BuildSample(int aValue)
    {
      logger.Info("BuildSample: aValue='" + aValue + "'");

      Unit.UnitType lUType = Unit.UnitType.INF;

      UnitRangeItem lItem;
      if (aValue == 1)
      {
        UnitRangeItem.UnitType aType = UnitRangeItem.UnitType.CAVALRY;
        int aFromNumber = 1;
        int aToNumber = 1;

        CommodityList lCommodities = new CommodityList(CommodityList.BuildSample(aValue));

        lItem = new UnitRangeItem(aType, lUType, aFromNumber, aToNumber, lCommodities);
      }
      else if (aValue == 2)
      {
        UnitRangeItem.UnitType aType = UnitRangeItem.UnitType.FOOTINF;
        int aFromNumber = 2;
        int aToNumber = 2;

        CommodityList lCommodities = new CommodityList(CommodityList.BuildSample(aValue));

        lItem = new UnitRangeItem(aType, lUType, aFromNumber, aToNumber, lCommodities);
      }
      else if (aValue == 3)
      {
        UnitRangeItem.UnitType aType = UnitRangeItem.UnitType.JEEPINF;
        int aFromNumber = 3;
        int aToNumber = 3;

        CommodityList lCommodities = new CommodityList(CommodityList.BuildSample(aValue));

        lItem = new UnitRangeItem(aType, lUType, aFromNumber, aToNumber, lCommodities);
      }
      else
      {
        // Any value other than 1, 2 or 3 gives a Reset item.
        lItem = new UnitRangeItem();
      }
      return lItem;
    } // BuildSample

    public bool UpdateSample()
    {
      logger.Info("UpdateSample:1: mType = FOOTINF");
      mType = UnitRangeItem.UnitType.FOOTINF;
      return true;
    } // UpdateSample
    #endregion Tester

  }  // Class UnitRangeItem

  //==========================================
  /// <summary>
  /// This is the actual List of UnitRangeItems.  But there are several user-related comments about them.
  ///   1. There is no sort, instead the entried are gvien weights.  A roll selects one.
  ///   2. The entries with odd named overlap a bit, intending Allied equipment
  ///   3. Presumably there's extra weight for better units, selecting for D-Day invasions over baby-step invasions
  ///   4. the "NEW" type is obsolete and no longer usable - it forces the user to be happy with his list of selections 
  ///      with no option to roll for more units.
  /// </summary>
  [Serializable()]
  public class UnitRangeList
  {
    /// <summary>
    /// Ordered list of weighted entries. Order matters only for the roll, where earlier entries
    /// take the lower roll values.
    /// </summary>
    public static string CLASS_NAME = typeof(UnitRangeList).ToString();
    private static Logger logger = LogManager.GetCurrentClassLogger();

    private List<UnitRangeItem> mTheList;
    public List<UnitRangeItem> TheListValue
    {
      get { return mTheList; }
      set { mTheList = value; }
    }

    // Allow iteration in a foreach
    public IEnumerator GetEnumerator()
    {
      // Non-generic, so each entry comes back as object. A typed foreach variable casts it.
      foreach (object lval in mTheList)
      {
        yield return lval;
      }
    }

    [XmlIgnore]  // this complains about not being serializable, so exclude
    public UnitRangeItem this[int index]
    {
      // Out-of-range reads return null and out-of-range writes are ignored silently. This differs
      // from List<T>, which throws.
      get
      {
        if ((index < 0) || (index >= mTheList.Count))
        {
          return null;
        }
        else
        {
          return mTheList[index];
        }
      }
      set
      {
        if ((index < 0) || (index >= mTheList.Count))
        {
          return;
        }
        else
        {
          mTheList[index] = value;
        }
      }
    }

    // mCurIndex is the index into the list of which unit type has been defined, incremented by the Done button
    private int mCurIdx;
    public int CurIdxValue
    {
      get { return mCurIdx; }
      set { mCurIdx = value; }
    }

    // mHeader describes the object for Logit and friends
    private string mHeader;
    public string HeaderValue
    {
      get { return mHeader; }
      set { mHeader = value; }
    }

    public UnitRangeList()
    {
      Reset();
    }

    public UnitRangeList(List<UnitRangeItem> aTheList, int aCurIdx, string aHeader)
    {
      Set(aTheList, aCurIdx, aHeader);
    }

    public UnitRangeList(UnitRangeList aItem)
    {
      Set(aItem);
    }

    #region Utility
    public void Reset()
    {
      mTheList = new List<UnitRangeItem>();
      // -1 means no current item, so GetCurrentItem returns null until an index is set.
      mCurIdx = -1;
      mHeader = "unused";
    }

    public void Set(List<UnitRangeItem> aTheList, int aCurIdx, string aHeader)
    {
      // Requires an explicit copy of each UnitRangeItem to not over-use pointers
      mTheList = new List<UnitRangeItem>();
      // Each entry is copied through the UnitRangeItem copy constructor, so later changes to
      // aTheList or its items do not reach this list. A null aTheList throws here.
      foreach (UnitRangeItem lntr in aTheList)
      {
        mTheList.Add(new UnitRangeItem(lntr));
      }
      mCurIdx = aCurIdx;
      mHeader = aHeader;
    }

    public void Set(UnitRangeList aFrom)
    {
      // Requires an explicit copy of each UnitRangeItem to not over-use pointers
      List<UnitRangeItem> lFromList = aFrom.mTheList;
      mTheList = new List<UnitRangeItem>();
      foreach (UnitRangeItem lntr in lFromList)
      {
        mTheList.Add(new UnitRangeItem(lntr));
      }
      mCurIdx = aFrom.mCurIdx;
      mHeader = aFrom.mHeader;
    }

    public void AddItem(UnitRangeItem item)
    {
      // This implicitly forces a copy of the item, parts, and subparts to be made into this new list.
      UnitRangeItem lItem = new UnitRangeItem(item);
      // Because the list holds a copy, changing item after AddItem does not change the stored
      // entry.
      mTheList.Add(lItem);
    }

    public int GetCount()
    {
      return mTheList.Count;
    }

    public UnitRangeItem GetItem(int idx)
    {
      if ((idx < 0) || (idx >= mTheList.Count))
      {
        return null;
      }
      return mTheList[idx];
    }

    public bool RemoveAt(int aIdx)
    {
      if ((aIdx < 0) || (aIdx >= mTheList.Count))
      {
        return false;
      }
      mTheList.RemoveAt(aIdx);
      return true;
    }
    #endregion Utility

    //========================================
    // Lookup by object value
    #region LookupByValue

    public int FindType(UnitRangeItem.UnitType aValue)
    {
      // The Find methods return the index of the first match or -1, and the Get methods return the
      // first match or null. Duplicates after the first are never reported.
      for (int i = 0; i < mTheList.Count; i++)
      {
        if (mTheList[i].TypeValue == aValue)
        {
          return i;
        }
      } // for
      return -1;
    }

    public UnitRangeItem GetType(UnitRangeItem.UnitType aValue)
    {
      foreach (UnitRangeItem ltr in mTheList)
      {
        if (ltr.TypeValue == aValue)
        {
          return ltr;
        }
      } // foreach
      return null;
    }

    public int FindFromNumber(int aValue)
    {
      for (int i = 0; i < mTheList.Count; i++)
      {
        if (mTheList[i].FromNumberValue == aValue)
        {
          return i;
        }
      } // for
      return -1;
    }

    public UnitRangeItem GetFromNumber(int aValue)
    {
      foreach (UnitRangeItem ltr in mTheList)
      {
        if (ltr.FromNumberValue == aValue)
        {
          return ltr;
        }
      } // foreach
      return null;
    }

    public int FindToNumber(int aValue)
    {
      for (int i = 0; i < mTheList.Count; i++)
      {
        if (mTheList[i].ToNumberValue == aValue)
        {
          return i;
        }
      } // for
      return -1;
    }

    public UnitRangeItem GetToNumber(int aValue)
    {
      foreach (UnitRangeItem ltr in mTheList)
      {
        if (ltr.ToNumberValue == aValue)
        {
          return ltr;
        }
      } // foreach
      return null;
    }

    public UnitRangeItem GetUnitType(Unit.UnitType aValue)
    {
      foreach (UnitRangeItem ltr in mTheList)
      {
        if (ltr.UTypeValue == aValue)
        {
          return ltr;
        }
      } // foreach
      return null;
    }

    public int FindCommodities(CommodityList aValue)
    {
      for (int i = 0; i < mTheList.Count; i++)
      {
        // Compares references, not contents. Set and AddItem store copies, so a CommodityList held
        // by the caller will not match an entry here even if it is equal.
        if (mTheList[i].CommoditiesValue == aValue)
        {
          return i;
        }
      } // for
      return -1;
    }

    public UnitRangeItem GetCommodities(CommodityList aValue)
    {
      foreach (UnitRangeItem ltr in mTheList)
      {
        if (ltr.CommoditiesValue == aValue)
        {
          return ltr;
        }
      } // foreach
      return null;
    }

    public UnitRangeItem GetCurrentItem()
    {
      // Null while mCurIdx is -1 (the Reset value) or past the end of the list.
      if ((mCurIdx < 0) || (mCurIdx >= mTheList.Count))
      {
        return null;
      }
      return mTheList[mCurIdx];
    }
    #endregion LookupByValue

    //=========
    // Object

    // We redefine ToString here not to be an exact duplicate
    public static string ToStringP(UnitRangeList aValue)
    {
      if (aValue == null)
      {
        return "null";
      }
      return aValue.ToString();
    }

    public override string ToString()
    {
      return "mTheList= " +
         ((mTheList == null) ? "null" : "(Cnt=" + mTheList.Count.ToString() + ")") +
         ", mCurIdx=" + mCurIdx.ToString() + ", mHeader='" + mHeader + "'";

    }  // ToString

    #region Logit

    // Different output levels based on aDepth
    public void Logit(LogLevel aLevel, string aIndent, string aHeader, IdLibrary.LogDocDepth aDepth)
    {
      string lst = LogitDetailToString(aLevel, aIndent, aHeader, aDepth);
      logger.Log(aLevel, lst);
    }

    public string LogitDetailToString(LogLevel aLevel, string aIndent, string aHeader, IdLibrary.LogDocDepth aDepth)
    {
      if (!IdLibrary.WithinLoggerLevel(logger, aLevel))
      {
        return "";
      }

      StringBuilder lsb = new StringBuilder();

      //------
      // For sub objects, call the sub-object's Logit output.
      // For 1-line classes, don't add extra linefeeds as one-lines are barely readable as-is.

      //------
      if (aDepth == IdLibrary.LogDocDepth.ONELINER)
      {
        lsb.Append(aIndent + aHeader + " UnitRangeList. CurIdx=" + mCurIdx.ToString() +
                   ", item count=" + mTheList.Count.ToString() + ":");
        return lsb.ToString();
      }
      //------

      // Even when empty, it has header lines
      lsb.AppendLine();
      lsb.AppendLine(aIndent + aHeader + " UnitRangeList. CurIdx=" + mCurIdx.ToString() +
                     ", item count=" + mTheList.Count.ToString() + " (" + aDepth.ToString() + "):");

      for (int i = 0; i < mTheList.Count; i++)
      {
        string lstr;
        // Same stepping as in UnitRangeItem: each list entry is shown one depth level below the
        // list itself.
        switch (aDepth)
        {
          case IdLibrary.LogDocDepth.DETAIL:
            lstr = mTheList[i].LogitDetailToString(aLevel, aIndent + "    ", "[" + i.ToString() + "]:", aDepth);
            break;
          case IdLibrary.LogDocDepth.LIST:
            lstr = mTheList[i].LogitDetailToString(aLevel, aIndent + "    ", "[" + i.ToString() + "]:", IdLibrary.LogDocDepth.TERSE);
            break;
          case IdLibrary.LogDocDepth.TERSE:
            lstr = mTheList[i].LogitDetailToString(aLevel, aIndent + "    ", "[" + i.ToString() + "]:", IdLibrary.LogDocDepth.ONELINER);
            break;
          default:
            lstr = "unknown";
            break;
        }
        lsb.AppendLine(lstr);
      }

      lsb.AppendLine(aIndent + "        mHeader='" + mHeader + "'");
      lsb.Append(aIndent + "    End of UnitRangeList");

      return lsb.ToString();
    }  // LogitDetailToString

    #endregion Logit

    //========================================
    // Serializing to XML
    //========================================
    #region Serializing

    // ToXML/FromXML will convert to and from 1 large string.
    // Use File read/write to do the same for a bunch to be stored in a single file
    public string ToXML()
    {
      try
      {
        XmlSerializer lserializer = new XmlSerializer(typeof(UnitRangeList));

        // Writer with UTF-8 for forging alliances
        using (StringWriter lWriter = new IdLibrary.Utf8StringWriter())
        {
          lserializer.Serialize(lWriter, this);
          return lWriter.ToString();
        } // using
      }
      catch (Exception ex)
      {
        logger.Error("ToXML: Exception '" + ex + "'");
        throw new Exception("ToXML", ex);
      }

    }  // ToXML

    // WARNING: This does the assign, but doesn't Set into this!!!  So you can't use this as an alternate constructor!
    // If you try you'll get 'use of unassigned local variable 'fi2'
    // So use the following like:  FileInfoItem fi2 = new FileInfoItem(); fi2.FromXML(xml);
    // Yes, that's all more verbose than a C++ type statement like FileInfoItem fi2 = xml;
    public UnitRangeList FromXML(string xml)
    {
      UnitRangeList lval = null;

      if ((xml != null) && (xml.Length > 0))
      {
        try
        {
          XmlSerializer lserializer = new XmlSerializer(typeof(UnitRangeList));

          XmlReaderSettings lSettings = new XmlReaderSettings();
          lSettings.DtdProcessing = DtdProcessing.Prohibit;
          lSettings.XmlResolver = null;
          using (XmlReader lXmlReader = XmlReader.Create(new StringReader(xml), lSettings))
          {
            lval = ((UnitRangeList)lserializer.Deserialize(lXmlReader));
          }
        }
        catch (Exception ex)
        {
          logger.Error("FromXML: Got exception '" + ex + "'");
          throw new Exception("FromXML", ex);
        }
      } // if
      return lval;
    }  // FromXML

    public bool WriteFile(string fileName)
    {
      try
      {
        using StreamWriter lWriter = new StreamWriter(fileName);
        lWriter.Write(ToXML());
        lWriter.Close();
      }
      catch (Exception ex)
      {
        logger.Info("WriteFile: Got exception '" + ex + "'");
        return false;
      }
      return true;
    } // WriteFile

    public bool ReadFile(string fileName)
    {
      try
      {
        using StreamReader lReader = new StreamReader(fileName);
        string lstr = lReader.ReadToEnd();
        lReader.Close();

        // As with the item, an empty file gives null and Set(null) throws, so ReadFile returns
        // false without touching the list.
        UnitRangeList lTemp = FromXML(lstr);
        Set(lTemp);
      }
      catch (Exception ex)
      {
        logger.Info("ReadFile: Got exception '" + ex + "'");
        return false;
      }
      return true;
    } // ReadFile

    #endregion Serializing

    #region Tester
    //========================================
    // Tester
    // NOTE: This writes then reads the file testUnitRange.xml
    public static bool Tester()
    {
      string lFileName = "testUnitRange.xml";

      // Local objects
      UnitRangeItem lItem0;
      UnitRangeItem lItem1;
      UnitRangeItem lItem2;
      UnitRangeList lList1;
      UnitRangeList lList2;

      // Test1
      try
      {
        logger.Info("");

        // Note this tests the ctor by value assignment too
        lList1 = new UnitRangeList(new List<UnitRangeItem>(), 2, "bbb");

        lItem0 = UnitRangeItem.BuildSample(1);
        lList1.AddItem(lItem0);

        logger.Info("Tester:2: 1 item list string=[" + lList1.ToString() + "]");

        // Test: Copy ctor
        lList2 = new UnitRangeList(lList1);

        lItem1 = UnitRangeItem.BuildSample(2);
        lList2.AddItem(lItem1);

        lItem2 = UnitRangeItem.BuildSample(3);
        lList2.AddItem(lItem2);

        lList2.Logit(LogLevel.Info, "", "Tester:3: List2:", IdLibrary.LogDocDepth.DETAIL);
      }
      catch (Exception ex)
      {
        logger.Error("Tester: Build list section got ex: " + ex);
        return false;
      }

      try
      {
        lList2.Logit(LogLevel.Info, "", "Tester:4: created list:", IdLibrary.LogDocDepth.DETAIL);

        int index0 = lList2.FindType(UnitRangeItem.UnitType.NEW);
        if (index0 >= 0)
        {
          logger.Info("Tester: FindType(unused) succeeded, returning false");
          return false;
        }
        index0 = lList2.FindType(lList2[0].TypeValue);
        if (index0 < 0)
        {
          logger.Info("Tester:5: FindType(list2[0].TypeValue) failed, returning false");
          return false;
        }

        // Remove the object found for list2[0]'s type
        if (!lList2.RemoveAt(index0))
        {
          logger.Info("Tester:6: list2.RemoveAt(" + index0 + ") failed, returning false");
          return false;
        }
        lList2.Logit(LogLevel.Info, "", "Tester: After remove, list2:", IdLibrary.LogDocDepth.ONELINER);

      }
      catch (Exception ex)
      {
        logger.Error("Tester: Build list section got ex: " + ex);
        return false;
      }


      // Write to output and read back
      try
      {
        // Write as xml, and read back again
        if (!lList2.WriteFile(lFileName))
        {
          logger.Info("Tester:7: list2 WriteFile(" + lFileName + ") failed, returning false");
          return false;
        }

        // Reading back into lList1 replaces its single entry, index and header with what lList2
        // wrote.
        if (!lList1.ReadFile(lFileName))
        {
          logger.Info("Tester:8: ReadFile(" + lFileName + ") failed, returning false");
          return false;
        }

        lList1.Logit(LogLevel.Info, "", "Tester:9: Read " + lFileName + ":", IdLibrary.LogDocDepth.DETAIL);
      }
      catch (Exception ex)
      {
        logger.Error("Tester: Read/Write list section got ex: " + ex);
        return false;
      }

      return true;
    }  // Tester

    public static UnitRangeList BuildSample(int aValue)
    {
      UnitRangeItem ltr;

      // The index 1 and header "aaa" are fixed. All three entries are copies of the same sample,
      // so the Find methods only ever report the first.
      UnitRangeList lval = new UnitRangeList(new List<UnitRangeItem>(), 1, "aaa");
      if ((aValue == 1) || (aValue == 2) || (aValue == 3))
      {
        ltr = UnitRangeItem.BuildSample(aValue);
        lval.AddItem(ltr);
        ltr = UnitRangeItem.BuildSample(aValue);
        lval.AddItem(ltr);
        ltr = UnitRangeItem.BuildSample(aValue);
        lval.AddItem(ltr);
      } 
      else
      {
        ltr = UnitRangeItem.BuildSample(-1);
        lval.AddItem(ltr);
        ltr = UnitRangeItem.BuildSample(-1);
        lval.AddItem(ltr);
        ltr = UnitRangeItem.BuildSample(-1);
        lval.AddItem(ltr);
      }
      return lval;
    } // BuildSample

    public bool UpdateSample()
    {
      logger.Trace("UpdateSample:1:");

      // Stops at the first item that reports false. UnitRangeItem.UpdateSample always returns
      // true, so every item is changed to FOOTINF.
      foreach (UnitRangeItem ltr in mTheList)
      {
        if (!ltr.UpdateSample())
        {
          return false;
        }
      } // foreach
      return true;
    } // UpdateSample

    #endregion Tester

    //=====================================================
    public void BuildRange()
    {
      // Replaces the whole list but leaves mCurIdx and mHeader as they were. If every entry passes
      // the filters and ANY is allowed, the weights sum to 6 + 7 * 8 = 62, so CAVALRY is picked 6
      // times in 62 and each other entry 8 times in 62. The NEW/ANY entry has no commodities, so
      // the tech check never excludes it. Only aAllowAny (and the specialist rule, if it applies)
      // can leave it out.
      mTheList = new List<UnitRangeItem>
             {
              // Adjust weight and commodities here:
              new UnitRangeItem(UnitRangeItem.UnitType.CAVALRY, 
                                Unit.UnitType.RECON,
                                6,
                                new List<CommodityItem>() 
                                  { new CommodityItem("Troop1", 3, 3, 0, 0, "Troop"), 
                                    new CommodityItem("Trans0", 3, 3, 0, 0, "Trans") 
                                  }),

              new UnitRangeItem(UnitRangeItem.UnitType.JEEPPISTOL, 
                                Unit.UnitType.INF,
                                8,
                                new List<CommodityItem>() 
                                  { new CommodityItem("Weapon1", 3, 3, 0, 0, "Weapon"), 
                                    new CommodityItem("Troop0", 3, 3, 0, 0, "Troop"), 
                                    new CommodityItem("Trans0", 3, 3, 0, 0, "Trans") 
                                  }),

              new UnitRangeItem(UnitRangeItem.UnitType.JEEPMORTAR, 
                                Unit.UnitType.ARTY,
                                8,
                                new List<CommodityItem>() 
                                  { new CommodityItem("Arty1", 3, 3, 0, 0, "Arty"), 
                                    new CommodityItem("Troop0", 3, 3, 0, 0, "Troop"), 
                                    new CommodityItem("Trans0", 3, 3, 0, 0, "Trans") 
                                  }),

              new UnitRangeItem(UnitRangeItem.UnitType.ARMCAR, 
                                Unit.UnitType.TANK,
                                8,
                                new List<CommodityItem>() 
                                  { new CommodityItem("Tankc1", 3, 3, 0, 0, "Tank"), 
                                    new CommodityItem("Troop0", 3, 3, 0, 0, "Troop") 
                                  }),

              new UnitRangeItem(UnitRangeItem.UnitType.SPY, 
                                Unit.UnitType.SPY,
                                8,
                                new List<CommodityItem>() 
                                  { new CommodityItem("Spy1", 3, 3, 0, 0, "Spy") 
                                  }),

              new UnitRangeItem(UnitRangeItem.UnitType.SHIP, 
                                Unit.UnitType.SHIP,
                                8,
                                new List<CommodityItem>() 
                                  { new CommodityItem("Ship1", 3, 3, 0, 0, "Ship") 
                                  }),

              new UnitRangeItem(UnitRangeItem.UnitType.AIR, 
                                Unit.UnitType.AIR,
                                8,
                                new List<CommodityItem>() 
                                  { new CommodityItem("Air1", 3, 3, 0, 0, "Air") 
                                  }),
              new UnitRangeItem(UnitRangeItem.UnitType.NEW, 
                                Unit.UnitType.ANY,
                                8,
                                new List<CommodityItem>() 
                  )
             };
    } // BuildRange

    #region Provisioning
    //=====================================================
    /// <summary>
    /// Selects a range item by a weighted roll among the items allowed by the scenario and the tech list
    /// </summary>
    /// <param name="aTechL"></param>
    /// <param name="aAllowAny"></param>
    /// <returns></returns>
    public UnitRangeItem SelectRangeItemFromList(TechList aTechL, bool aAllowAny)
    {
      // Gather simpler list
      List<UnitRangeItem> lL = new List<UnitRangeItem>();

      // The total counts only the items that survived the filters, so filtered items take no share
      // of the roll.
      int lSum = 0;
      Unit.UnitType lSpecialist = Unit.GetScenarioSpecialist();
      foreach (UnitRangeItem lItem in mTheList)
      {
        // Minor speedup, stop looking at items that don't match the rules
        if (Unit.IsSpecialist(lItem.UTypeValue) && !Unit.IsValidSpecialist(lItem.UTypeValue, lSpecialist))
        {
          // A specialist unit type that does not fit this scenario's specialist is left out
          // entirely, so its weight is not added to the total.
          continue;
        }

        // Entries whose unit type is ANY are candidates only when the caller passes aAllowAny. The
        // filter looks at UTypeValue, not at the range TypeValue.
        if ((lItem.UTypeValue != Unit.UnitType.ANY) || aAllowAny)
        {
          // Minor speedup again.  Bit more knowledge of file structures.
          bool lAdd = true;
          CommodityItem lCItem;
          // Only the first commodity is checked against the tech list. Any later commodities in
          // the entry play no part in whether it can be rolled. An entry with no commodities
          // always passes this check.
          lCItem = (lItem.CommoditiesValue.GetCount() > 0) ? lItem.CommoditiesValue[0] : null;
          if (lCItem != null)
          {
            // We must have the item, or its lower guy, or the intro value of the item, or the intro of its lower guy
            if (!aTechL.IsIntroOrProd(lCItem.NameValue))
            {
              lAdd = false;
            }
          } // Check for intro|prod or intro|prod^-1 requirement

          if (lAdd)
          {
            lL.Add(lItem);
            // ToNumberValue is used as the weight here. The weight constructor sets it this way
            // and leaves FromNumberValue at 0.
            lSum += lItem.ToNumberValue;  // update total weights
          }
        }
      } // foreach

      // Weighted roll over the items that passed the filters. Each item takes a run of
      // ToNumberValue values, in list order. Example with weights 6, 8, 8 (sum 22): Next(22) gives
      // 0..21. A roll of 10 is not below 6, so i drops to 4. That is below 8, so the second item
      // wins. Rolls 0..5 pick the first item, 6..13 the second and 14..21 the third. Next(0)
      // returns 0, and a negative sum makes Next throw.
      int i = Utility.rnd.Next(lSum);
      foreach (UnitRangeItem lItem in lL)
      {
        // The winner is the first item whose weight is still above the remaining roll. Items with
        // zero weight can never win here.
        if (i < lItem.ToNumberValue)
        {
          return lItem;
        }
        i -= lItem.ToNumberValue;
      }
      // Reached when lL is empty (returns null) or when no weight beat the roll, as when every
      // weight is zero (returns the first candidate).
      return  (lL.Count > 0) ? lL[0] : null;  // just in case we've run off the road
    }  // SelectRangeItemFromList
    #endregion Provisioning

  }  // Class UnitRangeList
}  // Namespace
