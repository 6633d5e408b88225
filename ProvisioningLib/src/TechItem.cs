/*
 * Describes one technology by name, type string and integer cost, and reports, serializes and
 * files it the same way PlayerItem and PlayerList do. IsIntroOrProd and IsLevelAny test the cost
 * against the AVAIL_* levels, while IsLevel asks CommodityItem.GetLevel about the name instead.
 * Tester runs a fixed sequence of construction, logging and file round-trip steps on samples from
 * BuildSample and reports the outcome as a bool.
 */
using NLog;
using System;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using WpfGameLib;



namespace ProvisioningLib
{
  /*****************************************************************************
   **
   **		TechItem
   **
   ***************************************************************
   */
  [Serializable()]
  public class TechItem
  {
    public static string CLASS_NAME = typeof(TechItem).ToString();
    private static Logger logger = LogManager.GetCurrentClassLogger();

    public const string TECH_AIR       = "techair";
    public const string TECH_STEAM     = "techsteam";
    public const string TECH_SUB       = "techsub";
    public const string TECH_ZAPPER    = "techzapper";

    /// <summary>
    /// IsIntroOrProd relies on INTRO and PROD being the two highest levels, because it tests cost
    /// &gt;= AVAIL_INTRO.
    /// </summary>
    public const int AVAIL_NONE  = 0;
    public const int AVAIL_ANY   = 1;
    public const int AVAIL_INTRO = 2;
    public const int AVAIL_PROD  = 3;


    private string mName;
    private string mType;
    private int    mCost;

    public string NameValue
    {
      get { return (mName); }
      set { mName = value; }
    }
    public string TypeValue
    {
      get { return (mType); }
      set { mType = value; }
    }
    public int CostValue
    {
      get { return (mCost); }
      set { mCost = value; }
    }

    public TechItem()
    {
      this.Reset();
    }

    public TechItem(string aName, string aType, int aCost)
    {
      this.Set(aName, aType, aCost);
    }

    public TechItem(TechItem aItem)
    {
      this.Set(aItem);
    }

    public void Reset()
    {
      this.mName     = "unused";
      this.mType     = "unused";
      // A cost of -1 is below every AVAIL_* level, so a reset item is neither IntroOrProd nor
      // LevelAny, and passing its cost to ToProductionName gives None.
      this.mCost     = -1;
    }

    public void Set(string aName, string aType, int aCost)
    {
      this.mName       = aName;
      this.mType       = aType;
      this.mCost       = aCost;
    }

    public void Set(TechItem aFrom)
    {
      // aFrom must not be null. An empty file makes ReadFile pass null here, and the resulting
      // exception makes ReadFile return false.
      this.mName     = aFrom.mName;
      this.mType     = aFrom.mType;
      this.mCost     = aFrom.mCost;
    }

    public static string ToStringP(TechItem aValue)
    {
      return ( (aValue == null) ? "null" : aValue.ToString() );
    }

    public override string ToString()
    {
      // A null name or type shows as nothing between the quotes, since string concatenation treats
      // null as empty.
      string tmp = "mName='" + this.mName
        + "', mType='" + this.mType
        + "', mCost=" + this.mCost.ToString()
        ;
      return (tmp);
    }

    public void Logit(LogLevel aLevel, string aIndent, string aHeader
      , IdLibrary.LogDocDepth aDepth
      )
    {
      string tmp = this.LogitDetailToString(aLevel, aIndent, aHeader, aDepth);
      logger.Log(aLevel, tmp);
    }
    /***************************************************************
     * Return a report of this object.
     ***************************************************************
     */
    public string LogitDetailToString(LogLevel aLevel, string aIndent, string aHeader
      , IdLibrary.LogDocDepth aDepth
      )
    {
      // Preshort circuit.
      if (!IdLibrary.WithinLoggerLevel(logger, aLevel))
      {
        return ("");
      }

      StringBuilder rval = new StringBuilder();

      // Compact version single-line: This has the priority, thus the else...
      if (aDepth == IdLibrary.LogDocDepth.SINGLE)
      {
        // SINGLE gives the ToString line with no trailing newline. Other depths give a header
        // line, a field line and an end line.
        rval.Append(aIndent + aHeader + " " + this.ToString());
        return (rval.ToString());
      }

      rval.AppendLine(aIndent + aHeader + " TechItem (" + aDepth.ToString() + "):");
      rval.AppendLine(aIndent + "    mName='" + this.mName
                  + "', mType='" + this.mType
                  + "', mCost=" + this.mCost.ToString());
      rval.AppendLine(aIndent + "    End of TechItem");
      return (rval.ToString());
    }

    public string ToXML()
    {
      try
      {
        XmlSerializer render = new XmlSerializer(typeof(TechItem));

        using (StringWriter sw = new IdLibrary.Utf8StringWriter())
        {
          render.Serialize(sw, this);
          return (sw.ToString());
        }
      }
      catch (Exception exc)
      {
        logger.Error("ToXML: Exception '" + exc + "'");

        throw new Exception("ToXML", exc);
      }
    }

    public TechItem FromXML(string xml)
    {
      TechItem rval = null;
      if ((xml != null) && (xml.Length > 0))
      {
        try
        {
          XmlSerializer render = new XmlSerializer(typeof(TechItem));
          // Returns a new TechItem, or null for null or empty xml, without touching this instance.
          rval = (TechItem)render.Deserialize(new StringReader(xml));
        }
        catch (Exception exc)
        {
          logger.Error("FromXML: Got exception '" + exc + "'");
          throw new Exception("FromXML", exc);
        }
      }
      return (rval);
    }

