using System;
using System.Collections.Generic; // required for List<>
using System.IO;
using System.Text;
using System.Xml.Serialization;

using NLog;

using static WpfGameLib.IdLibrary;

namespace ProvisioningLib
{
  /// <summary>
  /// This AtlantisScenarioItem class is the collection class with
  /// serialization support for the various scenarios
  /// </summary>
  [Serializable()]
  public class AtlantisScenarioItem
  {
    /// <summary>Class name</summary>
    public static string CLASS_NAME = typeof(AtlantisScenarioItem).ToString();

    private static NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();

    #region Member Data

    AtlantisLocSettingList mSettings;
    int mGameNumber;
    int mTbd;
    string mTbd2;

    #endregion Member Data

    #region Constructors

    /// <summary>Constructor - default</summary>
    public AtlantisScenarioItem()
    {
      Reset();
    }

    /// <summary>Constructor - item</summary>
    public AtlantisScenarioItem(AtlantisLocSettingList aSettings, int aGameNumber, int aTbd, string aTbd2)
    {
      Set(aSettings, aGameNumber, aTbd, aTbd2);
    }

    /// <summary>Constructor - copy from another item</summary>
    public AtlantisScenarioItem(AtlantisScenarioItem aItem)
    {
      Set(aItem);
    }

    #endregion Constructors

    #region Element Access

    /// <summary>
    /// Settings access property
    /// </summary>
    public AtlantisLocSettingList SettingsValue
    {
      get { return mSettings; }
      set { mSettings = value; }
    }

    /// <summary>
    /// GameNumber access property
    /// </summary>
    public int GameNumberValue
    {
      get { return mGameNumber; }
      set { mGameNumber = value; }
    }

    /// <summary>
    /// Tbd access property
    /// </summary>
    public int TbdValue
    {
      get { return mTbd; }
      set { mTbd = value; }
    }

    /// <summary>
    /// Tbd2 access property
    /// </summary>
    public string Tbd2Value
    {
      get { return mTbd2; }
      set { mTbd2 = value;  }
    }

    #endregion Element Access

    #region Methods and Operators

    /// <summary>
    /// This method resets the values to default.
    /// </summary>
    public void Reset()
    {
      mSettings = new AtlantisLocSettingList();
      mGameNumber = -1;
      mTbd = -1;
      mTbd2 = "unused";
    }

    /// <summary>
    /// This method sets the values from those given.
    /// </summary>
    public void Set(AtlantisLocSettingList aSettings, int aGameNumber, int aTbd, string aTbd2)
    {
      // Set wraps the given settings in a new AtlantisLocSettingList. aSettings or aFrom must not
      // be null.
      mSettings = new AtlantisLocSettingList(aSettings);
      mGameNumber = aGameNumber;
      mTbd = aTbd;
      mTbd2 = aTbd2;
    }

    /// <summary>
    /// This method sets the values from the one given.
    /// </summary>
    public void Set(AtlantisScenarioItem aFrom)
    {
      mSettings = new AtlantisLocSettingList(aFrom.mSettings);
      mGameNumber = aFrom.mGameNumber;
      mTbd = aFrom.mTbd;
      mTbd2 = aFrom.mTbd2;
    }

    #endregion Methods and Operators

    #region Logging

