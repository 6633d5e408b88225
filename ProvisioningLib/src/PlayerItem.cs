/*
 * Holds one player's side, name and commodity list, and turns them into log text or XML. The copy
 * constructor and both Set overloads build a new CommodityList object instead of keeping the
 * caller's list reference. ToXML and FromXML run XmlSerializer over the public read/write
 * properties. WriteFile and ReadFile wrap these with file I/O and turn any failure into false
 * after logging at Info level. ReadFile parses into a separate instance and then copies that into
 * this one through Set.
 */
using NLog;
using System;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using WpfGameLib;

namespace ProvisioningLib
{
  [Serializable()]
  public class PlayerItem
  {
    public static string CLASS_NAME = typeof(PlayerItem).ToString();
    private static Logger logger = LogManager.GetCurrentClassLogger();

    private Utility.Side mSide;
    private string       mName;

    public Utility.Side SideValue
    {
      get { return (mSide); }
      set { mSide = value; }
    }
    public string NameValue
    {
      get { return (mName); }
      set { mName = value; }
    }
    public CommodityList CommoditiesValue
    {
      get;
      set;
    }

    public PlayerItem()
    {
      this.Reset();
    }

    public PlayerItem(Utility.Side aSide, string aName, CommodityList aSlots)
    {
      this.Set(aSide, aName, aSlots);
    }

    public PlayerItem(PlayerItem aItem)
    {
      this.Set(aItem);
    }

    public void Reset()
    {
      // Default state is side UNKNOWN, an empty name and an empty list, so ToString and the log
      // report see a non-null list after the parameterless constructor, which XmlSerializer also
      // uses.
      this.mSide = Utility.Side.UNKNOWN;
      this.mName = "";
      this.CommoditiesValue = new CommodityList();
    }

    public void Set(Utility.Side aSide, string aName, CommodityList aSlots)
    {
      this.mSide = aSide;
      this.mName = aName;
      // A new CommodityList object is built from aSlots, so this item never holds the caller's
      // list reference itself.
      this.CommoditiesValue = new CommodityList(aSlots);
    }

    public void Set(PlayerItem aFrom)
    {
      // aFrom must not be null. When ReadFile passes null here, reading its fields throws before
      // anything is assigned, and ReadFile's catch turns that into false.
      this.mSide = aFrom.mSide;
      this.mName = aFrom.mName;
      this.CommoditiesValue = new CommodityList(aFrom.CommoditiesValue);
    }

    public static string ToStringP(PlayerItem aValue)
    {
      return (aValue == null) ? "null" : aValue.ToString();
    }

    public override string ToString()
    {
      // Shows only the commodity count, for example "[3]", never the commodities themselves. A
      // null name prints as the text null.
      string tmp = "mSide=" + this.mSide.ToString()
                    + ", mName='" + ((this.mName==null) ? "null" : this.mName) + "'"
                    + ", SlotsValue=" + ((this.CommoditiesValue==null) ? "null" : "[" + this.CommoditiesValue.GetCount().ToString() + "]");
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
        // SINGLE returns the ToString line with no trailing newline. Every other depth gives the
        // same three lines, ending in a newline.
        rval.Append(aIndent + aHeader + " " + this.ToString());
        return (rval.ToString());
      }

      rval.AppendLine(aIndent + aHeader + " PlayerItem (" + aDepth.ToString() + "):");

      rval.AppendLine(aIndent + "    mSide=" + this.mSide.ToString()
                  + ", mName='" + ((this.mName==null) ? "null" : this.mName) + "'"
                  + ", SlotsValue = " + ((this.CommoditiesValue==null) ? "null" : "[" + this.CommoditiesValue.GetCount().ToString() + "]")
                  );

      rval.AppendLine(aIndent + "    End of PlayerItem");
      return (rval.ToString());
    }

    public string ToXML()
    {
      try
      {
        XmlSerializer render = new XmlSerializer(typeof(PlayerItem));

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

    /// <summary>
    /// Leaves this instance untouched and returns a new PlayerItem. Returns null when xml is null
    /// or empty, and rethrows parse errors wrapped after logging them.
    /// </summary>
    public PlayerItem FromXML(string xml)
    {
      PlayerItem rval = null;
      if ((xml != null) && (xml.Length > 0))
      {
        try
        {
          XmlSerializer render = new XmlSerializer(typeof(PlayerItem));
          rval = (PlayerItem)render.Deserialize(new StringReader(xml));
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
      catch(Exception exc)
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

        // An empty file makes FromXML return null, so Set throws and the catch below returns false
        // with this item unchanged.
        PlayerItem fi2 = this.FromXML(tmp);
        this.Set(fi2);
      }
      catch(Exception exc)
      {
        logger.Info("ReadFile: Got exception '" + exc + "'");
        return (false);
      }

      return (true);
    }

  }
  // End of classs PlayerItem
}
