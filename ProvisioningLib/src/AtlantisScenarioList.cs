using System;
using System.Collections;
using System.Collections.Generic; // required for List<>
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml.Serialization;

using NLog;

using CommonLib;

using static WpfGameLib.IdLibrary;

namespace ProvisioningLib
{
  /// <summary>
  /// This AtlantisScenarioList class is the collection class with
  /// serialization support for a List of AtlantisScenarioItem objects.
  /// </summary>
  [Serializable()]
  public class AtlantisScenarioList
  {
    /// <summary>Class name</summary>
    public static string CLASS_NAME = typeof(AtlantisScenarioList).ToString();

    private static NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();

    #region Saved Class Members

    public AtlantisScenarioItem CurrentSetup;
    List<AtlantisScenarioItem> mTheList;
    int mCurIdx;
    string mDescription;
    int mIslandSize;
    public TechList TechL { get; set; }

    #endregion Saved Class Members

    #region Constructors

    /// <summary>Constructor - default</summary>
    public AtlantisScenarioList()
    {
      Reset();
    }

    /// <summary>Constructor - item</summary>
    public AtlantisScenarioList(AtlantisScenarioItem aCurrentSetup, List<AtlantisScenarioItem> aTheList, int aCurIdx, string aDescription, int aIslandSize, TechList aTechL)
    {
      Set(aCurrentSetup, aTheList, aCurIdx, aDescription, aIslandSize, aTechL);
    }

    /// <summary>Constructor - copy from another item</summary>
    public AtlantisScenarioList(AtlantisScenarioList aItem)
    {
      Set(aItem);
    }

    #endregion Constructors

    #region Element Access

    /// <summary>Object [index] operator for XmlIgnore members</summary>
    [XmlIgnore()]
    public AtlantisScenarioItem this[int index]
    { // index operator
      get
      {
        if (index < 0 || index >= mTheList.Count)
        { return null; }
        return mTheList[index];
      }
      set
      {
        if (index < 0 || index >= mTheList.Count)
        { return; }
        mTheList[index] = value;
      }
    } // index operator

    /// <summary>
    /// List access property
    /// </summary>
    public List<AtlantisScenarioItem> TheListValue
    {
      get { return mTheList; }
      set { mTheList = value; }
    }

    /// <summary>
    /// CurIdx access property
    /// </summary>
    public int CurIdxValue
    {
      get { return mCurIdx; }
      set { mCurIdx = value; }
    }

    /// <summary>
    /// Description access property
    /// </summary>
    public string DescriptionValue
    {
      get { return mDescription; }
      set { mDescription = value;  }
    }

    /// <summary>
    /// IslandSize access property
    /// </summary>
    public int IslandSizeValue
    {
      get { return mIslandSize; }
      set { mIslandSize = value;  }
    }
    #endregion Element Access

    #region Methods and Operators

    /// <summary>
    /// This method resets the values to default.
    /// </summary>
    public void Reset()
    {
      CurrentSetup = new AtlantisScenarioItem();
      mTheList = new List<AtlantisScenarioItem>();
      mCurIdx = -1;
      mDescription = "unused";
      mIslandSize = -1;
      TechL = new TechList();
    } // Reset

    /// <summary>
    /// This method sets the values from those given.
    /// </summary>
    public void Set(AtlantisScenarioItem aCurrentSetup, List<AtlantisScenarioItem> aTheList, int aCurIdx, string aDescription, int aIslandSize, TechList aTechL)
    {
      // Set builds new item objects and a new list, so this object shares no items with the
      // caller's list. aTheList must not be null, or the foreach throws.
      CurrentSetup = new AtlantisScenarioItem(aCurrentSetup);
      mTheList = new List<AtlantisScenarioItem>();
      foreach (AtlantisScenarioItem item in aTheList)
      { mTheList.Add(new AtlantisScenarioItem(item)); } // there

      mCurIdx = aCurIdx;
      mDescription = aDescription;
      mIslandSize = aIslandSize;
      TechL = new TechList(aTechL);
    } // Set