    /// <summary>
    /// This method will handle NULL objects
    /// </summary>
    public static string ToStringP(AtlantisScenarioItem aValue)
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
      return "mSettings= " + (mSettings == null ? "null" : "(Cnt=" + mSettings.GetCount().ToString() + ")")
        + ", mGameNumber=" + mGameNumber.ToString()
        + ", mTbd=" + mTbd.ToString()
        + ", mTbd2='" + mTbd2 + "'";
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
    /// This method loggits the object information to file. aIndent is to start the overall string
    /// </summary>
    public string LogitDetailToString(LogLevel aLevel, string aIndent, string aHeader, LogDocDepth aDepth)
    {
      // When WithinLoggerLevel rejects aLevel, no text is built and callers get an empty string.
      if (!WithinLoggerLevel(logger, aLevel))
      {
        return "";
      } // if off the current level

      StringBuilder sRet = new StringBuilder();

      // SINGLE gives one line built from ToString, with no trailing newline and no settings.
      if (aDepth == LogDocDepth.SINGLE)
      {
        sRet.Append(aIndent + aHeader + " " + this.ToString());
        return sRet.ToString();
      }

      sRet.AppendLine(aIndent + aHeader + " AtlantisScenarioItem (" + aDepth.ToString() + "):");
      sRet.AppendLine(aIndent + "    mGameNumber=" + mGameNumber.ToString() + ", mTbd=" + mTbd.ToString() + ", mTbd2='" + mTbd2 + "'");
      sRet.AppendLine();

      if (mSettings == null || mSettings.GetCount() < 1)
      { sRet.Append(aIndent + "    mSettings is null or empty"); }
      else
      {
        sRet.AppendLine(aIndent + "    mSettings (Count=" + mSettings.GetCount().ToString() + "):");

        for (int i = 0; i < mSettings.GetCount(); i++)
        {
          string sTemp;
          // Settings are logged one level shallower than requested: FULL stays FULL, MID becomes
          // SHALLOW, and SHALLOW becomes SINGLE. Any other depth writes "unknown" for each
          // setting.
          switch (aDepth)
          {
            case LogDocDepth.FULL: // Have Settings keep the same depth
              sTemp = mSettings[i].LogitDetailToString(aLevel, aIndent + "    ", "[" + i.ToString() + "]:", aDepth);
              break;
            case LogDocDepth.MID: // Have Settings go one level deeper to SHALLOW
              sTemp = mSettings[i].LogitDetailToString(aLevel, aIndent + "    ", "[" + i.ToString() + "]:", LogDocDepth.SHALLOW);
              break;
            case LogDocDepth.SHALLOW: // Have Settings go one level deeper to SINGLE
              sTemp = mSettings[i].LogitDetailToString(aLevel, aIndent + "    ", "[" + i.ToString() + "]:", LogDocDepth.SINGLE);
              break;
            default:
              sTemp = "unknown";
              break;
          }
          sRet.AppendLine(sTemp);
        }
      }
      sRet.AppendLine(aIndent + "    End of AtlantisScenarioItem");

      return sRet.ToString();
    } // LogitDetailToString

