/*
 * Keeps an ordered list of PlayerItem objects, a current-player index and a header string, and
 * reports, serializes and files them the same way PlayerItem does. Set and AddItem store copies of
 * the items. GetItem, the indexer, GetSide and GetCurrentItem hand out the stored objects, so
 * edits to those change the list. mCurIdx stays -1 until it is set, and GetCurrentItem and
 * GetCurrentSide range-check it, so an unset or stale index yields null or UNKNOWN.
 * LogitDetailToString builds the list report from each PlayerItem's own report, at a depth derived
 * from the list's depth.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using WpfGameLib;
using NLog;

namespace ProvisioningLib
{
  [Serializable()]
  public class PlayerList
  {
    public static string CLASS_NAME = typeof(PlayerList).ToString();
    private static Logger logger = LogManager.GetCurrentClassLogger();

    private List<PlayerItem>           mTheList;
    /// <summary>
    /// -1 means no current player. Values past the end can be stored, and GetCurrentItem and
    /// GetCurrentSide treat them as no current player.
    /// </summary>
    private int                        mCurIdx;
    private string                     mHeader;

    public List<PlayerItem> TheListValue
    {
      get { return (mTheList); }
      set { mTheList = value; }
    }
    public int CurIdxValue
    {
      get { return (mCurIdx); }
      set { mCurIdx = value; }
    }
    public string HeaderValue
    {
      get { return (mHeader); }
      set { mHeader = value; }
    }

    /// <summary>
    /// Kept out of the XML; the items travel through TheListValue instead. Out-of-range reads
    /// return null and out-of-range writes are dropped, so list[2] on a two-item list gives null.
    /// </summary>
    [System.Xml.Serialization.XmlIgnore()]
    public PlayerItem this[int index]
    {
      get { return (index < 0 || index >= mTheList.Count) ? null : mTheList[index]; }
      set { if (index >= 0 && index < mTheList.Count) { mTheList[index] = value; } }
    }

    public PlayerList()
    {
      this.Reset();
    }

    public PlayerList(List<PlayerItem> aTheList, int aCurIdx, string aHeader)
    {
      this.Set(aTheList, aCurIdx, aHeader);
    }

    public PlayerList(PlayerList aItem)
    {
      this.Set(aItem);
    }

    public void Reset()
    {
      mTheList = new List<PlayerItem>();
      mCurIdx = -1;
      mHeader = "unused";
    }

    public void Set(List<PlayerItem> aTheList, int aCurIdx, string aHeader)
    {
      mTheList = new List<PlayerItem>();
      // aTheList and every element must be non-null, because each element goes through the
      // PlayerItem copy constructor, whose Set reads the source's fields.
      foreach (PlayerItem ti in aTheList)
      {
        mTheList.Add(new PlayerItem(ti));
      }
      mCurIdx = aCurIdx;
      mHeader = aHeader;
    }

    public void Set(PlayerList aFrom)
    {
      List<PlayerItem> lFromList = aFrom.mTheList;
      mTheList = new List<PlayerItem>();
      foreach (PlayerItem ti in lFromList)
      {
        mTheList.Add(new PlayerItem(ti));
      }
      mCurIdx = aFrom.mCurIdx;
      mHeader = aFrom.mHeader;
    }

    public void AddItem(PlayerItem item)
    {
      // Stores a copy, so later changes to item do not reach the list.
      PlayerItem tmp = new PlayerItem(item);
      mTheList.Add(tmp);
    }

    public int GetCount()
    {
      return(mTheList.Count);
    }

    public PlayerItem GetItem(int idx)
    {
      if (idx < 0 || idx >= mTheList.Count)
      {
        return (null);
      }
      return (mTheList[idx]);
    }

    public bool RemoveAt(int aIdx)
    {
      if (aIdx < 0 || aIdx >= mTheList.Count)
      {
        return (false);
      }
      // mCurIdx is not shifted. After removing an entry at or before it, the index names the next
      // player, or falls past the end, where GetCurrentItem returns null.
      mTheList.RemoveAt(aIdx);
      return (true);
    }

    /// <summary>
    /// Lets foreach walk the players without implementing IEnumerable. Items come out as object, so
    /// the foreach variable's declared type is what casts them.
    /// </summary>
    public IEnumerator GetEnumerator()
    {
      foreach (Object item in mTheList)
      {
        yield return (item);
      }
    }

    /// <summary>
    /// Returns the index of the first player on aValue, or -1. If two players share a side, the
    /// later one is never found.
    /// </summary>
    public int FindSide(Utility.Side aValue)
    {
      for (int ii = 0; ii < mTheList.Count; ii++)
      {
        if (mTheList[ii].SideValue == aValue)
        {
          return (ii);
        }
      }
      return (-1);
    }

    /// <summary>
    /// Uses the same first-match rule as FindSide but returns the stored item itself, or null.
    /// </summary>
    public PlayerItem GetSide(Utility.Side aValue)
    {
      foreach (PlayerItem item in mTheList)
      {
        if (item.SideValue == aValue)
        {
          return (item);
        }
      }
      return (null);
    }

    public PlayerItem GetCurrentItem()
    {
      if (mCurIdx < 0 || mCurIdx >= mTheList.Count)
      {
        return (null);
      }
      return (mTheList[mCurIdx]);
    }

    public static string ToStringP(PlayerList aValue)
    {
      return (aValue == null) ? "null" : aValue.ToString();
    }

    public override string ToString()
    {
      string tmp = "mTheList= " + ((mTheList==null) ? "null" : "(Cnt=" + mTheList.Count.ToString() + ")")
                      + ", mCurIdx=" + mCurIdx.ToString()
                      + ", mHeader='" + mHeader + "'";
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
        // SINGLE reports only the index and count, never the players, and ends with a colon and no
        // newline.
        rval.Append(aIndent + aHeader + " PlayerList. CurIdx=" + mCurIdx.ToString() + ", item count=" + mTheList.Count.ToString()
                      + ":"
                      );
        return (rval.ToString());
      }

      rval.AppendLine();
      rval.AppendLine(aIndent + aHeader + " PlayerList. CurIdx="
                      + mCurIdx.ToString() + ", item count=" + mTheList.Count.ToString()
                      + " (" + aDepth.ToString() + "):"
                      );

      // Add each player
      for (int ii = 0; ii < this.mTheList.Count; ii++)
      {
        string out_tmp;
        // Each player is reported one step more briefly than the list: NORMAL becomes COMPACT,
        // COMPACT becomes SINGLE, and FULL stays FULL. Any other depth prints unknown for each
        // player. At NORMAL with two players, each contributes its three-line PlayerItem block
        // plus an empty line, because the block already ends in a newline and AppendLine adds
        // another.
        switch (aDepth)
        {
          case IdLibrary.LogDocDepth.FULL:
            out_tmp = this.mTheList[ii].LogitDetailToString(aLevel, aIndent + "    ", "[" + ii.ToString() + "]:"
                    , aDepth);
            break;
          case IdLibrary.LogDocDepth.NORMAL:
            out_tmp = this.mTheList[ii].LogitDetailToString(aLevel, aIndent + "    ", "[" + ii.ToString() + "]:"
                    , IdLibrary.LogDocDepth.COMPACT);
            break;
          case IdLibrary.LogDocDepth.COMPACT:
            out_tmp = this.mTheList[ii].LogitDetailToString(aLevel, aIndent + "    ", "[" + ii.ToString() + "]:"
                    , IdLibrary.LogDocDepth.SINGLE);
            break;
          default:
            out_tmp = "unknown";
            break;
        }
        rval.AppendLine(out_tmp);
      }
      // The extra indentation lines the header up with the players' detail lines, which sit at
      // aIndent plus eight spaces.
      rval.AppendLine(aIndent + "        mHeader='" + mHeader + "'");

      rval.Append(aIndent + "    End of PlayerList");
      return (rval.ToString());
    }

    public string ToXML()
    {
      try
      {
        XmlSerializer render = new XmlSerializer(typeof(PlayerList));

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
    /// Returns a new PlayerList, or null for null or empty xml, without touching this instance.
    /// Parse errors are logged and rethrown wrapped.
    /// </summary>
    public PlayerList FromXML(string xml)
    {
      PlayerList rval = null;
      if ((xml != null) && (xml.Length > 0))
      {
        try
        {
          XmlSerializer render = new XmlSerializer(typeof(PlayerList));
          rval = (PlayerList)render.Deserialize(new StringReader(xml));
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

        PlayerList fi2 = this.FromXML(tmp);
        // Set copies every player again from the parsed list. An empty file gives null here, Set
        // throws, and the method returns false with this list unchanged.
        this.Set(fi2);
      }
      catch (Exception exc)
      {
        logger.Info("ReadFile: Got exception '" + exc + "'");
        return (false);
      }

      return (true);
    }

    public static PlayerList CreatePlayers()
    {
      // The players are WHITE then BLACK, with no current player, so GetCurrentSide returns
      // UNKNOWN until CurIdxValue is set, for example to 0 for WHITE.
      PlayerList aList = new PlayerList();

      aList.AddItem(new PlayerItem(Utility.Side.WHITE, "Player 1", new CommodityList()));
      aList.AddItem(new PlayerItem(Utility.Side.BLACK, "Player 2", new CommodityList()));

      return (aList);
    }

    public  Utility.Side GetCurrentSide()
    {
      // Repeats GetCurrentItem's range check, so an out-of-range index yields UNKNOWN instead of
      // reading SideValue from null.
      if (mCurIdx < 0 || mCurIdx >= mTheList.Count)
      {
        return (Utility.Side.UNKNOWN);
      }
      return (GetCurrentItem().SideValue);
    }

  }
  // End of class PlayerList
}