    /// <summary>
    /// This method sets the values from the one given.
    /// </summary>
    public void Set(AtlantisScenarioList aFrom)
    {
      CurrentSetup = new AtlantisScenarioItem(aFrom.CurrentSetup);
      mTheList = new List<AtlantisScenarioItem>();
      foreach (AtlantisScenarioItem item in aFrom.mTheList)
      { mTheList.Add(new AtlantisScenarioItem(item)); } // there

      mCurIdx = aFrom.mCurIdx;
      mDescription = aFrom.mDescription;
      mIslandSize = aFrom.mIslandSize;
      TechL = new TechList(aFrom.TechL);

    } // Set

    /// <summary>
    /// This method adds the item to the list
    /// </summary>
    public void AddItem(AtlantisScenarioItem item)
    {
      AtlantisScenarioItem copy = new AtlantisScenarioItem(item);

      mTheList.Add(copy);
    } // AddItem

    /// <summary>
    /// This method returns the count of items in the list
    /// </summary>
    public int GetCount()
    {
      return mTheList.Count;
    } // GetCount

    /// <summary>
    /// This method returns a reference to the item at index given
    /// </summary>
    /// <returns>May return null as error condition</returns>
    public AtlantisScenarioItem GetItem(int idx)
    {
      if (idx < 0 || idx >= mTheList.Count)
      {
        return null;
      } // if

      return mTheList[idx];
    } // GetItem

    /// <summary>
    /// This method removes the item at the given position from the list.
    /// Returns true on success, false on error
    /// </summary>
    public bool RemoveAt(int aIdx)
    { // RemoveAt
      if (aIdx < 0 || aIdx >= mTheList.Count)
      { return false; } // off the list
      mTheList.RemoveAt(aIdx);
      return true;
    } // RemoveAt

    /// <summary>
    /// This method returns an enumerator for this collection.
    /// </summary>
    public IEnumerator GetEnumerator()
    {
      foreach(object item in mTheList)
        yield return item;
    } // GetEnumerator

    #endregion Methods and Operators

    #region Serialization

    /// <summary>
    /// This method will handle NULL objects
    /// </summary>
    public static string ToStringP(AtlantisScenarioList aValue)
    {
      if (aValue == null)
      {
        return "null";
      }

      return aValue.ToString();
    } // ToStringP

    /// <summary>
    /// This method returns a description of the object
    /// </summary>
    public override string ToString()
    {
      string techLStr = (TechL != null) ? TechL.GetCount().ToString() : "null";
      return "mTheList= " + (mTheList == null ? "null" : "(Cnt=" + mTheList.Count.ToString() + ")")
        + ", mCurIdx=" + mCurIdx.ToString()
        + ", mDescription='" + mDescription + "'"
        + ", mIslandSize=" + mIslandSize.ToString()
        + ", TechL=" + techLStr;
    } // ToString

    /// <summary>
    /// This method loggits the object information to file.
    /// <para>aIndent is to start the overall string.</para>
    /// </summary>
    public void Logit(LogLevel aLevel, string aIndent, string aHeader, LogDocDepth aDepth)
    {
      string msg = LogitDetailToString(aLevel, aIndent, aHeader, aDepth);

      logger.Log(aLevel, msg);
    } // Logit