    /// <summary>
    /// This method returns the xml serialization of this object
    /// </summary>
    public string ToXML()
    {
      try
      {
        // XmlSerializer writes SettingsValue, GameNumberValue, TbdValue and Tbd2Value. Renaming
        // any of them stops older files from loading.
        XmlSerializer serializer = new XmlSerializer(typeof(AtlantisScenarioItem));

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
    public AtlantisScenarioItem FromXML(string xml)
    {
      AtlantisScenarioItem newInfo = null;

      // Only null or empty input yields null. Malformed XML is logged and rethrown wrapped.
      if (xml != null && xml.Length > 0)
      {
        try
        {
          XmlSerializer ser = new XmlSerializer(typeof(AtlantisScenarioItem));
          StringReader sr = new StringReader(xml);
          newInfo = (AtlantisScenarioItem)ser.Deserialize(sr);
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

        // An empty file gives null, and Set(null) then throws and returns false. A read or parse
        // failure leaves this object unchanged.
        AtlantisScenarioItem newInfo = FromXML(data);

        Set(newInfo);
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
      // This is a relative path, and AtlantisScenarioList.Tester uses the same name, so each test
      // overwrites the other's file.
      string fName = @"testAtlantisScenario.xml";

      logger.Info(@"");

      logger.Info(@"Tester:1:");

      AtlantisScenarioItem item, item2, item2a;

      try
      {
        item = new AtlantisScenarioItem();

        item2 = BuildSample(1);

        // Replacing item2a's settings leaves item2 untouched, because the copy constructor gave
        // item2a its own list.
        item2a = new AtlantisScenarioItem(item2);
        item2a.SettingsValue =  AtlantisLocSettingList.BuildSample(2);
      }
      catch (Exception ex)
      {
        logger.Error("Tester: Constructor test got ex: " + ex);
        return false;
      }

      try
      {
        logger.Info("Tester: ToStringP(fi2)=[" + ToStringP(item2) + "]");
        logger.Info("");

        item2.Logit(LogLevel.Info, "", "Tester: Logit without indent:", LogDocDepth.FULL);
        item2a.Logit(LogLevel.Info, "   ", "Tester: Logit with indent:", LogDocDepth.SINGLE);
      }
      catch (Exception ex)
      {
        logger.Error("Tester: Logit test got ex: " + ex);
        return false;
      }

      try
      {
        logger.Info("");
        if (!item2.WriteFile(fName)) { logger.Info("Tester: WriteFile(" + fName + ") failed, returning false"); return false; }

        // item is overwritten with item2's values read back from the file. The FULL log below
        // should match item2.
        if (!item.ReadFile(fName)) { logger.Info("Tester: Read " + fName + " failed, returning false"); return false; }

        item.Logit(LogLevel.Info, "", "Tester: Read " + fName + ":", LogDocDepth.FULL);
      }
      catch (Exception ex)
      {
        logger.Error("Tester: Read/Write test got ex: " + ex);
        return false;
      }

      logger.Info("Tester: tests completed successfully");

      return true;
    } // Tester

    /// <summary>
    /// This routine builds a new item and returns it.
    /// </summary>
    public static AtlantisScenarioItem BuildSample(int aValue)
    { // BuildSample
      logger.Info("BuildSample: aValue='" + aValue.ToString() + "'");

      int gameNumber;
      int tbd;
      string tbd2;
      AtlantisScenarioItem aRet;

      // Values 1 to 3 set the game number and Tbd to that value, with "aaa", "bbb" or "ccc". Any
      // other value gives empty settings with -1, -1 and "unused", the same as Reset.
      if (aValue == 1)
      {
        AtlantisLocSettingList list1 = new AtlantisLocSettingList(AtlantisLocSettingList.BuildSample(aValue));
        gameNumber = 1;
        tbd = 1;
        tbd2 = "aaa";
        aRet = new AtlantisScenarioItem(list1, gameNumber, tbd, tbd2);
      }
      else if (aValue == 2)
      {
        AtlantisLocSettingList list1 = new AtlantisLocSettingList(AtlantisLocSettingList.BuildSample(aValue));
        gameNumber = 2;
        tbd = 2;
        tbd2 = "bbb";
        aRet = new AtlantisScenarioItem(list1, gameNumber, tbd, tbd2);
      }
      else if (aValue == 3)
      {
        AtlantisLocSettingList list1 = new AtlantisLocSettingList(AtlantisLocSettingList.BuildSample(aValue));
        gameNumber = 3;
        tbd = 3;
        tbd2 = "ccc";
        aRet = new AtlantisScenarioItem(list1, gameNumber, tbd, tbd2);
      }
      else
      {
        aRet = new AtlantisScenarioItem(new AtlantisLocSettingList(), -1, -1, "unused");
      }

      return aRet;

    } // BuildSample

    /// <summary>
    /// This method calculates sample numbers for the list and given
    /// quadrant thru it's children to add to the values already there.
    ///
    /// Returns: true on success, false on error
    /// </summary>
    public bool UpdateSample()
    {
      // Throws NullReferenceException if SettingsValue was set to null.
      return mSettings.UpdateSample();
    } // UpdateSample

    #endregion Logging

    /// <summary>
    /// Routine to get the initial scenario
    /// </summary>
    public static AtlantisScenarioItem CreateSample()
    {
      AtlantisLocSettingList theList = new AtlantisLocSettingList(new List<AtlantisLocSettingItem>(), 0, "First Game", -1);

      // Game number 1, Tbd -1 and an empty Tbd2, with no settings.
      return new AtlantisScenarioItem(theList, 1, -1, "");

    } // CreateSample

  }// AtlantisScenarioItem

}