    public bool WriteFile(string fileName)
    {
      try
      {
        using StreamWriter sw = new StreamWriter(fileName);
        sw.Write(this.ToXML());
        sw.Close();
      }
      catch (Exception exc)
      {
        logger.Info("WriteFile: Got exception '" + exc + "'");
        return (false);
      }

      return (true);
    }

    public bool ReadFile(string fileName)
    {
      try
      {
        using StreamReader sr = new StreamReader(fileName);
        string tmp = sr.ReadToEnd();
        sr.Close();

        TechItem fi2 = this.FromXML(tmp);
        // Overwrites all three fields at once from the parsed copy, so a failed read or parse
        // leaves this item as it was.
        this.Set(fi2);
      }
      catch (Exception exc)
      {
        logger.Info("ReadFile: Got exception '" + exc + "'");
        return (false);
      }

      return (true);
    }



    public static bool Tester()
    {
      // The name is relative, so the file lands in the process's current working directory and is
      // overwritten on each run.
      string aFileName = "testTech.xml";

      logger.Info("");
      logger.Info("Tester:1:");

      TechItem fi1, fi2, fi3;

      try
      {
        fi1 = new TechItem();
        fi2 = BuildSample(1);
        // fi3 is a copy of fi2, and renaming fi3 leaves fi2's name as aaa.
        fi3 = new TechItem(fi2);
        fi3.NameValue = "bbb";
      }
      catch (Exception exc)
      {
        logger.Error("Tester: Constructor test got ex: " + exc);
        return (false);
      }

      try
      {
        logger.Info("Tester: ToStringP(fi2)=[" + TechItem.ToStringP(fi2) + "]");

        logger.Info("");

        fi2.Logit(LogLevel.Info, ""   , "Tester: Logit without indent:", IdLibrary.LogDocDepth.FULL);
        fi3.Logit(LogLevel.Info, "   ", "Tester: Logit with indent:", IdLibrary.LogDocDepth.SINGLE);
      }
      catch (Exception exc)
      {
        logger.Error("Tester: Logit test got ex: " + exc);
        return (false);
      }

      try
      {
        logger.Info("");

        // Each stage returns false at its first failure. A true result means construction,
        // logging, writing fi2 and reading it back into fi1 all completed.
        if (!fi2.WriteFile(aFileName))
        {
          logger.Info("Tester: WriteFile(" + aFileName + ") failed, returning false");
          return (false);
        }

        if (!fi1.ReadFile(aFileName))
        {
          logger.Info("Tester: Read " + aFileName + " failed, returning false");
          return (false);
        }
        fi1.Logit(LogLevel.Info, "", "Tester: Read " + aFileName + ":", IdLibrary.LogDocDepth.FULL);
      }
      catch (Exception exc)
      {
        logger.Error("Tester: Read/Write test got ex: " + exc);
        return (false);
      }

      logger.Info("Tester: tests completed successfully");
      return (true);
    }

    /// <summary>
    /// Values 1, 2 and 3 give a name and type of three repeated letters and a cost equal to the
    /// value, so 2 gives bbb, bbb, 2. Any other value gives the Reset field values.
    /// </summary>
    public static TechItem BuildSample(int aValue)
    {
      logger.Info("BuildSample: aValue='" + aValue.ToString() + "'");

      // Case 1:
      if (aValue == 1)
      {
        string aName = "aaa";
        string aType = "aaa";
        Int32 aCost = 1;

        return (new TechItem(aName, aType, aCost));
      }

      // Case 2:
      if (aValue == 2)
      {
        string aName = "bbb";
        string aType = "bbb";
        Int32 aCost = 2;

        return (new TechItem(aName, aType, aCost));
      }

      // Case 3:
      if (aValue == 3)
      {
        string aName = "ccc";
        string aType = "ccc";
        Int32 aCost = 3;

        return (new TechItem(aName, aType, aCost));
      }

      // default:
      return (new TechItem("unused", "unused", -1));
    }

    public bool UpdateSample()
    {
      logger.Info("UpdateSample:1: mName = bbb");
      // Always returns true. Only the name changes, so a sample-1 item becomes bbb, aaa, 1.
      this.mName = "bbb";
      return (true);
    }

    public bool IsIntroOrProd()
    {
      // A cost of 2, 3 or higher gives true; 0, 1 and -1 give false.
      return (this.CostValue >= AVAIL_INTRO);
    }

    public bool IsLevelAny()
    {
      return (this.CostValue == AVAIL_ANY);
    }

    public bool IsLevel(int aLevel)
    {
      // Compares aLevel with the level CommodityItem.GetLevel returns for the name, not with the
      // cost used by the other two checks.
      return ( (CommodityItem.GetLevel(this.mName) == aLevel) );
    }

    public static string ToProductionName(int aLevel)
    {
      // Only 2 and 3 have names. Every other value, including AVAIL_NONE and AVAIL_ANY, maps to
      // None.
      switch(aLevel)
      {
        case TechItem.AVAIL_INTRO:  return "Introduction";
        case TechItem.AVAIL_PROD:   return "Production";
      }
      return ("None");
    }
  }
  // End of class TechItem
}