    /// <summary>
    /// This method loggits the object information to file.
    /// 
    /// aIndent is to start the overall string
    /// </summary>
    public string LogitDetailToString(LogLevel aLevel, string aIndent, string aHeader, LogDocDepth aDepth)
    {
      // When WithinLoggerLevel rejects aLevel, no text is built and callers get an empty string.
      if (!WithinLoggerLevel(logger, aLevel))
      {
        return "";
      } // if off the current level

      StringBuilder sRet = new StringBuilder();

      // SINGLE returns one header line with no trailing newline and no items.
      if (aDepth == LogDocDepth.SINGLE)
      {
        sRet.Append(aIndent + aHeader + " AtlantisLScenarioList. CurIdx=" + mCurIdx.ToString() + ", item count=" 
                    + mTheList.Count.ToString() + ":");
        return sRet.ToString();
      }

      sRet.AppendLine();
      sRet.AppendLine(aIndent + aHeader + " AtlantisLScenarioList. CurIdx=" + mCurIdx.ToString() + ", item count=" + mTheList.Count.ToString() + " (" + aDepth.ToString() + "):");
      
      for (int i = 0; i < mTheList.Count; i++)
      {
        string sTemp;
        // Children are logged one level shallower than requested: FULL stays FULL, MID becomes
        // SHALLOW, and SHALLOW becomes SINGLE. Any other depth writes "unknown" for each item.
        switch (aDepth)
        {
          case LogDocDepth.FULL: // Have List keep the same depth
            sTemp = mTheList[i].LogitDetailToString(aLevel, aIndent + "    ", "[" + i.ToString() + "]:", aDepth);
            break;
          case LogDocDepth.MID: // Have List go one level deeper to SHALLOW
            sTemp = mTheList[i].LogitDetailToString(aLevel, aIndent + "    ", "[" + i.ToString()  + "]:", LogDocDepth.SHALLOW);
            break;
          case LogDocDepth.SHALLOW: // Have List go one level deeper to SINGLE
            sTemp = mTheList[i].LogitDetailToString(aLevel, aIndent + "    ", "[" + i.ToString() + "]:", LogDocDepth.SINGLE);
            break;
          default:
            sTemp = "unknown";
            break;
        }
        sRet.AppendLine(sTemp);
      }

      sRet.AppendLine(aIndent + "        mDescription='" + mDescription + "', mIslandSize=" + mIslandSize.ToString());
      sRet.Append(aIndent + "    End of AtlantisScenarioList");

      return sRet.ToString();
    } // LogitDetailToString


    /// <summary>
    /// This method returns the xml serialization of this object
    /// </summary>
    public string ToXML()
    {
      try
      {
        // XmlSerializer writes the public fields and read/write properties: CurrentSetup,
        // TheListValue, CurIdxValue, DescriptionValue, IslandSizeValue and TechL. Renaming any of
        // them changes the element names and stops older files from loading. Static members are
        // not written.
        XmlSerializer serializer = new XmlSerializer(typeof(AtlantisScenarioList));

        using (StringWriter textWriter = new Utf8StringWriter())
        { // cool forces dispose after use
          serializer.Serialize(textWriter, this);
          return textWriter.ToString();
        }
      }
      catch (Exception ex)
      {
        logger.Error("ToXML: Exception '" + ex + "'");
        throw new Exception("ToXML", ex);
      }
    } // ToXML

    /// <summary>
    /// This method returns the deserialized object from the given xml
    /// and returns NULL on error
    /// </summary>
    public AtlantisScenarioList FromXML(string xml)
    {
      AtlantisScenarioList newInfo = null;

      // Only null or empty input yields null. Malformed XML is logged and rethrown wrapped.
      if (xml != null && xml.Length > 0)
      {
        try
        {
          XmlSerializer ser = new XmlSerializer(typeof(AtlantisScenarioList));
          StringReader sr = new StringReader(xml);
          newInfo = (AtlantisScenarioList)ser.Deserialize(sr);
        }
        catch (Exception ex)
        {
          logger.Error("FromXML: Got exception '" + ex + "'");
          throw new Exception("FromXML", ex);
        }
      }

      return newInfo;
    } // FromXML

