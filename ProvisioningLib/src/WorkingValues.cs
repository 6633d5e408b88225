/*
 * Holds one game's state: the board, players, tech, supplies, events, victory progress, attribute
 * list, unit lists, and turn, calendar and progress counters. It also moves that state to and from
 * XML files. An instance is filled in one of three ways: defaults from SetInitialValues, a copy of
 * another instance through Set, or explicit values through the long constructor. ReadFile reads a
 * file's text, FromXML turns it into a new instance, and Set overwrites this one with it;
 * WriteFile goes the other way through ToXML.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using NLog;
using static WpfGameLib.IdLibrary;

namespace ProvisioningLib
{
  using static Utility.GameEndType;
  using static Unit.UnitType;

  /// <summary>
  /// All fields are public because XmlSerializer only writes and reads public members.
  /// XmlSerializer also builds objects through the parameterless constructor, so every deserialized
  /// instance starts with SetInitialValues defaults, and values from the XML then replace them.
  /// </summary>
  public class WorkingValues
  {
    public GameBoard Board;
    public PlayerList Players;
    public TechList CurrentTechL;
    public CommodityList SupplyCl;
    public EventList Events;
    public VictoryProgressList VictoryProgressL;
    public List<Unit> mFriendlies;
    public List<Unit> mSpecFriendlies;
    public List<Unit> mEnemies;
    public List<Unit> mSpecEnemies;
    public GameAttributeComplexList Gacl;
    /// <summary>
    /// Starts at -1 in SetInitialValues, and is set directly by the long constructor.
    /// </summary>
    public int mTurn;
    public int mEvacuated;
    public bool mGameOver;
    public string mScenarioName;
    public Unit.UnitType mMainSpecialist;
    public int mYear;
    public int mSeason;
    public int mMonth;
    public int mFriendlyProgress;
    public int mAllyProgress;
    public int mProgressGoal;
    public int mNumChoices;

    public WorkingValues()
    {
      SetInitialValues();
    }

    /// <summary>
    /// A null argument gives the same defaults as the parameterless constructor; otherwise every
    /// field is taken over from aWv through Set.
    /// </summary>
    public WorkingValues(WorkingValues aWv)
    {
      if (aWv == null)
      {
        SetInitialValues();
      }
      else
      {
        Set(aWv);
      }
    }

    /// <summary>
    /// Only the listed values are taken from the arguments. mEvacuated and mMonth are not assigned
    /// here, so they keep the int default 0, and mAllyProgress and mMainSpecialist are fixed at 0
    /// and SPY.
    /// </summary>
    public WorkingValues(int aTurn, PlayerList aPlayers, string aScenarioName,
                        TechList aCurTechL, CommodityList aSupplyCl, EventList aEvents,
                        VictoryProgressList aVpL, GameAttributeComplexList aGacl,
                        int aFriendlyProgress,
                        int aSeason, int aYear, int aProgressGoal,
                        int aNumChoices)
    {
      Board = new GameBoard();
      mTurn = aTurn;
      Players = aPlayers;
      mGameOver = true;
      mScenarioName = aScenarioName;
      CurrentTechL = new TechList(aCurTechL);
      SupplyCl = new CommodityList(aSupplyCl);
      Events = new EventList(aEvents);
      VictoryProgressL = new VictoryProgressList(aVpL);
      mNumChoices = aNumChoices;
      Gacl = new GameAttributeComplexList(aGacl);
      mSeason = aSeason;
      mYear = aYear;
      mFriendlyProgress = aFriendlyProgress;
      mAllyProgress = 0;
      mProgressGoal = aProgressGoal;
      mMainSpecialist = SPY;
      mFriendlies = new List<Unit>();
      mSpecFriendlies = new List<Unit>();
      mEnemies = new List<Unit>();
      mSpecEnemies = new List<Unit>();
    }

    /// <summary>
    /// mMonth is not assigned here, so it stays 0 in a fresh instance.
    /// </summary>
    private void SetInitialValues()
    {
      Board = new GameBoard();
      Players = new PlayerList();
      CurrentTechL = new TechList();
      SupplyCl = new CommodityList();
      Events = new EventList();
      VictoryProgressL = new VictoryProgressList();
      Gacl = new GameAttributeComplexList();
      mTurn = -1;
      mEvacuated = 0;
      mGameOver = true;
      mScenarioName = "";
      mNumChoices = 3;
      mMainSpecialist = SPY;
      mFriendlyProgress = 0;
      mAllyProgress = 0;
      mSeason = Utility.SEASON_SUMMER;
      mYear = Utility.START_YEAR;
      mProgressGoal = 100;
      mFriendlies = new List<Unit>();
      mSpecFriendlies = new List<Unit>();
      mEnemies = new List<Unit>();
      mSpecEnemies = new List<Unit>();
    } // end SetInitialValues method

    ///<summary> Overwrite all of the values in this WorkingValues object
    ///with the attributes of aFrom. </summary>
    public void Set(WorkingValues aFrom)
    {
      // Only Players is checked for null. A null aFrom, or a null Board in it, makes this line
      // throw before any field of this object has changed.
      Board = new GameBoard(aFrom.Board);
      CurrentTechL = new TechList(aFrom.CurrentTechL);
      SupplyCl = new CommodityList(aFrom.SupplyCl);
      Events = new EventList(aFrom.Events);
      VictoryProgressL = new VictoryProgressList(aFrom.VictoryProgressL);
      Gacl = new GameAttributeComplexList(aFrom.Gacl);
      Players = aFrom.Players == null ? new PlayerList() : new PlayerList(aFrom.Players);
      mTurn = aFrom.mTurn;
      mEvacuated = aFrom.mEvacuated;
      mGameOver = aFrom.mGameOver;
      mScenarioName = aFrom.mScenarioName;
      mNumChoices = aFrom.mNumChoices;
      mFriendlyProgress = aFrom.mFriendlyProgress;
      mAllyProgress = aFrom.mAllyProgress;
      mMainSpecialist = aFrom.mMainSpecialist;
      mSeason = aFrom.mSeason;
      mYear = aFrom.mYear;
      mMonth = aFrom.mMonth;
      mProgressGoal = aFrom.mProgressGoal;
      // Each unit list is replaced by a new list filled from the source, so adding or removing
      // units on one instance later does not change the other instance's lists.
      mFriendlies = new List<Unit>();
      mFriendlies.AddRange(aFrom.mFriendlies);
      mSpecFriendlies = new List<Unit>();
      mSpecFriendlies.AddRange(aFrom.mSpecFriendlies);
      mEnemies = new List<Unit>();
      mEnemies.AddRange(aFrom.mEnemies);
      mSpecEnemies = new List<Unit>();
      mSpecEnemies.AddRange(aFrom.mSpecEnemies);
    } // end Set method 

    /// <summary> Read the victory progress from the save file if there is one, otherwise set up defaults. </summary>
    public void ReadVictoryProgress()
    {
      // Loading into a throwaway instance means only the victory progress from the save file is
      // kept. The rest of this object stays as it was, even when the read fails partway.
      var wv = new WorkingValues();
      // If the file is missing, the && stops before ReadFile is called, and the else branch resets
      // the progress to an empty default list.
      if (File.Exists(Utility.SaveFileName) && wv.ReadFile(Utility.SaveFileName, false))
      {
        VictoryProgressL = new VictoryProgressList(wv.VictoryProgressL);
      }
      else
      {
        VictoryProgressL = new VictoryProgressList();
      }
    } // end ReadVictoryProgress method

    /// <summary>
    /// The first player's commodities are treated as the HQ list. The result is null when there are
    /// no players, so callers must check for that.
    /// </summary>
    public CommodityList GetHqList()
    {
      if (Players.GetCount() < 1)
        return null;
      return Players[0].CommoditiesValue;
    }

    /// <summary> Serializes current object to xml string and returns it in a string object. </summary>
    public string ToXML()
    {
      try
      {
        var xsSubmit = new XmlSerializer(typeof(WorkingValues));
        using (var sw = new Utf8StringWriter())
        {
          xsSubmit.Serialize(sw, this);
          return sw.ToString();
        }
      }
      catch (Exception ex)
      {
        logger.Error("ToXML: Exception '" + ex + "'");
        // The exception is logged and then wrapped and rethrown, so callers still see the failure.
        // WriteFile catches it and returns false instead.
        throw new Exception("ToXML", ex);
      }
    } // end ToXML method

    /// <summary> Accepts a string containing xml and
    /// returns an object of this type containing the parsed xml. </summary> 
    public WorkingValues FromXML(string xml)
    {
      WorkingValues wv = null;
      // A null or empty string skips deserializing and returns null instead of throwing.
      if (xml != null && xml.Length > 0)
      {
        try
        {
          var xs = new XmlSerializer(typeof(WorkingValues));
          var src = new StringReader(xml);

          wv = (WorkingValues) xs.Deserialize(src);
        }
        catch (Exception ex)
        {
          logger.Error("FromXML: Got exception '" + ex + "'");
          throw new Exception("FromXML", ex);
        }
      }
      return wv;
    } // end FromXML method

    /// <summary> Serialize the current object to fileName. </summary> 
    public bool WriteFile(string fileName)
    {
      try
      {
        // If ToXML throws, the file may be left empty or partial; the caller only sees false.
        using var sw = new StreamWriter(fileName);
        sw.Write(ToXML());
        sw.Close();
      }
      catch (Exception ex)
      {
        logger.Info("WriteFile: Got exception '" + ex + "'");
        return false;
      }
      return true;
    } // end WriteFile method

    /// <summary> Read the xml of the file given by fileName,
    /// parse it, and set the results into the current WorkingValues object. </summary> 
    public bool ReadFile(string fileName, bool aRandomizeGame)
    {
      try
      {
        using var sr = new StreamReader(fileName);
        var xml = sr.ReadToEnd();
        sr.Close();
        // An empty file gives an empty string here, so FromXML returns null. Set(null) then
        // throws, the catch below logs it, and the method returns false. No field of this object
        // has changed by then, because Set fails on its first line.
        var wv = FromXML(xml);
        Set(wv);
      }
      catch (Exception ex)
      {
        logger.Info("ReadFile: Got exception '" + ex + "'");
        // Every failure, from a missing file to bad XML or a null result, ends here as false, and
        // only the Info log tells them apart.
        return false;
      }
      return true;
    } // end ReadFile method

    /// <summary> Returns list of the possible end-game results for the current operation. </summary> 
    public List<Utility.GameEndType> GetGameEndTypes()
    {
      // The nine standard scenarios and both campaign scenarios all give the same four end types.
      // Any other name, including the empty default from SetInitialValues, gives an empty list.
      switch (mScenarioName)
      {
        case Utility.SCEN_ADVANCE:
        case Utility.SCEN_BLITZ:
        case Utility.SCEN_SIEGE:
        case Utility.SCEN_URBAN:
        case Utility.SCEN_DESERT:
        case Utility.SCEN_GRIM:
        case Utility.SCEN_NAVY:
        case Utility.SCEN_SPY:
        case Utility.SCEN_AIR:
          return new List<Utility.GameEndType> { WAR_LOST, CAMPAIGN_WON, CAMPAIGN_INCONCLUSIVE, SEASON_OVER };
        case Utility.SCEN_CAMP1938:
          return new List<Utility.GameEndType> { WAR_LOST, CAMPAIGN_WON, CAMPAIGN_INCONCLUSIVE, SEASON_OVER };
        case Utility.SCEN_CAMP1941:
          return new List<Utility.GameEndType> { WAR_LOST, CAMPAIGN_WON, CAMPAIGN_INCONCLUSIVE, SEASON_OVER };
        default:
          return new List<Utility.GameEndType>();
      }
    } // end GetGameEndTypes method

    /// <summary>
    /// The static logger is shared by all instances. It is a static field, so XmlSerializer does
    /// not write it.
    /// </summary>
    private static readonly Logger logger = NLog.LogManager.GetCurrentClassLogger();
  } // end WorkingValues class
}// end namespace