    /// <summary>
    /// This method dumps this object to the given filename path in serialized
    /// xml form, returning false on error
    /// </summary>
    public bool WriteFile(string fileName)
    {
      try
      {
        using System.IO.StreamWriter file = new System.IO.StreamWriter(fileName);
        file.Write(ToXML());
        file.Close();
      }
      catch (Exception ex)
      {
        logger.Info("WriteFile: Got exception '" + ex + "'");
        return false;
      }

      return true;
    } // WriteFile

    /// <summary>
    /// This method reads the given filename path and set's this object's values
    /// from the serialized data, returning false on error.
    /// </summary>
    public bool ReadFile(string fileName)
    {
      try
      {
        using System.IO.StreamReader file = new System.IO.StreamReader(fileName);
        string data = file.ReadToEnd();
        file.Close();

        // An empty file gives null here, and Set(null) then throws; the catch turns that into
        // false. Set runs only after the whole file is read and parsed, so a read or parse failure
        // leaves this object unchanged.
        AtlantisScenarioList newList = FromXML(data);

        Set(newList);
      }
      catch (Exception ex)
      {
        logger.Info("ReadFile: Got exception '" + ex + "'");
        return false;
      }

      return true;
    } // ReadFile

    /// <summary>
    /// Unit tester for this component
    /// </summary>
    public static bool Tester()
    {
      // This is a relative path in the working directory, and AtlantisScenarioItem.Tester uses the
      // same name, so each test overwrites the other's file.
      string fName = @"testAtlantisScenario.xml";

      AtlantisScenarioItem item;

      AtlantisScenarioList list, list2;
      try
      {
        logger.Info(@"");

        list = new AtlantisScenarioList(new AtlantisScenarioItem(), new List<AtlantisScenarioItem>(), 2, "bbb", 2, new TechList());
        item = AtlantisScenarioItem.BuildSample(1);
        list.AddItem(item);
        logger.Info("Tester:2: 1 item list string=[" + list.ToString() + "]");

        // list2 starts as a copy of list's one item and then gains two more, making 3. After
        // reading list2's file, list should also hold 3.
        list2 = new AtlantisScenarioList(list);
        item = AtlantisScenarioItem.BuildSample(2);
        list2.AddItem(item);

        item = AtlantisScenarioItem.BuildSample(3);
        list2.AddItem(item);

        list2.Logit(LogLevel.Info, "", "Tester:3: List2:", LogDocDepth.FULL);
      }
      catch (Exception ex)
      {
        logger.Error("Tester: Build list section got ex: " + ex);
        return false;
      }

      try
      {
        list2.Logit(LogLevel.Info, "", "Tester:4: created list:", LogDocDepth.FULL);
      }
      catch (Exception ex)
      {
        logger.Error("Tester: Build list section got ex: " + ex);
        return false;
      }
      try
      {
        if (!list2.WriteFile(fName)) { logger.Info("Tester:7: list2 WriteFile(" + fName + ") failed, returning false"); return false; }

        if (!list.ReadFile(fName)) { logger.Info("Tester:8: ReadFile(" + fName + ") failed, returning false"); return false; }

        // Verify
        list.Logit(LogLevel.Info, "", "Tester:9: Read " + fName + ":", LogDocDepth.FULL);
      }
      catch (Exception ex)
      {
        logger.Error("Tester: Read/Write list section got ex: " + ex);
        return false;
      }

      return true;
    } // Tester

    #endregion Logging

    /// <summary>
    /// This routine builds a new list and returns it.
    /// </summary>
    public static AtlantisScenarioList BuildSample(int aValue)
    {
      AtlantisScenarioItem item;
      AtlantisScenarioList aRet;

      aRet = new AtlantisScenarioList(new AtlantisScenarioItem(), new List<AtlantisScenarioItem>(), 1, "aaa", 1, new TechList());

      // Values 1 to 3 give three identical sample items. Any other value gives three items built
      // from BuildSample(-1).
      if (aValue == 1 || aValue == 2 || aValue == 3)
      {
        item = AtlantisScenarioItem.BuildSample(aValue);
        aRet.AddItem(item);
        item = AtlantisScenarioItem.BuildSample(aValue);
        aRet.AddItem(item);
        item = AtlantisScenarioItem.BuildSample(aValue);
        aRet.AddItem(item);
      }
      else
      {
        item = AtlantisScenarioItem.BuildSample(-1);
        aRet.AddItem(item);
        item = AtlantisScenarioItem.BuildSample(-1);
        aRet.AddItem(item);
        item = AtlantisScenarioItem.BuildSample(-1);
        aRet.AddItem(item);
      }
      return aRet;
    } // BuildSample

    /// <summary>
    /// This method calculates sample numbers for each item in the list and given
    /// quadrant thru it's children to add to the values already there.
    ///
    /// Returns: true on success, false on error
    /// </summary>
    public bool UpdateSample()
    {
      logger.Trace("UpdateSample:1:");

      // Stops at the first item that fails. Items processed before it stay updated.
      foreach (AtlantisScenarioItem item in mTheList)
      {
        if (!item.UpdateSample())
        { return false; }
      }

      return true;
    } // UpdateSample


    /// <summary>
    /// Routine to get the initial startup
    /// </summary>
    public static AtlantisScenarioList CreateSample()
    {
      AtlantisScenarioItem currentSetup;

      currentSetup = new AtlantisScenarioItem();

      List<AtlantisScenarioItem> theList = new List<AtlantisScenarioItem>() { AtlantisScenarioItem.CreateSample(), AtlantisScenarioItem.CreateSample() };

      // Two scenarios, starting at index 0, with an empty CurrentSetup.
      AtlantisScenarioList allScenarios = new AtlantisScenarioList(currentSetup, theList, 0, "desc", 11, new TechList());

      return allScenarios;


    } // CreateSample

    /// <summary>
    /// Routine to reset setting files to first settings
    ///
    /// Returns: true on success, false on error with aErrmsg.
    /// </summary>
    public static bool ResetSettings(string aSettingsFile, out String aErrmsg)
    {
      // aErrmsg stays null on success.
      aErrmsg = null;

      AtlantisScenarioList allScenarios = new AtlantisScenarioList();

      if (!allScenarios.ReadFile(aSettingsFile))
      {
        aErrmsg = "ResetSettings: Unable to read '" + aSettingsFile + "' settings file.";
        return false;
      }

      // The file must hold at least one scenario. The index and island size restart at 0, and the
      // current setup becomes a copy of the first scenario.
      allScenarios.CurIdxValue = 0;
      allScenarios.IslandSizeValue = 0;
      // Let's set an initial current back to first.
      allScenarios.CurrentSetup = new AtlantisScenarioItem(allScenarios[0]);
      
      if (!allScenarios.WriteFile(aSettingsFile))
      {
        aErrmsg = "ResetSettings: Write '" + aSettingsFile + "' settings failed";
        return false;
      }

      return true;
    } // ResetSettings

    /// <summary>
    /// Update the curent setup
    /// </summary>
    public List<ResultLine> UpdateCurrentSetup(int aEvacuated)
    {
      List<ResultLine> output = new List<ResultLine>();

      AtlantisScenarioItem scenario;
      // This holds a reference to CurrentSetup, not a copy, so every add, delete and upgrade below
      // changes CurrentSetup directly.
      AtlantisScenarioItem currentSetupNext = CurrentSetup;

      // CurIdxValue must index an existing scenario. At the Reset value of -1, or past the end,
      // List<T> throws ArgumentOutOfRangeException here rather than returning null like the
      // indexer.
      scenario = mTheList[this.CurIdxValue];

      // Commands apply in list order against the live setup, so a later command sees entries
      // added, removed or upgraded by earlier ones.
      foreach (AtlantisLocSettingItem item in scenario.SettingsValue)
      {
        switch (item.Command)
        {
          case AtlantisLocSettingItem.CommandType.ADD:
            {
              string origin = item.IndustryValue;
              AtlantisLocSettingItem itemOut = new AtlantisLocSettingItem(item);
              itemOut.IndustryValue = origin;
              if (itemOut.Setting == AtlantisLocSettingItem.SettingType.TECH)
              {
                // TECH entries are described without a quadrant. Every other setting names its
                // quadrant.
                output.Add(new CommonLib.ResultLine("New " + itemOut.ToDescString(), Brushes.Black, ResultBox.CenterState.BACK ));
              }
              else
              {
                output.Add(new CommonLib.ResultLine("New " + itemOut.ToDescString() + " in " + item.QuadrantValue.ToString() + " quadrant", Brushes.Black, ResultBox.CenterState.BACK ));
              }
              // Each reported advance is one text line followed by a blank spacer line.
              output.Add(new CommonLib.ResultLine());
              // The copy is added, not the scenario's own item, so later upgrades to the current
              // setup leave the scenario definition unchanged.
              currentSetupNext.SettingsValue.AddItem(itemOut);
           }
            break;
          case AtlantisLocSettingItem.CommandType.DELETE:
            {
              // A DELETE adds no result line. A missing match is only logged, and the user sees
              // nothing.
              int idx = currentSetupNext.SettingsValue.FindIndustryQuad(item.IndustryValue, item.QuadrantValue, item.LevelValue);
              if (idx >= 0)
              {
                // We will delete it now since were at start
                currentSetupNext.SettingsValue.RemoveAt(idx);
              }
              else
              {
                logger.Error("UpdateCurrentSetup: Can't find Ind=" +  item.IndustryValue + ", Quad=" + item.QuadrantValue.ToString() + ", Level=" + item.LevelValue.ToString());
              }
            }
            break;
          case AtlantisLocSettingItem.CommandType.UPGRADE:
            {
              int idx = currentSetupNext.SettingsValue.FindIndustryQuad(item.IndustryValue, item.QuadrantValue, item.LevelValue); if (idx < 0)
              {
                // A failed upgrade shows an error box to the user and adds no result line.
                ResultBox.ShowError("Could not upgrade " + item.ToDescString() + " in Quadrant " + item.QuadrantValue.ToString(), null, ResultBox.CenterState.BACK, MessageBoxButtons.OK );
              }
              else
              {
                // We will upgrade it now since were at start
                // Short but confusing.
                currentSetupNext.SettingsValue[idx].LevelValue = currentSetupNext.SettingsValue[idx].LevelValue + 1;
                AtlantisLocSettingItem itemOut = new AtlantisLocSettingItem(item);
                itemOut.LevelValue = currentSetupNext.SettingsValue[idx].LevelValue; // No need for += 1 since its one higher now.
                output.Add(new CommonLib.ResultLine("Upgraded " + itemOut.ToDescString(), Brushes.Black, ResultBox.CenterState.BACK ));
                output.Add(new CommonLib.ResultLine());
              }
            }
            break;
        }
      }
      // Now figure out larger island and save it also.
      if (scenario.SettingsValue.IslandSizeValue > currentSetupNext.SettingsValue.IslandSizeValue)
      {
        output.Add(new ResultLine("Larger Island", Brushes.DarkGreen, ResultBox.CenterState.BACK ));
        output.Add(new ResultLine());
      }
      currentSetupNext.SettingsValue.IslandSizeValue = scenario.SettingsValue.IslandSizeValue;

      // Keep the larger of the evacuation size and the island size
      if (aEvacuated > IslandSizeValue)
      {
        IslandSizeValue = aEvacuated;
      }
      // "Larger Island" counts as output, so this line appears only when there was no add, no
      // successful upgrade and no larger island.
      if (output.Count < 1)
      {
        output.Add(new ResultLine("No further advances", Brushes.DarkGreen, ResultBox.CenterState.BACK ));
        output.Add(new ResultLine());
      }

      return output;
    }

  }// AtlantisScenarioList

}
