using CommonLib;
using NLog;
using ProvisioningLib;
using WpfGameLib;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Media.Imaging;
using System.Drawing.Imaging;
using System.Diagnostics;
using System.Linq;
using MessageBoxButtons = System.Windows.Forms.MessageBoxButtons;

namespace ProvisioningCenter
{
  /// <summary>
  /// Interaction logic for MainWindow.xaml
  /// </summary>
  public partial class MainWindow : Window {
    private static NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();
    private DateTime? mLastSwapDrop = null;

    private const int BaseImageWidth = 600;
    private const int BaseImageHeight = 300;

    private int mPreviousSeason = -1;

    private int PixelsPerBoardColumn = BaseImageWidth;
    private int PixelsPerBoardRow = BaseImageHeight;

    private PlayerItem mHumanPlayer = null;

    private string mHelpLine1;
    private string mHelpLine2;
    private bool mIgnoreEvents;

    private System.Drawing.Font ReportFont = new System.Drawing.Font("Arial", 14.0f, System.Drawing.FontStyle.Bold);

    #region Constructor and Loads

    public MainWindow() {
      this.InitializeComponent();

      this.mHelpLine1 = "";
      this.mHelpLine2 = "";
      this.mIgnoreEvents = false;

      this.warProgress.Visibility = Visibility.Hidden;
      int pixSize = ZoomLevelToPixSize();

      this.supplyBottomUc.Init(this.EndTurnActions);
      this.map1.Init(OutofBoundsCheckHandler, 3, 3, 3, 3, pixSize * 2, pixSize);
      this.map1.BackgroundBrush = System.Windows.Media.Brushes.DarkBlue;

      this.map1.OnSizeChanged += Map1_OnSizeChanged;
      this.map1.OnSdMouseMove += Map1_OnSdMouseMove;
      this.map1.OnLeftButtonUp += Map1_OnLeftButtonUp;
      this.map1.OnRightButtonUp += Map1_OnRightButtonUp;
      this.map1.OnSdMouseLeave += Map1_OnSdMouseLeave;
      this.map1.OnScrollButton += Map1_OnScrollButton;
      this.map1.OnSdMouseWheel += Map1_OnSdMouseWheel;
      this.map1.OnDrop += Map1_OnDrop;
    } // end of constructor

    private void Window_Loaded(object sender, RoutedEventArgs e)
    {
      WglUtility.ButtonActionExceptionLogging(this.LoadedAction, "Window_Loaded", "Window loading");
    } // End of Window_Loaded

    // Called by "Advance" menu item.
    private void advance_Click(object sender, RoutedEventArgs e) {
      WglUtility.ButtonActionExceptionLogging(this.ReloadedAction, "advance_Click", "menu game start");
    } // End of advance_Click

    // Resets board with the 1938 scenario
    private void camp1938_Click(object sender, RoutedEventArgs e) {
      WglUtility.Arg1ExceptionLogging(this.MenuGameAction, Utility.SCEN_CAMP1938, "camp1938_Click", "menu game start");
    } // End of camp1938_Click

    // Resets board with the 1941 scenario
    private void camp1941_Click(object sender, RoutedEventArgs e) {
      WglUtility.Arg1ExceptionLogging(this.MenuGameAction, Utility.SCEN_CAMP1941, "camp1941_Click", "menu game start");
    } // End of camp1941_Click

    private void loadGame_Click(object sender, RoutedEventArgs e) {
      WglUtility.Arg1ExceptionLogging(this.LoadGameAction, 1, "loadGame_Click", "menu game load");
    } // End of loadGame_Click

    private void saveGame_Click(object sender, RoutedEventArgs e) {
      WglUtility.Arg1ExceptionLogging(this.SaveGameAction, 1, "saveGame_Click", "menu game save");
    } // End of saveGame_Click

    // Called by the "Help|Instructions" menu item.
    private void mnuInstructions_Click(object sender, RoutedEventArgs e)
    {
      WglUtility.ButtonActionExceptionLogging(this.InstructionsAction, "mnuInstructions_Click", "Instructions Menu");
    } // End of mnuInstructions_Click

    private void InstructionsAction()
    {
      Process.Start(@"Web\instructions.htm");
    } // End of InstructionsAction

    // Called by the "Help|About" menu item.
    private void about_Click(object sender, RoutedEventArgs e)
    {
      WglUtility.ButtonActionExceptionLogging(this.AboutAction, "about_Click", "About Menu");
    }

    private void AboutAction()
    {
      AboutWindow aw = new AboutWindow();
      aw.ShowDialog();
    } // End of AboutAction
    #endregion Constructor and Loads


    #region Squares Event Handlers

    // OnSdMouseWheel is triggered when the mouse wheel is rolled over the main screen 
    // New coordinates are set to zoom
    private void Map1_OnSdMouseWheel(object sender, SelectEventArgs e) {
      int? delta = e.SelectedObject as int?;
      WglUtility.Arg1ExceptionLogging(this.MouseWheelAction, delta, "Map1_OnSdMouseWheel", "mouse wheel event");
    } // End of Map1_OnSdMouseWheel

    private void Map1_OnSizeChanged(object sender, SelectEventArgs e)
    {
      if (this.mIgnoreEvents)
        logger.Info("Map1_OnSizeChanged: Ignoring event");
      WglUtility.ButtonActionExceptionLogging(this.OnSizeChangedAction, "Map1_OnSizeChanged", "Size Changed");
    } // End of Map1_OnSizeChanged

    private void Map1_OnDrop(object sender, DragEventArgs e)
    {
      if (this.mIgnoreEvents)
        logger.Info("Map1_OnDrop: Ignoring event");
      WglUtility.Arg1ExceptionLogging(this.OnDropAction, e, "Map1_OnDrop", "Item dropped");
    } // End of Map1_OnDrop

    private void swapImg_OnDrop(object sender, DragEventArgs e) {
      if (this.mIgnoreEvents)
        logger.Info("swapImg_OnDrop: Ignoring event");
      WglUtility.Arg1ExceptionLogging(this.OnSwapDropAction, e, "swapImg_OnDrop", "Item dropped");
    }

    private void Map1_OnSdMouseMove(object sender, SelectEventArgs e)
    {
      WglUtility.Arg1ExceptionLogging(this.SdMouseMoveAction, e.SelectedObject, "Map1_OnSdMouseMove", "Mouse Move");
    } // End of Map1_OnSdMouseMove

    private void Map1_OnScrollButton(object sender, SelectEventArgs e)
    {
      WglUtility.Arg1ExceptionLogging(this.OnScrollButtonAction, e.SelectedObject, "Map1_OnScrollButton", "scroll button event");
    } // End of Map1_OnScrollButton

    private void Map1_OnSdMouseLeave(object sender, SelectEventArgs e)
    {
    } // End of Map1_OnSdMouseLeave

    private void Map1_OnLeftButtonUp(object sender, SelectEventArgs e)
    {
      WglUtility.Arg1ExceptionLogging(this.LeftButtonUpAction, e.SelectedObject, "Map1_OnLeftButtonUp", "Mouse Click");
    } // End of Map1_OnLeftButtonUp

    private void Map1_OnRightButtonUp(object sender, SelectEventArgs e) {
      WglUtility.Arg1ExceptionLogging(this.RightButtonUpAction, e.SelectedObject, "Map1_OnRightButtonUp", "Mouse Click");
    } // End of Map1_OnRightButtonUp
    #endregion Squares Event Handlers

    private void winBtn_Click(object sender, RoutedEventArgs e) {
      string reason = "Win Button";
      this.GameEndCommon("VICTORY", reason);
    }

    private void Victory_Click(object sender, RoutedEventArgs e)
    {
      WglUtility.ButtonActionExceptionLogging(this.VictoryMenuAction, "Victory_Click", "Victory Menu");
    } // End of Victory_Click

    private void VictoryMenuAction()
    {
      VictoryProgressWindow vpw = new VictoryProgressWindow();
      vpw.ShowDialog();
    }

    private void Attributes_Click(object sender, RoutedEventArgs e)
    {
      WglUtility.ButtonActionExceptionLogging(this.AttributesMenuAction, "Attributes_Click", "Attributes Menu");
    } // End of Attributes_Click

    private void AttributesMenuAction()
    {
      AttributesWindow cw = new AttributesWindow();
      cw.ShowDialog();
    }

    // Called when user resizes the main window.  Changes the pixel size of the bottom squares
    // to fit to the new window size.
    private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
    {
      WglUtility.Arg1ExceptionLogging(this.SizeChangedAction, e, "SizeChanged", "Windows Size Changed");
    } // End of Window_SizeChanged


    #region Utility Methods

    #region Handler Actions for try/catch

    // Handle the Advance menu item - go back to Advance!
    private void ReloadedAction()
    {
      this.LoadedAction();
      this.gsel.Visibility = Visibility.Visible;
    } // End of ReloadedAction

    // Display an advance game
    public void NewGame(string aScenario)
    {
      Utility.Work.mScenarioName = aScenario;
      Utility.Work.CurrentTechL.Reset();
      Utility.SoundManager.StopAllSounds();
      Utility.SecondSound.Close();
      this.cover.Visibility = Visibility.Hidden;
      Utility.Work.mGameOver = false;

      this.battleGrid.ClearGrid(true);

      // Do some setup
      switch (aScenario)
      {
        // The "camp1941" scenario starts the board in 1940.
        case Utility.SCEN_ADVANCE:   this.StartAdvanceGame(3, 3, 0, 0, Utility.START_YEAR); break;
        case Utility.SCEN_CAMP1938:  this.StartAdvanceGame(3, 3, 0, 0, 1938); break;
        case Utility.SCEN_CAMP1941:  this.StartAdvanceGame(3, 3, 0, 0, 1940); break;
        default:
          ResultBox.ShowError("Unknown scenario '" + aScenario + "'", null, ResultBox.CenterState.YCenter, MessageBoxButtons.OK);
          return;
      } // End of switch scenario

      this.warProgress.Visibility = Visibility.Visible;
      this.gsel.Visibility = Visibility.Hidden;

      Unit un = Unit.CreateSpecificUnit(UnitRangeItem.UnitType.CAVALRY, null, null, null, "Troop1", null, Utility.Side.BLACK);
      this.battleGrid.AddUnit(un, true);

      // Add some units to the battle grid
      un = Unit.CreateSpecificUnit(UnitRangeItem.UnitType.CAVALRY, null, null, null, "Troop1", null, Utility.Side.WHITE);
      this.battleGrid.AddUnit(un, true);
      un = Unit.CreateSpecificUnit(UnitRangeItem.UnitType.CAVALRY, null, null, null, "Troop1", null, Utility.Side.WHITE);
      this.battleGrid.AddUnit(un, true);
      un = this.CreateEnemyUnit(Utility.Side.WHITE);
      this.battleGrid.AddUnit(un, true);
    } // End of NewGame

    // Start an Advance scenario
    private void StartAdvanceGame(int aNumRows, int aNumCols, 
                                  int aStartX, int aStartY, int aStartYear)
    {
      // Set up the map parameters for this scenario
      this.map1.UpperLeftPosition = new System.Drawing.Point(aStartX, aStartY);

      this.SetCommandEnable(true, true, System.Windows.Visibility.Visible);

      // Initialize some year/season variables before you do stuff
      // use the 'game' season and year to decide many things
      Utility.Work.mTurn = Utility.GetTurnsForYear(aStartYear);
      Utility.Work.mMonth = Utility.Work.mTurn;

      // Get the current win/loss record
      Utility.ReadPermRecord();
      this.InitializeAtlUpData(aNumRows, aNumCols, aStartYear);
      this.SetSeasonYearLabels();

      this.ShowYearTutorial(aStartYear);
      this.UpdateEvacuation();
    } // End of StartAdvanceGame

    private void SetSeasonYearLabels()
    {
      DetermineSeasonYearLabels(out string label1, out string label2);
      this.camp1Lbl.Content = label1;
      this.camp2Lbl.Content = label2;
      this.seasonLbl.Content = Utility.ToSeasonName(Utility.Work.mSeason);
      this.yearLbl.Content = Utility.Work.mYear;
    } // End of SetSeasonYearLabels

    private void DetermineSeasonYearLabels(out string aLabel1, out string aLabel2)
    {
      switch (Utility.Work.mScenarioName)
      {
        case Utility.SCEN_GRIM:
          aLabel1 = "GRIM";
          aLabel2 = "(Half Pow)";
          break;
        case Utility.SCEN_URBAN:
          aLabel1 = "Urban";
          aLabel2 = "(Dbl Inf)";
          break;
        case Utility.SCEN_BLITZ:
          aLabel1 = "Blitz";
          aLabel2 = "(Dbl Tank)";
          break;
        case Utility.SCEN_SIEGE:
          aLabel1 = "Siege";
          aLabel2 = "(Dbl Arty)";
          break;
        case Utility.SCEN_DESERT:
          aLabel1 = "Desert";
          aLabel2 = "(Dbl Recon)";
          break;
        case Utility.SCEN_NAVY:
          aLabel1 = "Navy";
          aLabel2 = "End Fall";
          break;
        case Utility.SCEN_SPY:
          aLabel1 = "Spies!";
          aLabel2 = "End Fall";
          break;
        case Utility.SCEN_AIR:
          aLabel1 = "Air";
          aLabel2 = "End Fall";
          break;
        default:
          aLabel1 = "Advance";
          aLabel2 = "";
          break;
      }
    } // End of DetermineSeasonYearLabels

    // The board already exists, it needs to be defined and the initial squares given their
    // starting elements.
    private void InitializeAtlUpData(int aNumRows, int aNumCols, int aStartYear)
    {
      this.CreateTechList();
      this.CreateEvents();
      Utility.Work.mYear = aStartYear;

      Utility.Work.mSeason = 0;
      // mMonth keeps the turn count loaded from the win/loss record before mTurn is reset to 0 for
      // the new game.
      Utility.Work.mMonth = Utility.Work.mTurn; // We still remember this one from the win/loss file
      Utility.Work.mTurn = 0;
      Utility.Work.mMainSpecialist = this.GetRandomSpecialist();

      this.UpdateStartingTechFromEvents(Utility.Work.Events, aStartYear);

      // Game says this is where you start.  Get your supplies and setup your units.
      this.CreatePlayers(aStartYear);
      this.CreateSupplies(aStartYear);
      Utility.Work.VictoryProgressL.Reset();
      Utility.Work.Gacl = GameAttributeComplexList.BuildGameAttributes();
      Utility.Work.Gacl.BuildRandomGame(GameAttributeComplexList.GameLevel.MEDIUM);
      // A game started in 1940 gets a recorded 1939 Blitz win, so the streak logic in
      // GetStrategicProgress has a prior year to count.
      if (aStartYear == 1940)
        Utility.Work.VictoryProgressL.AddItem(new VictoryProgressItem(1939, "Blitz", "VICTORY", 0));  // have them win the first blitz

      // Create the squares
      Utility.Work.Board.CreateBoard(aNumRows, aNumCols, Utility.ScenarioList.CurrentSetup, this.DetermineNewUnitType);
      this.map1.SetBoardSize(aNumRows, aNumCols);
      this.FillSupplyUcs();

      // Setup for evacuation
      Utility.Work.mEvacuated = 0;

      // Setup progress bar
      this.SetProgressMinMax(0, 100);
      this.SetProgressGoal(aStartYear);

      // Get created for this year which is already determined
      Utility.Work.VictoryProgressL.AddItem(new VictoryProgressItem(Utility.Work.mYear, "Advance", "In Progress", 0));
      this.ReloadSquares();
    } // End of InitializeAtlUpData

    private Unit.UnitType GetRandomSpecialist()
    {
      switch (Utility.rnd.Next(3))
      {
        case 0: return Unit.UnitType.SHIP;
        case 1: return Unit.UnitType.AIR;
        default: return Unit.UnitType.SPY;
      } // End of switch attack
    } // End of GetRandomSpecialist

    private void SetProgressGoal(int aStartYear)
    {
      double odds;
      Utility.GetCurrentSeason(out odds);
      Utility.Work.mProgressGoal = (int)odds;
      this.UpdateWarProgress(Utility.Work.mProgressGoal, 0);
    } // End of SetProgressGoal


    private void DetermineScenario()
    {
      switch (Utility.rnd.Next(6))
      {
        case 0: Utility.Work.mScenarioName = Utility.SCEN_URBAN; break;
        case 1: Utility.Work.mScenarioName = Utility.SCEN_DESERT; break;
        case 2: Utility.Work.mScenarioName = Utility.SCEN_SIEGE; break;
        case 3: Utility.Work.mScenarioName = Utility.SCEN_BLITZ; break;
        default: Utility.Work.mScenarioName = Utility.SCEN_ADVANCE; break;
      } // End of switch next random

      // The alternate-specialist year and the grim year override the random scenario. Rnd.Next(6)
      // cases 4 and 5 both give "Advance".
      if (Utility.Work.mYear == Utility.mAlternateYear)
        Utility.Work.mScenarioName = this.GetAlternateSpecialistScenario();
      else
        if (Utility.Work.mYear == Utility.mGrimYear)
          Utility.Work.mScenarioName = Utility.SCEN_GRIM;
    } // End of DetermineScenario

    // Each year have a turn with a specialist unit type in the mix instead of just tanks and trucks
    private string GetAlternateSpecialistScenario()
    {
      List<Unit.UnitType> tl = new List<Unit.UnitType>();
      List<Unit.UnitType> specTypeL = new List<Unit.UnitType>();

      specTypeL.Add(Unit.UnitType.AIR);
      specTypeL.Add(Unit.UnitType.SHIP);
      specTypeL.Add(Unit.UnitType.SPY);

      // The alternate specialist is always one of the two types that are not the game's main
      // specialist.
      foreach (var ut in specTypeL)
        if (ut != Utility.Work.mMainSpecialist)
          tl.Add(ut);

      return SpecToScenario(tl[Utility.rnd.Next(tl.Count)]);
    } // End of GetAlternateSpecialistScenario

  public static string SpecToScenario(Unit.UnitType spec)
  {
    switch (spec) {
      case Unit.UnitType.SHIP: return Utility.SCEN_NAVY;
      case Unit.UnitType.AIR: return Utility.SCEN_AIR;
      default: break;
    }  // end of switch scenario type

    // Assume TROOPS
    return Utility.SCEN_SPY;
  } // end of SpecToScenario


    // This is where we put the commodity amounts from the settings into the Boxes
    private void FillSupplyUcs()
    {
      CommodityList CurrentHqL = Utility.Work.GetHqList();
      TechList CurrentTechL = Utility.Work.CurrentTechL;

      List<string> tech = Utility.Work.CurrentTechL.GetChosenTechs(true);
      this.supplyBottomUc.FillChoices(Utility.Work.SupplyCl, tech);
      this.supplyBottomUc.Fill(CurrentHqL, CurrentTechL);
    } // End of FillSupplyUcs

    #region Upgrade List
    private void CreateTechList()
    {
      List<TechItem> tl = new List<TechItem>()
      { new TechItem("Fuel0", "unused", 0),
        new TechItem("Food0", "unused", 0),          
        new TechItem("Ammo0", "unused", 0),          
        new TechItem("Chaplain0", "unused", 0),       
        new TechItem("Troop0", "unused", 1),     
        new TechItem("Troop1", "unused", 3),      
        new TechItem("Troop2", "unused", 0),       
        new TechItem("Troop3", "unused", 0),       
        new TechItem("Troop4", "unused", 0),   
        new TechItem("Spy0", "unused", 1),     
        new TechItem("Spy1", "unused", 0),       
        new TechItem("Spy2", "unused", 0),       
        new TechItem("Spy3", "unused", 0),       
        new TechItem("Spy4", "unused", 0),   
        new TechItem("Ship0", "unused", 1),     
        new TechItem("Ship1", "unused", 0),       
        new TechItem("Ship2", "unused", 0),       
        new TechItem("Ship3", "unused", 0),       
        new TechItem("Ship4", "unused", 0),    
        new TechItem("Air0", "unused", 1),     
        new TechItem("Air1", "unused", 0),       
        new TechItem("Air2", "unused", 0),       
        new TechItem("Air3", "unused", 0),       
        new TechItem("Air4", "unused", 0),     
        new TechItem("Arty0", "unused", 1),     
        new TechItem("Arty1", "unused", 3),      
        new TechItem("Arty2", "unused", 0),      
        new TechItem("Arty3", "unused", 0),      
        new TechItem("Arty4", "unused", 0),     
        new TechItem("Weapon0", "unused", 1),     
        new TechItem("Weapon1", "unused", 3),      
        new TechItem("Weapon2", "unused", 0),      
        new TechItem("Weapon3", "unused", 0),      
        new TechItem("Weapon4", "unused", 0),    
        new TechItem("Trans0", "unused", 1),     
        new TechItem("Trans1", "unused", 3),       
        new TechItem("Trans2", "unused", 0),       
        new TechItem("Trans3", "unused", 0),      
        new TechItem("Trans4", "unused", 0),    
        new TechItem("Tankc0", "unused", 1),     
        new TechItem("Tankc1", "unused", 2),       
        new TechItem("Tankc2", "unused", 0),       
        new TechItem("Tankc3", "unused", 0),       
        new TechItem("Tankc4", "unused", 0),  
      }; // End of list
      Utility.Work.CurrentTechL = new TechList(tl, -1, "unused");
    } // End of CreateTechList

    private void UpdateStartingTechFromEvents(EventList aEvents, int aStartYear)
    {
      List<CommonLib.ResultLine> rl = new List<CommonLib.ResultLine>();
      int startYear = Utility.START_YEAR;

      // For a later start year, every season from 1936 up to and including the start year is
      // replayed, so events through season 3 of the start year are already applied. startYear is
      // always 1936, so the single-season branch runs only for a 1936 start, and then only season
      // 0.
      for (int year = startYear; year <= aStartYear; year++) {
        if (startYear == aStartYear)
          Utility.Work.Events.CheckEvents(this.map1.gc, rl, this.FillSupplyUcs, year, 0);
        else
          for (int i = 0; i < 4; i++)
            Utility.Work.Events.CheckEvents(this.map1.gc, rl, this.FillSupplyUcs, year, i);
      } // end of incrementing year
    } // End of UpdateStartingTechFromEvents

    private void CreateEvents()
    {
      List<EventItem> el = new List<EventItem>()
      //1 Transport2 trucks S
      { new EventItem(EventItem.EType.UPDATE_TECH, Utility.Side.WHITE, false, 1936, 1, "Trans2", null, 2, "Trucks start appearing"),
        //2 Artillery1 mortars W
        new EventItem(EventItem.EType.UPDATE_TECH, Utility.Side.WHITE, false, 1936, 2, "Arty1", null, 2, "Mortars start appearing"),    
        //3 Weapon4 foreign weapons W
        new EventItem(EventItem.EType.UPDATE_TECH, Utility.Side.WHITE, false, 1936, 2, "Weapon4", null, 2, "Foreign weapons start appearing"),
			  //4 Troop2 veteran troopsF
			  new EventItem(EventItem.EType.UPDATE_TECH, Utility.Side.WHITE, false, 1936, 3, "Troop2", null, 2, "Veteran troops start appearing"),
			  //5 Food0 Food S
			  new EventItem(EventItem.EType.UPDATE_TECH, Utility.Side.WHITE, false, 1937, 0, "Food0", null, 2, "Food starts appearing"),
			  //6 tankc1 Armored car; ARM; wedge + rattle + bang F
			  new EventItem(EventItem.EType.UPDATE_TECH, Utility.Side.WHITE, false, 1937, 0, "Tankc1", null, 3, "Armored car tech improved"),
			  //7 weapon2 rifles W
			  new EventItem(EventItem.EType.UPDATE_TECH, Utility.Side.WHITE, false, 1937, 1, "Weapon2", null, 2, "Rifles start appearing"),
			  //8 Artillery4 foreign arty W
			  new EventItem(EventItem.EType.UPDATE_TECH, Utility.Side.WHITE, false, 1937, 2, "Arty4", null, 2, "Foreign artillery starts appearing"),
			  //9 Tankc2 light tanks; ARM; ARR F
			  new EventItem(EventItem.EType.UPDATE_TECH, Utility.Side.WHITE, false, 1937, 2, "Tankc2", null, 2, "Light tanks start appearing"),
			  //10 Arty1 mortars W
			  new EventItem(EventItem.EType.UPDATE_TECH, Utility.Side.WHITE, false, 1938, 0, "Arty1", null, 3, "Mortars tech improved"),
			  //11 Troop2 vet troops F
			  new EventItem(EventItem.EType.UPDATE_TECH, Utility.Side.WHITE, false, 1938, 1, "Troop2", null, 3, "Veteran troop tech improved"),
			  //12 Trans4 foreign trans Land
			  new EventItem(EventItem.EType.UPDATE_TECH, Utility.Side.WHITE, false, 1938, 1, "Trans4", null, 2, "Foreign transports start appearing"),
			  //13 Tankc4 forign tanks ARM
			  new EventItem(EventItem.EType.UPDATE_TECH, Utility.Side.WHITE, false, 1938, 2, "Tankc4", null, 2, "Foreign tanks start appearing"),
			  //14 Ammo0 Ammo-S
			  new EventItem(EventItem.EType.UPDATE_TECH, Utility.Side.WHITE, false, 1938, 3, "Ammo0", null, 2, "Ammo introduced"),
			  //15 Artillery2 fld gun
			  new EventItem(EventItem.EType.UPDATE_TECH, Utility.Side.WHITE, false, 1939, 0, "Arty2", null, 2, "Field guns start appearing"),
			  //16 Transport2 trck
			  new EventItem(EventItem.EType.UPDATE_TECH, Utility.Side.WHITE, false, 1939, 1, "Trans2", null, 3, "Truck tech improved"),
			  //17 Weapon2 rifle
			  new EventItem(EventItem.EType.UPDATE_TECH, Utility.Side.WHITE, false, 1939, 2, "Weapon2", null, 3, "Rifle tech improved"),
			  //18 Troop4 forign troops
			  new EventItem(EventItem.EType.UPDATE_TECH, Utility.Side.WHITE, false, 1939, 2, "Troop4", null, 2, "Foreign troops start appearing"),
			  //19 weapon3 machine gun
			  new EventItem(EventItem.EType.UPDATE_TECH, Utility.Side.WHITE, false, 1939, 3, "Weapon3", null, 2, "Machine guns start appearing"),
			  //20 spy 1 Navy
			  new EventItem(EventItem.EType.UPDATE_TECH, Utility.Side.WHITE, false, 1939, 3, "Spy1", null, 3, CommodityItem.ToItemName("Spy1") + " introduced in quantity"),
			  //21 spy2 air
			  new EventItem(EventItem.EType.UPDATE_TECH, Utility.Side.WHITE, false, 1939, 3, "Spy2", null, 2, CommodityItem.ToItemName("Spy2") + " start appearing"),
			  //22 ship1 Cruiser; NAV
			  new EventItem(EventItem.EType.UPDATE_TECH, Utility.Side.WHITE, false, 1939, 3, "Ship1", null, 3, CommodityItem.ToItemName("Ship1") + " introduced in quantity"),
			  //23 ship2 submarine
			  new EventItem(EventItem.EType.UPDATE_TECH, Utility.Side.WHITE, false, 1939, 3, "Ship2", null, 2, CommodityItem.ToItemName("Ship2") + " start appearing"),
			  //24 air1 Fighter; AIR
			  new EventItem(EventItem.EType.UPDATE_TECH, Utility.Side.WHITE, false, 1939, 3, "Air1", null, 3, CommodityItem.ToItemName("Air1") + " introduced in quantity"),
			  //25 air2 blr1
			  new EventItem(EventItem.EType.UPDATE_TECH, Utility.Side.WHITE, false, 1939, 3, "Air2", null, 2, CommodityItem.ToItemName("Air2") + " start appearing"),
			  //26 Artillery2 fild gun; W
			  new EventItem(EventItem.EType.UPDATE_TECH, Utility.Side.WHITE, false, 1940, 0, "Arty2", null, 3, "Field guns tech improved"),
			  //27 Troop3 elite
			  new EventItem(EventItem.EType.UPDATE_TECH, Utility.Side.WHITE, false, 1940, 3, "Troop3", null, 2, "Elite troops start appearing"),
			  //28 fuel fuel increcibly improtant; F
			  new EventItem(EventItem.EType.UPDATE_TECH, Utility.Side.WHITE, false, 1940, 3, "Fuel0", null, 2, "Fuel starts appearing"),
			  //29 spy2 air
			  new EventItem(EventItem.EType.UPDATE_TECH, Utility.Side.WHITE, false, 1940, 2, "Spy2", null, 3, CommodityItem.ToItemName("Spy2") + " introduced in quantity"),
			  //30 spy4 attack transport submarine
			  new EventItem(EventItem.EType.UPDATE_TECH, Utility.Side.WHITE, false, 1940, 3, "Spy4", null, 2, CommodityItem.ToItemName("Spy4") + " start appearing"),
			  //31 ship2 submarine; sea
			  new EventItem(EventItem.EType.UPDATE_TECH, Utility.Side.WHITE, false, 1940, 2, "Ship2", null, 3, CommodityItem.ToItemName("Ship2") + " introduced in quantity"),
			  //32 ship4 aircraft carrier; sea
			  new EventItem(EventItem.EType.UPDATE_TECH, Utility.Side.WHITE, false, 1940, 3, "Ship4", null, 2, CommodityItem.ToItemName("Ship4") + " start appearing"),
			  //33 air2 blr
			  new EventItem(EventItem.EType.UPDATE_TECH, Utility.Side.WHITE, false, 1940, 2, "Air2", null, 3, CommodityItem.ToItemName("Air2") + " introduced in quantity"),
			  //34 air4 stormavik
			  new EventItem(EventItem.EType.UPDATE_TECH, Utility.Side.WHITE, false, 1940, 3, "Air4", null, 2, CommodityItem.ToItemName("Air4") + " start appearing"),
			  //35 artillery3 long range artillery
			  new EventItem(EventItem.EType.UPDATE_TECH, Utility.Side.WHITE, false, 1941, 0, "Arty3", null, 2, "Artillery starts appearing"),
			  //36 troop3 elite: veteran, long range artillery
			  new EventItem(EventItem.EType.UPDATE_TECH, Utility.Side.WHITE, false, 1941, 2, "Troop3", null, 3, "Elite troop tech improved"),
			  //37 trans3 half track H
			  new EventItem(EventItem.EType.UPDATE_TECH, Utility.Side.WHITE, false, 1941, 2, "Trans3", null, 2, "Halftracks start appearing"),
			  //38 tankc2 light armor
			  new EventItem(EventItem.EType.UPDATE_TECH, Utility.Side.WHITE, false, 1941, 3, "Tankc2", null, 3, "Light tank tech improved"),
			  //39 spy3 commando
			  new EventItem(EventItem.EType.UPDATE_TECH, Utility.Side.WHITE, false, 1941, 3, "Spy3", null, 2, CommodityItem.ToItemName("Spy3") + " start appearing"),
			  //40 ship3 battleship
			  new EventItem(EventItem.EType.UPDATE_TECH, Utility.Side.WHITE, false, 1941, 3, "Ship3", null, 2, CommodityItem.ToItemName("Ship3") + " start appearing"),
			  //41 air3 bombers
			  new EventItem(EventItem.EType.UPDATE_TECH, Utility.Side.WHITE, false, 1941, 3, "Air3", null, 2, CommodityItem.ToItemName("Air3") + " start appearing"),
			  //42 tankc3 heavy armor
			  new EventItem(EventItem.EType.UPDATE_TECH, Utility.Side.WHITE, false, 1942, 0, "Tankc3", null, 2, "Heavy tank tech introduced"),
			  //43 chaplain
			  new EventItem(EventItem.EType.UPDATE_TECH, Utility.Side.WHITE, false, 1942, 3, "Chaplain0", null, 2, "Spiritual needs start appearing"),
			  //44 spy3 commando
			  new EventItem(EventItem.EType.UPDATE_TECH, Utility.Side.WHITE, false, 1942, 2, "Spy3", null, 3, CommodityItem.ToItemName("Spy3") + " introduced in quantity"),
			  //45 ship3 battleship
			  new EventItem(EventItem.EType.UPDATE_TECH, Utility.Side.WHITE, false, 1942, 2, "Ship3", null, 3, CommodityItem.ToItemName("Ship3") + " introduced in quantity"),
			  //46 air3 bombers
			  new EventItem(EventItem.EType.UPDATE_TECH, Utility.Side.WHITE, false, 1942, 2, "Air3", null, 3, CommodityItem.ToItemName("Air3") + " introduced in quantity"),
			  //47 trans3 Halftrack
			  new EventItem(EventItem.EType.UPDATE_TECH, Utility.Side.WHITE, false, 1943, 1, "Trans3", null, 3, "Halftrack tech improved"),
			  //48 Chaplain
			  new EventItem(EventItem.EType.UPDATE_TECH, Utility.Side.WHITE, false, 1943, 3, "Chaplain0", null, 3, "Spiritual needs improved"),
			  //49 tankc3 heavy armor
			  new EventItem(EventItem.EType.UPDATE_TECH, Utility.Side.WHITE, false, 1944, 3, "Tankc3", null, 3, "Heavy tank tech improved"),
			  //50 artillery3 long range artillery
			  new EventItem(EventItem.EType.UPDATE_TECH, Utility.Side.WHITE, false, 1944, 0, "Arty3", null, 3, "Artillery tech improved")
      };
      Utility.Work.Events = new EventList(el, -1);
    } // End of CreateEvents
    #endregion Upgrade List
    public void UpdateWarProgress(int aFriendlyProgress, int aAllyProgress)
    {
      Utility.Work.mFriendlyProgress = aFriendlyProgress;
      Utility.Work.mAllyProgress = aAllyProgress;
      this.warProgress.Value = Utility.Work.mFriendlyProgress;
    } // End of UpdateWarProgress

    // Initial setting of progress bar so the values won't be reset on the first turn
    public void SetProgressMinMax(int aMin, int aMax)
    {
      this.warProgress.Maximum = aMax;
      this.warProgress.Minimum = aMin;
    } // End of SetProgressMinMax

    // By year, we do a base production amount of all technologies by level
    private void CreateSupplies(int aStartYear)
    {
      Utility.Work.SupplyCl = new CommodityList();
      this.DoYearBaseProduction(Utility.Work.SupplyCl, Utility.Work.CurrentTechL, aStartYear, false, true);
    } // End of CreateSupplies

    // Take some of one random item away, then add to three random items
    public void DoSeasonProduction(CommodityList aComL, TechList aTechL, int aYear)
    {
      CommodityItem ci;

      // Each year after 1936 adds 2, so 1940 gives 8. One random item then loses 18, floored at 0,
      // and three random picks gain 16 each.
      int yearBonus = ((aYear - Utility.START_YEAR) * 2);

      List<TechItem> tl = aTechL.GetAllIntroOrProd(null);
      int j = Utility.rnd.Next(tl.Count);
      // The random index comes from the intro/production subset and is looked up in it.
      ci = aComL.GetName(tl[j].NameValue);
      if (ci != null && // can only destroy what you have!
         ci.AmountValue > 0) {
        ci.AmountValue -= 10 + yearBonus;
        if (ci.AmountValue < 0)
          ci.AmountValue = 0;
      }

      // Replace the lost items with new items
      for (int i = 0; i < 3; i++) {
        j = Utility.rnd.Next(tl.Count);
        ci = aComL.GetName(tl[j].NameValue);
        if (ci != null)
          ci.AmountValue += 8 + yearBonus;
      } // end of replacing the maximum number of items
    } // end of DoSeasonProduction

    /// <summary>
    /// Creates a set of starting items for every tech based on the year.
    /// </summary>
    public void DoYearBaseProduction(CommodityList aComL, TechList aTechL, int aYear, bool aDoReset, bool aIsFirstYear)
    {
      // The first year gets 10 more. For 1938 that gives yearBonus 14, so a cost 3 tech starts at
      // 39 and a cost 2 tech at 16. When aDoReset is false these are halved (19 and 8), and items
      // that already exist are added to.
      int yearBonus = ((aYear - Utility.START_YEAR) * 2);
      if (aIsFirstYear)
        yearBonus += 10;

      int i;
      for (i = 0; i < aTechL.GetCount(); i++) {
        TechItem ti = aTechL[i];
        int itemVal = this.GetBaseAmount(yearBonus, ti);
        if (!aDoReset)
          itemVal /= 2;
        CommodityItem ci = aComL.GetName(ti.NameValue);
        if (ci == null) {
          // New items get max 999, and their sort position is i + 1 in the tech list order.
          ci = new CommodityItem(ti.NameValue, itemVal, 999,
                                 1, i + 1, CommodityItem.CatFromName(ti.NameValue));
          aComL.AddItem(ci);
        } else {
          if (aDoReset) 
            ci.AmountValue = itemVal;
          else
            ci.AmountValue += itemVal;
        }
      } // end of going through techs
    } // end of DoYearBaseProduction

    private int GetBaseAmount(int yearBonus, TechItem ti)
    {
      int val = 0;
      // Only techs with cost 2 or 3 get any base stock. Every other cost gives 0.
      switch (ti.CostValue) {
        case 3: val = 25 + yearBonus; break;
        case 2: val = 2 + yearBonus; break;
        default: val = 0;
          break;
      }
      return val;
    } // End of GetBaseAmount

    private void CreatePlayers(int aStartYear)
    {
      if (Utility.Work.Players != null)
        Utility.Work.Players.Reset();
      else
        Utility.Work.Players = new PlayerList();
      CommodityList cl = new CommodityList();

      // Set up a set of base supplies for either player
      this.DoYearBaseProduction(cl, Utility.Work.CurrentTechL, aStartYear, true, true);
      PlayerItem human = new PlayerItem(Utility.Side.WHITE, "Human", cl);
      Utility.Work.Players.AddItem(human);
      this.mHumanPlayer = Utility.Work.Players[Utility.Work.Players.GetCount() - 1];
    } // End of CreatePlayers

    // Button Action Methods 
    private void LoadedAction()
    {
      DateTime sTime = DateTime.Now;
      this.ScreenItemVisibility(true, Visibility.Hidden);
      this.cover.Visibility = Visibility.Visible;

      this.battleGrid.Init(this.RestoreMainScreen);
      this.gsel.Init(this.MenuGameAction);

      Utility.SoundManager.StartSound(Utility.SOUND_PANZEROPEN);

      this.SetPixelsPerBoardRowCol();
      Utility.LogTime("MainWindowSupt.LoadedAction", sTime);
    } // end of LoadedAction

    // aArg is the game type
    private void MenuGameAction(object arg1)
    {
      DateTime sTime = DateTime.Now;
      Utility.SoundManager.StopAllSounds();
      string gameType = arg1 as string;
      if (gameType == null) {
        ResultBox.ShowError("Unidentified scenario", null, ResultBox.CenterState.YCenter, MessageBoxButtons.OK);
        return;
      }

      Utility.BattleResult = Utility.TriState.UNDECIDED;
      // If the game is NOT started, do the summer screen
      this.ScreenItemVisibility(true, Visibility.Visible);
      this.battleGrid.SetRoundVisibility(Visibility.Hidden);

      this.NewGame(gameType);
      this.battleGrid.Init(this.RestoreMainScreen);
      this.mainGrid.ColumnDefinitions[0].Width = new GridLength(this.battleGrid.Width);

      Utility.LogTime("MainWindowSupt.MenuGameAction", sTime);
    } // End of MenuGameAction

    // aArg is the game type
    private void LoadGameAction(object arg1)
    {
      DateTime sTime = DateTime.Now;
      Utility.SoundManager.StopAllSounds();
      this.gsel.Visibility = Visibility.Hidden;
      Utility.ReadPermRecord();

      if (!File.Exists(Utility.SaveFileName)) {
        Utility.SoundManager.StartSound(Utility.SOUND_BEEP);
        ResultBox.ShowError("No 'Scenarios\\save.xml' file to read in", null, ResultBox.CenterState.YCenter, MessageBoxButtons.OK);
        return;
      }

      if (!ProvisioningLib.Utility.Work.ReadFile(Utility.SaveFileName, false)) {
        Utility.SoundManager.StartSound(Utility.SOUND_BEEP);
        ResultBox.ShowError("LoadGameAction: Read Scenarios\\save.xml failed", null, ResultBox.CenterState.YCenter, MessageBoxButtons.OK);
        return;
      }

      // If the continue game is NOT started, do the summer screen
      this.ScreenItemVisibility(true, Visibility.Visible);
      this.battleGrid.SetRoundVisibility(Visibility.Hidden);
      Utility.BattleResult = Utility.TriState.UNDECIDED;

      // assert that the board squares are ready to get the unit list back
      if (Utility.Work.mGameOver) {
        // Always record the last win, draw or loss in the badge rank
        VictoryProgressItem vpi = (Utility.Work.VictoryProgressL.GetCount() > 0)? Utility.Work.VictoryProgressL[Utility.Work.VictoryProgressL.GetCount() - 1] : null;
        this.battleGrid.ClearGrid(true);

        if (vpi == null || vpi.IsWarOver()) {
          this.ScreenItemVisibility(true, Visibility.Hidden);
          ResultBox.ShowError("Your war is over.\r\n\r\nStart a new one.", null, ResultBox.CenterState.YCenter, MessageBoxButtons.OK);
          return;
        }

        Utility.Work.mGameOver = false;

        this.DetermineScenario();
        Utility.Work.mTurn = Utility.GetTurnsForYear(Utility.Work.mYear);
        Utility.Work.mMonth = Utility.Work.mTurn;

        Utility.Work.mTurn = 0;
        this.ShowYearTutorial(Utility.Work.mYear);
        Utility.Work.VictoryProgressL.AddItem(new VictoryProgressItem(Utility.Work.mYear, Utility.Work.mScenarioName, "In Progress", 0));
        // The board is rebuilt with the size of the loaded board, so this needs at least one row.
        // Squares[0] would throw on an empty board.
        Utility.Work.Board.CreateBoard(Utility.Work.Board.Squares.Count, Utility.Work.Board.Squares[0].Count, Utility.ScenarioList.CurrentSetup, this.DetermineNewUnitType);

        // Create the start of season list, so that the first full amounts are given out immediately
        this.DoYearBaseProduction(Utility.Work.GetHqList(), Utility.Work.CurrentTechL, Utility.Work.mYear, true, false);
        // Add to the evacuation also (this is normally the supply boxes action during the year)
        this.DoYearBaseProduction(Utility.Work.SupplyCl, Utility.Work.CurrentTechL, Utility.Work.mYear, false, false); // just additions

        if (Utility.Work.mYear == Utility.mAlternateYear)
          this.LoadAlternateUnits(Utility.Work.mScenarioName);

        // Adds one enemy unit for each year from 1937 up to the current year. For example, 1940
        // gives 4 units (1937 to 1940), and 1936 gives none.
        for (int year = 1937; year < Utility.END_YEAR; year++)
          if (year <= Utility.Work.mYear) {
            Unit un = this.CreateEnemyUnit(Utility.Side.BLACK);
            this.battleGrid.AddUnit(un, true);
          }
      } // end of game is over?

      // Either the game is new or the game was finished when this was clicked, either way load the save file into place
      this.battleGrid.SetBgConfig("build");
      this.SetLayoutByBgConfig(this.battleGrid.GetCurrentConfig());

      this.cover.Visibility = Visibility.Hidden;
      this.battleGrid.FillGrid();
      this.FillSupplyUcs();
      this.SetProgressMinMax(0, 100);
      this.SetProgressGoal(Utility.Work.mYear);
      this.warProgress.Visibility = Visibility.Visible;

      this.ReloadSquares();
      this.mHumanPlayer = Utility.Work.Players[0];

      this.SetSeasonYearLabels();
      this.UpdateEvacuation();
      Utility.LogTime("MainWindowSupt.LoadGameAction", sTime);
    } // End of LoadGameAction

    // LoadAlternateUnits before the first battle in years where we load a different type of specialist.
    private void LoadAlternateUnits(string aScenarioName)
    {
      if (aScenarioName == Utility.SCEN_NAVY) {
        for (int i = 0; i < 2; i++) {
          Unit un = Unit.CreateSpecificUnit(UnitRangeItem.UnitType.SHIP, null, null, null, "Ship3", null, Utility.Side.WHITE);
          this.battleGrid.AddUnit(un, true);
        }
        for (int i = 0; i < 2; i++) {
          Unit un = Unit.CreateSpecificUnit(UnitRangeItem.UnitType.SHIP, null, null, null, "Ship2", null, Utility.Side.WHITE);
          this.battleGrid.AddUnit(un, true);
        }
        for (int i = 0; i < 2; i++) {
          Unit un =Unit.CreateSpecificUnit(UnitRangeItem.UnitType.SHIP, null, null, null, "Ship1", null, Utility.Side.WHITE);
          this.battleGrid.AddUnit(un, true);
        }
        for (int i = 0; i < 3; i++) {
          Unit un = Unit.CreateSpecificUnit(UnitRangeItem.UnitType.JEEPPISTOL, null, null, null, "Weapon1", null, Utility.Side.BLACK);
          this.battleGrid.AddUnit(un, true);
        }
        return;
      } // end of see battle

      if (aScenarioName == Utility.SCEN_AIR) {
        for (int i = 0; i < 2; i++) {
          Unit un = Unit.CreateSpecificUnit(UnitRangeItem.UnitType.AIR, null, null, null, "Air3", null, Utility.Side.WHITE);
          this.battleGrid.AddUnit(un, true);
        }
        for (int i = 0; i < 2; i++) {
          Unit un = Unit.CreateSpecificUnit(UnitRangeItem.UnitType.AIR, null, null, null, "Air2", null, Utility.Side.WHITE);
          this.battleGrid.AddUnit(un, true);
        }
        for (int i = 0; i < 2; i++) {
          Unit un = Unit.CreateSpecificUnit(UnitRangeItem.UnitType.AIR, null, null, null, "Air1", null, Utility.Side.WHITE);
          this.battleGrid.AddUnit(un, true);
        }
        for (int i = 0; i < 3; i++) {
          Unit un =Unit.CreateSpecificUnit(UnitRangeItem.UnitType.JEEPPISTOL, null, null, null, "Weapon1", null, Utility.Side.BLACK);
          this.battleGrid.AddUnit(un, true);
        }
        return;
      } // end of air strike

      for (int i = 0; i < 2; i++) {
        Unit un = Unit.CreateSpecificUnit(UnitRangeItem.UnitType.SPY, null, null, null, "Spy3", null, Utility.Side.WHITE);
        this.battleGrid.AddUnit(un, true);
      }
      for (int i = 0; i < 2; i++) {
        Unit un = Unit.CreateSpecificUnit(UnitRangeItem.UnitType.SPY, null, null, null, "Spy2", null, Utility.Side.WHITE);
        this.battleGrid.AddUnit(un, true);
      }
      for (int i = 0; i < 2; i++) {
        Unit un = Unit.CreateSpecificUnit(UnitRangeItem.UnitType.SPY, null, null, null, "Spy1", null, Utility.Side.WHITE);
        this.battleGrid.AddUnit(un, true);
      }
      for (int i = 0; i < 3; i++) {
        Unit un = Unit.CreateSpecificUnit(UnitRangeItem.UnitType.JEEPPISTOL, null, null, null, "Weapon1", null, Utility.Side.BLACK);
        this.battleGrid.AddUnit(un, true);
      }
      return;
    } // End of LoadAlternateUnits

    private void SetLayoutByBgConfig(BattleGrid.Bg_Config aBg_Config)
    {
      Grid.SetColumnSpan(this.battleGrid, 1);
      Grid.SetColumnSpan(this.map1, 3);
      Grid.SetColumn(this.map1, 1);
      this.mainGrid.ColumnDefinitions[0].Width = new GridLength(this.battleGrid.GetExpectedWidth());
    } // End of SetLayoutByBgConfig

    private void ShowYearTutorial(int aYear)
    {
      if (aYear == Utility.START_YEAR) {
        Tutor1 t1 = new Tutor1();
        t1.ShowDialog();
        return;
      } // End of starting year of the project!

      // Second year is the supply year and why it is important
      if (aYear == 1937) {
        Tutor2 t2 = new Tutor2();
        t2.ShowDialog();
        return;
      } // end of edge setup changes
    } // end of ShowYearTutorial

    // Called at the end of the screen action if the user wants to save his results
    // and the game is NOT in a battle.
    private void SaveGameAction(object arg1)
    {
      DateTime sTime = DateTime.Now;

      // Find out how many supplies they didn't put anywhere 
      Utility.Work.mNumChoices = this.supplyBottomUc.NumChoices;

      // save the permanent record info
      Utility.WritePermRecord();

      // save the current game information
      if (!Utility.Work.WriteFile(Utility.SaveFileName)) {
        Utility.SoundManager.StartSound(Utility.SOUND_BEEP);
        ResultBox.ShowError("saveGame_Click: Write save.xml failed", null, ResultBox.CenterState.YCenter, MessageBoxButtons.OK);
        return;
      }

      Utility.LogTime("MainWindowSupt.SaveGameAction", sTime);

      // Confirm the save
      ResultBox.Show("Success", "Game saved successfully", null, false, ResultBox.CenterState.XCenter, MessageBoxButtons.OK);
    } // End of SaveGameAction

    // Get the square dimensions in pixels from the zoom level in class variable Utility.ZoomLevel
    private void MouseWheelAction(object arg1)
    {
      DateTime sTime = DateTime.Now;
      int? delta = arg1 as int?;
      int pixSize = this.ZoomLevelToPixSize();
      
      System.Drawing.Point? p = this.map1.GetBoardPtFromMousePosition();
      // The zoom level stays between 1 and 4. Nothing is redrawn when the zoom is already at its
      // limit or delta is null or 0.
      if (delta > 0 && (Utility.ZoomLevel < 4)) {
        Utility.ZoomLevel++;
      } else if (delta < 0 && (Utility.ZoomLevel > 1))
        Utility.ZoomLevel--;
      else
        return;

      pixSize = this.ZoomLevelToPixSize();
      this.map1.SetSquareSize(pixSize);
      this.map1.SetNumberVisibleRowsCols();
      if (p.HasValue) {
        // Centers the view on the square under the mouse, clamped at 0 on the top and left edges.
        // For example, board x 5 with 4 visible columns gives left edge 3.
        int halfVisibleCols = this.map1.NumVisibleCols / 2;
        int halfVisibleRows = this.map1.NumVisibleRows / 2;
        int tempX = (p == null) ? 0 : ((p.Value.X - halfVisibleCols) > 0) ? (p.Value.X - halfVisibleCols) : 0;
        int tempY = (p == null) ? 0 : ((p.Value.Y - halfVisibleRows) > 0) ? (p.Value.Y - halfVisibleRows) : 0;
        this.map1.UpperLeftPosition = new System.Drawing.Point(tempX, tempY);
      }
      this.WaitCursorReloadSquares();
      Utility.LogTime("MainWindowSupt.MouseWheelAction", sTime);
    } // End of MouseWheelAction

    // Some square on the board has been dropped on, possibly with a filled in improvement object.
    private void OnDropAction(object arg1)
    {
      DateTime sTime = DateTime.Now;
      DragEventArgs myDragEvent = arg1 as DragEventArgs;
      if (myDragEvent == null)
        return;

      // Drop something?
      if (myDragEvent.Data.GetDataPresent("myFormat")) {
        Rectangle rect = myDragEvent.Source as Rectangle;
        if (rect ==null)
          return;

        Utility.DragIdx = null;
        this.GetBoardRcFromName(rect.Name, out int aBoardR, out int aBoardC);
        if (aBoardR < 0)
          return;

        // Get the drag data off the source
        SupplyUc.CiIdx ciRow = myDragEvent.Data.GetData("myFormat") as SupplyUc.CiIdx;
        // The supply index from the drag data is 1-based, while ReplaceSupply takes a 0-based
        // index.
        if (this.MoveSupplies(ciRow.Ci, ciRow.Idx-1, aBoardR, aBoardC)) {
          this.ReloadSquares();
          this.EndTurnActions();
        }
      }
      Utility.LogTime("MainWindowSupt.OnDropAction", sTime);
    } // End of OnDropAction

    // The action to come from the HQ and the Transfer HQ to the supply cabinets
    // but 'special' rules on amounts apply
    private void OnSwapDropAction(object arg1)
    {
      // Swap drops within one second of the previous one, or that arrive while events are ignored,
      // are dropped. This keeps one drag from moving stock twice. The default span is over an
      // hour, so the first drop always passes.
      DateTime sTime = DateTime.Now;
      TimeSpan t = new TimeSpan(1, 1, 1);
      if (this.mLastSwapDrop != null)
        t = DateTime.Now - mLastSwapDrop.Value;
      if (this.mIgnoreEvents || t < new TimeSpan(0, 0, 1))
        return;

      DragEventArgs myDragEvent = arg1 as DragEventArgs;
      if (myDragEvent == null)
        return;

      this.mLastSwapDrop = DateTime.Now;
      this.mIgnoreEvents = true;

      // Drop something?
      if (myDragEvent.Data.GetDataPresent("myFormat")) {
        SupplyUc.CiIdx ciRow = myDragEvent.Data.GetData("myFormat") as SupplyUc.CiIdx;
        int level = CommodityItem.ToItemLevel(ciRow.Ci.NameValue);
        int swap;
        // The amount moved from HQ depends on the item level: 6 for level 1, 5 for level 2, and 7
        // otherwise. It is capped at what HQ holds. For example, level 2 with 3 left in HQ moves
        // 3.
        switch (level) {
          case 1: swap = 6; break;
          case 2: swap = 5; break;
          default: swap = 7; break;
        }

        CommodityItem hq = Utility.Work.GetHqList().GetName(ciRow.Ci.NameValue);
        // Every exit after mIgnoreEvents was set to true has to reset it, or later drops and mouse
        // moves would all be ignored.
        if (hq == null || hq.AmountValue <= 0) {
          Utility.PlaySecondSound(Utility.SOUND_ZZZT);
          this.mIgnoreEvents = false;
          return;
        }

        if (swap > hq.AmountValue)
          swap = hq.AmountValue;
        hq.AmountValue -= swap;
        ciRow.Ci.AmountValue += swap;
        this.FillSupplyUc(ciRow.Ci.NameValue);
        this.EndTurnActions();
      }
      this.mIgnoreEvents = false;
      Utility.LogTime("MainWindowSupt.OnSwapDropAction", sTime);
    } // end of OnSwapDropAction

    // Fill just this particular commodity on the supply page
    private void FillSupplyUc(string aNameValue)
    {
      CommodityList CurrentHqL = Utility.Work.GetHqList();
      if (this.supplyBottomUc.GetItem(aNameValue) != null)
        this.supplyBottomUc.Fill(CurrentHqL, Utility.Work.CurrentTechL);
    } // end of FillSupplyUc

    // From the Board square name, obtain the row and column on the board
    private void GetBoardRcFromName(string name, out int boardR, out int boardC)
    {
      boardR = -1;
      boardC = -1;
      // Square names end in "_row_col". The last two parts separated by '_' are parsed, and -1,-1
      // is returned when they are missing or not numbers.
      string[] subs = name.Split('_');
      if (subs.Length < 2)
        return;
      string rStr = subs[subs.Length - 2];
      string cStr = subs[subs.Length - 1];

      if (!int.TryParse(rStr, out int r) || !int.TryParse(cStr, out int c))
        return;
      boardR = r;
      boardC = c;
    } // End of GetBoardRcFromName

    // A supply has been dropped on a square of the board
    private bool MoveSupplies(CommodityItem aCommodity, int aIdx, int aBoardR, int aBoardC)
    {
      Square sq = Utility.Work.Board.GetSquare(aBoardR, aBoardC);
      if (sq == null)
        return false;
      Unit un = sq.mUnit;

      if (this.MoveTheSupply(un, aCommodity)) {
        this.ReloadSquares();

        // The name changes, so replace item in list before replace on the GUI
        List<string> tech = Utility.Work.CurrentTechL.GetChosenTechs(false);
        this.supplyBottomUc.ReplaceSupply(aIdx, Utility.Work.SupplyCl, tech);
        this.supplyBottomUc.Fill(Utility.Work.SupplyCl, Utility.Work.CurrentTechL);

        return true;
      } else {
        Utility.PlaySecondSound(Utility.SOUND_ZZZT);
        return false;
      }
    } // End of MoveSupplies

    private bool MoveTheSupply(Unit un, CommodityItem aCommodity)
    {
      // An empty unit takes its whole setup from the dropped commodity. All other cases below
      // change commodities the unit already holds.
      if (un.Commodities.GetCount() < 1)
        return un.SetupUnitByCommodity(aCommodity, false);

      // If an experience, increase one of the items in the Unit
      if (aCommodity.Category == "Experience") {
        CommodityItem ci = un.Commodities.GetItemToExperience();
        // Null means no item in the unit can be raised further.
        if (ci == null) // unit already at max!
          return false;

        int level = ci.GetLevel() + 1;
        ci.NameValue = ci.GetNameByCategoryLevel(level);
        Utility.ExperienceLevel--;
        return true;
      } // end of experience

      // If the unit has something of this type, change the contents to the new item - it is the improvement!
      CommodityItem ci2 = un.Commodities.GetCategory(aCommodity.Category);
      if (ci2 == null) {
        // A Support item the unit does not have yet is added as a copy, fixed at 3 of 3. Any other
        // category the unit lacks rejects the drop.
        if (aCommodity.Category == "Support") {
          CommodityItem acom = new CommodityItem(aCommodity);
          acom.AmountValue = 3;
          acom.MaxValue = 3;
          un.Commodities.AddItem(acom);
          return true;
        }
        return false;
      }

      // If upgrading a Resource, steal the amount also
      if (aCommodity.NameValue != ci2.NameValue) {
        if (!ci2.IsAnyLevel()) {
          int i = Utility.Work.SupplyCl.TheListValue.FindIndex(x => ((x.NameValue == ci2.NameValue) && 
                                                                     (x.Category == ci2.Category)));
          if (i < 0) {
            Utility.Work.SupplyCl.AddItem(new CommodityItem(ci2.NameValue, 0, 999, 
                                                            0, 0, ci2.Category));
          }
          ci2.AmountValue = ci2.MaxValue;
          ci2.NameValue = aCommodity.NameValue;
        } else {
      ci2.NameValue = aCommodity.NameValue;
      ci2.AmountValue = ci2.MaxValue;
        }
    return true;
      } // end of different name

      // If the HQ can still support the same resource, do it
      if (ci2.Category != "Support") {
        if (ci2.AmountValue > 6)
          return false;
        ci2.AmountValue += 4;
        if (ci2.AmountValue > 7)
          ci2.AmountValue = 7;
        ci2.MaxValue += 4;
        if (ci2.MaxValue > 7)
          ci2.MaxValue = 7;
        return true;
      } // end of stealing a resource I can handle

      return false;
    } // end of MoveTheSupply

    // The window has changed sizes - recalculate the new size for the bottom squares and refill all squares
    private void OnSizeChangedAction()
    {
      DateTime sTime = DateTime.Now;
      this.mIgnoreEvents = true;
      // Recalculate how big squares are
      this.SetPixelsPerBoardRowCol();
      this.map1.SetSquareSize(this.PixelsPerBoardColumn, this.PixelsPerBoardRow);
      this.WaitCursorReloadSquares();
      this.mIgnoreEvents = false;
      Utility.LogTime("MainWindowSupt.OnSizeChangedAction", sTime);
    } // end of OnSizeChangedAction

    // Scroll button has been pressed
    private void OnScrollButtonAction(object arg1)
    {
      DateTime sTime = DateTime.Now;
      SquareDisplayBoardUc.ScrollType? sType = arg1 as SquareDisplayBoardUc.ScrollType?;
      if (sType == null)
        return;

      int dx = 0;
      int dy = 0;
      if (!this.OutofBoundsCheckHandler(sType.Value, out dx, out dy)) {
        Console.Beep();
        return;
      }
      this.mIgnoreEvents = true;
      this.map1.UpperLeftPosition = new System.Drawing.Point(map1.UpperLeftPosition.X + dx,
                                                      map1.UpperLeftPosition.Y + dy);
      this.WaitCursorReloadSquares();
      this.mIgnoreEvents = false;
      Utility.LogTime("MainWindowSupt.OnScrollButtonAction", sTime);
    } // End of OnScrollButtonAction

    // Act on the mouse move by finding the square under the mouse
    private void SdMouseMoveAction(object arg1)
    {
      if (this.mIgnoreEvents)
        return;
      DateTime sTime = DateTime.Now;
      this.mIgnoreEvents = true;

      if (!this.SetFromDisplayPos(arg1 as System.Drawing.Point?, out int disRow, out int disCol, 
                                  out int boardR, out int boardC, out Square sq))
      {
        logger.Info("SdMouseMoveAction:1: SetFromBoardPos failed, setting help1 to ''");
        this.mIgnoreEvents = false;
        return;
      }

      this.mIgnoreEvents = false;
      // Only logs the time when the handler took measurable time.
      if ((DateTime.Now - sTime).TotalMilliseconds > 0)
        Utility.LogTime("MainWindowSupt.SdMouseMoveAction", sTime);
    } // end of SdMouseMoveAction

    // Act on the mouse click by ending the turn when a square was clicked
    private void LeftButtonUpAction(object arg1)
    {
      logger.Info("MainWindowSupt: LeftButtonUpAction: start");
      if (Utility.Work.mGameOver)
        return;

      DateTime sTime = DateTime.Now;

      this.mIgnoreEvents = true;
      if (!this.SetFromDisplayPos(arg1 as System.Drawing.Point?, out int disRow, out int disCol, out int boardR, out int boardC, out Square sq)) {
        this.mIgnoreEvents = false;
        return;
      }

      this.EndTurnActions();

      this.mIgnoreEvents = false;
      Utility.LogTime("MainWindowSupt.LeftButtonUpAction", sTime);
    } // end of LeftButtonUpAction

    // Right clicking a unit takes it off the board and puts it back on the battle screen.
    private void RightButtonUpAction(object arg1)
    {
      if (Utility.Work.mGameOver)
        return;

      DateTime sTime = DateTime.Now;

      this.mIgnoreEvents = true;
      if (!this.SetFromDisplayPos(arg1 as System.Drawing.Point?, out int disRow, out int disCol, out int boardR, out int boardC, out Square sq)) {
        this.mIgnoreEvents = false;
        return;
      }
      sq = Utility.Work.Board.GetSquare(boardR, boardC);
      if (sq == null) {
        ResultBox.ShowError("Board Square " + boardR.ToString() + "," + boardC.ToString() + " not found", null, ResultBox.CenterState.YCenter, MessageBoxButtons.OK);
        this.mIgnoreEvents = false;
        return;
      }
      // An empty square has no unit to take off.
      if (sq.mUnit == null) {
        this.mIgnoreEvents = false;
        return;
      }

      int gain;
      int loss = sq.mUnit.UnitGain(out gain);
      // Put dead unit back on battle screen for revenge!
      this.battleGrid.AddUnit(sq.mUnit, true);

      // Removing just this square, not the unit itself.
      sq.mUnit = null;

      // Picks the sound from the loss share. Above 0.9 plays "yeah", above 0.5 "Chop2", and
      // otherwise "Chickens2". When loss and gain are both 0 the result is NaN, which fails both
      // tests.
      double perc = (loss * 1.0) / (loss + gain);
      if (perc > 0.9)
        Utility.SoundManager.StartSound(Utility.SOUND_YEAH);
      else if (perc > 0.5)
        Utility.SoundManager.StartSound(Utility.SOUND_CHOP);
      else
        Utility.SoundManager.StartSound(Utility.SOUND_CHICKEN);
      this.ReloadSquares();
      this.EndTurnActions();

      this.mIgnoreEvents = false;
      Utility.LogTime("MainWindowSupt.RightButtonUpAction", sTime);
    } // end of RightButtonUpAction

    // By season, the resource and improve supply available
    private void EndTurnActions()
    {
      bool needReload = true;
      string reason = null;
      double odds = 0.0;
      DateTime sTime = DateTime.Now;

      // The big four items may change - graphics for all items may change
      if (this.ZoomLevelToPixSize() == 0)
        return;

      if (needReload)
        this.ReloadSquares();

      List<Utility.GameEndType> etL = Utility.Work.GetGameEndTypes();
      Utility.GameEndType aEndType = default(Utility.GameEndType);

      // Check if someone won the entire game!
      if (Utility.Work.Board.IsGameEnding(etL, out aEndType, out reason)) {
        this.EndOfYearBattle(); // Do battle before you see if they win!
        this.mIgnoreEvents = false;
        return;
      } // end of game ending check

      Utility.Work.mTurn++;

      // Enemy replenishment - Bring in more enemy every 3 squares (one season)
      // Used to be 4 squares, but we weren't good enough
      if ((Utility.Work.mTurn % 3) == 0) {
        Unit un = this.CreateEnemyUnit(Utility.Side.BLACK);
        this.battleGrid.AddUnit(un, true);
        this.BringInNewUnit();
      }

      // Each season has a surprise event
      Utility.Work.mSeason = Utility.GetCurrentSeason(out odds);

      // Events are checked only on the first turn of a new season. mPreviousSeason starts at -1,
      // so the first turn of a session always checks.
      if (Utility.Work.mSeason != this.mPreviousSeason) {
        List<CommonLib.ResultLine> wl = new List<CommonLib.ResultLine>();
        Utility.Work.Events.CheckEvents(this.map1.gc, wl, this.FillSupplyUcs, Utility.Work.mYear, Utility.Work.mSeason);

        // The sound plays for any season after the first, or whenever events produced messages.
        if (Utility.Work.mSeason != 0 || wl.Count > 0)
          Utility.PlaySecondSound(Utility.SOUND_CHING);
        if (wl.Count > 0)
          ResultBox.ShowF("Messages", wl, this.ReportFont, false, MessageBoxButtons.OK);
      } // end of a new season happend
      this.mPreviousSeason = Utility.Work.mSeason;

      this.SetProgressGoal(Utility.Work.mYear);
      this.mHumanPlayer = Utility.Work.Players.GetSide(Utility.Side.WHITE);

      this.SetSeasonYearLabels();
      Utility.LogTime("MainWindowSupt.EndTurnActions", sTime);
    } // end of EndTurnActions

    // Get rid of main screen distractions
    private void ScreenItemVisibility(bool aIncludeBattleGrid, Visibility aVisible)
    {
      if (aIncludeBattleGrid)
        this.battleGrid.Visibility = aVisible;
      this.warProgress.Visibility = aVisible;
      this.supplyBottomUc.Visibility = aVisible;
      this.map1.Visibility = aVisible;
      this.camp1Lbl.Visibility = aVisible;
      this.camp2Lbl.Visibility = aVisible;
      this.seasonLbl.Visibility = aVisible;
      this.yearLbl.Visibility = aVisible;
      this.help1Lbl.Visibility = aVisible;
      this.largeLbl.Visibility = aVisible;
    } // End of ScreenItemVisibility

    // Do battle as part of the EndTurnActions process: hide the main screen,
    // record the permanent info and start the battle
    private void EndOfYearBattle()
    {
      Utility.PlaySecondSound(Utility.SOUND_BELL);
      this.ScreenItemVisibility(false, Visibility.Hidden);

      this.cover.Visibility = Visibility.Visible;
      // The battle grid spans 3 columns before the specialist year and 4 from that year on.
      if (Utility.Work.mYear < Utility.mSpecialistYear)
        Grid.SetColumnSpan(this.battleGrid, 3);
      else
        Grid.SetColumnSpan(this.battleGrid, 4);

      string label1;
      string label2;
      this.DetermineSeasonYearLabels(out label1, out label2);

      // The permanent record is written before the battle, so the year's record is saved even if
      // the battle does not finish.
      Utility.WritePermRecord();

      this.battleGrid.StartBattle(Utility.Work.mYear.ToString()+" "+label1, label2);
    } // End of EndOfYearBattle

    public void RestoreMainScreen()
    {
      List<Utility.GameEndType> etL = Utility.Work.GetGameEndTypes();

      this.ScreenItemVisibility(true, Visibility.Hidden);
      Grid.SetColumnSpan(this.battleGrid, 1);
      Utility.GameEndType aEndType = default(Utility.GameEndType);
      string reason = null;
      // After a battle, an ending board finishes the year through GameEnd. A won battle only
      // clears BattleResult.
      if (Utility.Work.Board.IsGameEnding(etL, out aEndType, out reason)) {
        this.GameEnd(aEndType, reason);
      } else  // End of main screen processing for the battle
        if (Utility.BattleResult == Utility.TriState.SUCCESS) { // actually won the last battle, not the entire game!
        Utility.BattleResult = Utility.TriState.UNDECIDED;
      } // end of battle result isn't unset;
    } // End of RestoreMainScreen

    public Unit CreateEnemyUnit(Utility.Side aSide)
    {
      CommodityList CurrentList = new CommodityList();
      Unit.UnitType ut = Unit.UnitType.ANY;
      while (ut == Unit.UnitType.ANY) {
        CurrentList = new CommodityList();
        ut = this.DetermineNewUnitType(CurrentList, false, aSide);
        // try again if the power isn't there
      } // end of getting the right type

      bool outOfUnitRange = !Utility.UnitInRightMission(ut, Utility.Work.mScenarioName);
      if (Utility.Work.mScenarioName == Utility.SCEN_ADVANCE || // any unit allowed in the Advance!
         Utility.Work.mScenarioName == Utility.SCEN_GRIM ||  // also this one
         Utility.Work.mScenarioName == Utility.SCEN_NAVY || // Ships for this one
         Utility.Work.mScenarioName == Utility.SCEN_AIR || // also air power for this one!
         Utility.Work.mScenarioName == Utility.SCEN_SPY) // and commandos for this one
        outOfUnitRange = false; // basically always pass

      // Rnd.Next(100) > 50 is true 49 times in 100. In that case a unit type that does not fit the
      // scenario is rerolled once, with no check on the new result.
      if (outOfUnitRange && Utility.rnd.Next(100) > 50) {  // retry about half the time
        CurrentList = new CommodityList();
        ut = this.DetermineNewUnitType(CurrentList, false, aSide);
      }

      // Assumes DetermineNewUnitType filled at least one item. CurrentList[0] is the unit's main
      // item, and its level and amounts are changed below.
      int oldLevel = CurrentList[0].GetLevel();
      // Get a level to start at
      int chaplainVal = Utility.rnd.Next(100);
      int resourceVal = Utility.rnd.Next(100);
      int levelVal = Utility.rnd.Next(100);
      // Forcing levelVal to 0 makes beginLevel fall back to 1 (or 2 on the bonus roll) when the
      // main item is level 4 before 1943.
      if (CurrentList[0].GetLevel() == 4 && Utility.Work.mYear < 1943) // no rank 4 items before 1943
        levelVal = 0;
      // Keeps the original level 30% of the time (levelVal 70 to 99) when that level is above 1.
      // Otherwise the unit starts at level 1.
      int beginLevel = ((levelVal >= 70) && (oldLevel > 1)) ? oldLevel : 1;

      // Give the enemy a fighting chance
      if (beginLevel == 1 && oldLevel > 1 && Utility.rnd.Next(100) > 60)
        beginLevel++;
      foreach (var ci in CurrentList) {
        if (ci.IsAnyLevel()) {
          ci.NameValue = ci.GetNameByCategoryLevel(beginLevel);
          ci.AmountValue = ci.MaxValue;
        }
      } // end of trying all items in the list

      // Chance of a top-up chaplain
      if (chaplainVal >= 70) {
        string flistS = Utility.Work.CurrentTechL.GetRandomOfAvailableInCategory("Support");
        if (flistS != null) {
          CommodityItem ci3 = new CommodityItem(flistS, 3, 3, 0, 0, "Support");
          CurrentList.AddItem(ci3);
        }
      } // end of adding a chaplain

      // Chance for resources to battle again
      if (resourceVal >= 70) {
        CurrentList[0].AmountValue += 4;
        CurrentList[0].MaxValue += 4;
      } // end of more resources

      Unit un = new Unit(new System.Drawing.Point(0,0), new System.Drawing.Point(0,0), 
                         ut, Unit.Area.LOCAL, CurrentList, aSide);
      return un;
    } // End of CreateEnemyUnit

    // Put a new friendly unit on a random empty square of the board
    private void BringInNewUnit()
    {
      CommodityList CurrentL = new CommodityList();

      // Find where to put the unit
      int boardR, boardC;
      this.DetermineBoardEntryLocation(out boardR, out boardC);
      if (boardR < 0)
        return;

      // Create a new reinforccement item name and commodity list
      Unit.UnitType ut = this.DetermineNewUnitType(CurrentL, true, Utility.Side.WHITE);
      // The unit position uses 150 pixels per square. The draw code takes its position from the
      // draw coordinates instead.
      Unit un = new Unit(new System.Drawing.Point(boardC * 150, boardR * 150), new System.Drawing.Point(0, 0), ut, Unit.Area.LOCAL, CurrentL, Utility.Side.WHITE);
      Utility.Work.Board.Squares[boardR][boardC].mUnit = un;

      this.ReloadSquares();
    } // End of BringInNewUnit

    /// <summary>
    /// Get a random unit type from the techlist and fill its commodity list
    /// </summary>
    private Unit.UnitType DetermineNewUnitType(CommodityList cl, bool aAllowAny, Utility.Side aSide)
    {
      UnitRangeItem ur;

      // While fewer than 10 enemies exist, an enemy can repeat the type of the last enemy. The
      // chance is 5% normally, 30% after two of the same type, and 15% after three (randRepeat 95,
      // 70, 85). This is never done in 1936.
      if (aSide == Utility.Side.BLACK && Utility.Work.mEnemies.Count < 10) {
        // Still show random enemies of same types!
        Unit.UnitType ut;
        int sameCount = this.GetEnemySameCount(out ut);
        int randVal = Utility.rnd.Next(100);
        int randRepeat = 95; // 95-100

        // More chance to repeat when the last ones were of a kind
        if (sameCount > 2)
          randRepeat = 85;
        else if (sameCount > 1)
          randRepeat = 70;

        if (randVal >= randRepeat && Utility.Work.mYear > Utility.START_YEAR) {
          // Convert unit techtype to rangeItem
          ur = Utility.UnitRange.GetUnitType(ut);
          return Unit.DetermineNewUnitType(cl, null, ur, true);
        }
      } // end of enemy specific determination

      ur = Utility.UnitRange.SelectRangeItemFromList(Utility.Work.CurrentTechL, aAllowAny);
      return Unit.DetermineNewUnitType(cl, null, ur, true);
    } // End of DetermineNewUnitType

    /// <summary>
    /// Counts how many of the last enemies, up to 3, share the type of the newest one. Returns 0
    /// when there are no enemies, and ut is then ANY.
    /// </summary>
    private int GetEnemySameCount(out Unit.UnitType ut)
    {
      ut = Unit.UnitType.ANY;
      Unit lastUnit = (Utility.Work.mEnemies.Count > 0) ? Utility.Work.mEnemies[Utility.Work.mEnemies.Count - 1] : null;
      if (lastUnit == null)
        return 0;
      ut = lastUnit.UType;

      Unit unit2 = (Utility.Work.mEnemies.Count > 1) ? Utility.Work.mEnemies[Utility.Work.mEnemies.Count - 2] : null;
      if (unit2 == null || unit2.UType != ut)
        return 1;
      Unit unit3 = (Utility.Work.mEnemies.Count > 2) ? Utility.Work.mEnemies[Utility.Work.mEnemies.Count - 3] : null;
      if (unit3 == null || unit3.UType != ut)
        return 2;
      return 3;
    } // End of GetEnemySameCount

    // Pick a random empty square on the board for the new unit
    private void DetermineBoardEntryLocation(out int aR, out int aC)
    {
      List<Square> slots = new List<Square>();

      for (int row = 0; row < Utility.Work.Board.Squares.Count; row++) {
        List<Square> sl = Utility.Work.Board.Squares[row];
        for (int col = 0; col < sl.Count; col++) {
          if (sl[col].mUnit == null)
            slots.Add(sl[col]);
        } // end of columns
      } // end of rowse

      // With no empty square, -1 is returned and the caller adds no unit.
      if (slots.Count < 1) {// big problems
        aR = -1;
        aC = -1;
        return;
      } // end of bad issues

      int j = Utility.rnd.Next(slots.Count);
      aR = slots[j].Row;
      aC = slots[j].Col;
    } // End of DetermineBoardEntryLocation

    // GameEnd
    // End of Year in regular way
    private void GameEnd(Utility.GameEndType aEndType, string reason)
    {
      // Three results in a row are needed to decide the war here.
      string category = this.GetStrategicProgress(3, aEndType, Utility.Work.VictoryProgressL);

      Utility.Work.VictoryProgressL.UpdateYearStatus(Utility.Work.mYear, category);

      // Winning the war plays both the applause and the win tune.
      if (category == "Won the War")
        Utility.SoundManager.StartSound(Utility.SOUND_APPLAUSE);// Applause
      if (category == "Won the War")
        Utility.PlaySecondSound(Utility.SOUND_PANZERWIN);
      else if (category == "Advantage" || category == "Favorable Armistice")
        Utility.PlaySecondSound(Utility.SOUND_APPLAUSE);
      else if (category == "VICTORY" || category == "Training")
        Utility.PlaySecondSound(Utility.SOUND_BELL);
      else
        Utility.PlaySecondSound(Utility.SOUND_DEFEAT);

      this.GameEndCommon(category, reason);
    } // End of GameEnd

    /// <summary>
    /// Determine the strategic level reached at the end of the year.
    /// in -
    ///   aInARow - the number (3 or 2) that it takes to "WonWar"
    ///   aEndType - the game end type
    /// </summary>
    private string GetStrategicProgress(int aInARow, Utility.GameEndType aEndType, VictoryProgressList aVictoryProgressL)
    {
      if (aEndType == Utility.GameEndType.WAR_LOST)
        return "Wreckage";

      if (aEndType == Utility.GameEndType.CAMPAIGN_WON) { // enemy

        // First check if we just beat 2 VICTORies!
        int count = aVictoryProgressL.GetCount();
        // Only applies when aInARow is 2, and GameEnd always passes 3. A second consecutive win
        // gives Advantage the first time and wins the war after that.
        if (aInARow == 2 && count > 1 &&
           aVictoryProgressL[count - 2].ResultValue == "VICTORY") {
          // second victory in a row including this one
          if (aVictoryProgressL.GetResult("Advantage") == null)
            return "Advantage";
          return "Won the War";
        }

        // Three in a row = done!
        if (aInARow == 3 && count > 2) {
          var vp1 = aVictoryProgressL[count - 2];
          var vp2 = aVictoryProgressL[count - 3];
          bool hasAdvantage = (aVictoryProgressL.GetResult("Advantage") != null);
          if (vp1.ResultValue == "VICTORY" && vp2.ResultValue == "VICTORY") {
            if (hasAdvantage)
              return "Won the War";
            return "Advantage";
          } // three in a row of wins plus this is a win! 

          // Equal wins, but time's out!
          if (Utility.Work.mYear >= Utility.END_YEAR) {
            if (aEndType == Utility.GameEndType.CAMPAIGN_WON)
              return (hasAdvantage) ? "Favorable Armistice" : "Harsh Armistice";
            else
              return "DEFEAT";
          }
        } // end of three in a row check

        // A win in the 1936 year counts as "Training" and not as a VICTORY, so it does not start a
        // winning streak.
        if (Utility.Work.mYear != Utility.START_YEAR)
          return "VICTORY";
        return "Training";
      } // end of friendly is well

      // Two in a row is a loss, got to figure it out each season!
      if (aEndType == Utility.GameEndType.CAMPAIGN_INCONCLUSIVE) {

        int count = aVictoryProgressL.GetCount();
        if (aInARow == 2 && count > 1 &&
           aVictoryProgressL[count - 2].ResultValue == "Inconclusive") {
          return "DEFEAT";
        }

        // Three in a row = done!
        if (aInARow == 3 && count > 2) {
          var vp1 = aVictoryProgressL[count - 2];
          var vp2 = aVictoryProgressL[count - 3];
          if (vp1.ResultValue == "Inconclusive" && vp2.ResultValue == "Inconclusive") {
            return "DEFEAT";
          }
        }
      }

      // Final season, draws still win the war
      if (aEndType == Utility.GameEndType.CAMPAIGN_WON && Utility.Work.mYear >= Utility.END_YEAR)
        return "Won the War";
      if (Utility.Work.mYear >= Utility.END_YEAR)
        return "DEFEAT";
      return "Inconclusive";
    } // end of GetStrategicProgress

    /// <summary>
    /// Marks the game over first, so a Load Game after this point takes the end-of-year path and
    /// builds the next year. Then it settles all four seasons' events, advances the year and resets
    /// the season before saving, so the save file already holds the next year.
    /// </summary>
    private void GameEndCommon(string aStrategic, string reason)
    {
      Utility.Work.mGameOver = true;

      int season;

      // First, settle up last four battle level completions
      List<CommonLib.ResultLine> wl = new List<CommonLib.ResultLine>();
      for (season = 0; season < 4; season++)
        Utility.Work.Events.CheckEvents(this.map1.gc, wl, this.FillSupplyUcs, Utility.Work.mYear, season);
      if (wl.Count > 0)
        ResultBox.ShowF("Messages", wl, this.ReportFont, false, MessageBoxButtons.OK);

      // Move the year forward, so the leader knows what is up next time
      Utility.Work.mYear++;
      Utility.Work.mSeason = 0;

      // Save the ranking
      this.SaveGameAction(null);

      // Put up the final screen
      List<CommonLib.ResultLine> hList = EndGameHeaderLines(aStrategic, reason);
      this.UpdateEvacuation();
      ResultBox.Show("Game over", hList, null, true, MessageBoxButtons.OK, 
                     new System.Drawing.Font("Arial", 24.0f));
      this.cover.Visibility = Visibility.Visible;
      this.warProgress.Visibility = Visibility.Hidden;
    } // End of GameEndCommon

    // The lines shown in the game over box for each strategic result
    private List<CommonLib.ResultLine> EndGameHeaderLines(string aStrategic, string reason)
    {
      List<CommonLib.ResultLine> hList;
      switch (aStrategic) {
        case "Won the War":
          hList = new List<CommonLib.ResultLine>() {
            new CommonLib.ResultLine(reason, System.Drawing.Brushes.Blue, ResultBox.CenterState.YCenter),
            new CommonLib.ResultLine(),
            new CommonLib.ResultLine("Our enemies are been sufficiently beaten. They surrendered unconditionally!", System.Drawing.Brushes.Black, ResultBox.CenterState.YCenter),
            new CommonLib.ResultLine(),
            new CommonLib.ResultLine("Your war is over.", System.Drawing.Brushes.Black, ResultBox.CenterState.YCenter),
            new CommonLib.ResultLine()
          };
          break;
        case "Favorable Armistice":
          hList = new List<CommonLib.ResultLine>() {
            new CommonLib.ResultLine(reason, System.Drawing.Brushes.Blue, ResultBox.CenterState.YCenter),
            new CommonLib.ResultLine(),
            new CommonLib.ResultLine("Our enemies are worn down enough to accept an Armistice favorable to us!", System.Drawing.Brushes.Black, ResultBox.CenterState.YCenter),
            new CommonLib.ResultLine(),
            new CommonLib.ResultLine("Your war is over.", System.Drawing.Brushes.Black, ResultBox.CenterState.YCenter),
            new CommonLib.ResultLine()
          };
          break;
        case "Harsh Armistice":
          hList = new List<CommonLib.ResultLine>() {
            new CommonLib.ResultLine(reason, System.Drawing.Brushes.Blue, ResultBox.CenterState.YCenter),
            new CommonLib.ResultLine(),
            new CommonLib.ResultLine("Both sides are battered and bruised.", System.Drawing.Brushes.Black, ResultBox.CenterState.YCenter),
            new CommonLib.ResultLine("The Armistice is harsh to us, but we survived.", System.Drawing.Brushes.Black, ResultBox.CenterState.YCenter),
            new CommonLib.ResultLine(),
            new CommonLib.ResultLine("Your war is over.", System.Drawing.Brushes.Black, ResultBox.CenterState.YCenter),
            new CommonLib.ResultLine()
          };
          break;
        case "Advantage":
          hList = new List<CommonLib.ResultLine>() {
            new CommonLib.ResultLine(reason, System.Drawing.Brushes.Blue, ResultBox.CenterState.YCenter),
            new CommonLib.ResultLine(),
            new CommonLib.ResultLine("One enemy surrendered! We have the advantage now.", System.Drawing.Brushes.Black, ResultBox.CenterState.YCenter),
            new CommonLib.ResultLine(),
            new CommonLib.ResultLine("Click Load Game to start the next year.", System.Drawing.Brushes.Black, ResultBox.CenterState.YCenter),
            new CommonLib.ResultLine()
          };
          break;
        case "VICTORY":
          hList = new List<CommonLib.ResultLine>() {
            new CommonLib.ResultLine(reason, System.Drawing.Brushes.Blue, ResultBox.CenterState.YCenter),
            new CommonLib.ResultLine(),
            new CommonLib.ResultLine("They have broken off and retreated.", System.Drawing.Brushes.Black, ResultBox.CenterState.YCenter),
            new CommonLib.ResultLine(),
            new CommonLib.ResultLine("Click Load Game to start the next year.", System.Drawing.Brushes.Black, ResultBox.CenterState.YCenter),
            new CommonLib.ResultLine()
          };
          break;
        case "Training":
          hList = new List<CommonLib.ResultLine>() {
            new CommonLib.ResultLine(reason, System.Drawing.Brushes.Blue, ResultBox.CenterState.YCenter),
            new CommonLib.ResultLine(),
            new CommonLib.ResultLine("We have successfully trained the next generation of leaders.", System.Drawing.Brushes.Black, ResultBox.CenterState.YCenter),
            new CommonLib.ResultLine(),
            new CommonLib.ResultLine("Click Load Game to start the next year.", System.Drawing.Brushes.Black, ResultBox.CenterState.YCenter),
            new CommonLib.ResultLine()
          };
          break;
        case "Inconclusive":
          hList = new List<CommonLib.ResultLine>() {
            new CommonLib.ResultLine(reason, System.Drawing.Brushes.DarkOrchid, ResultBox.CenterState.YCenter),
            new CommonLib.ResultLine(),
            new CommonLib.ResultLine("Winter closes down the year's operations.", System.Drawing.Brushes.Black, ResultBox.CenterState.YCenter),
            new CommonLib.ResultLine(),
            new CommonLib.ResultLine("Click Load Game to start the next year.", System.Drawing.Brushes.Black, ResultBox.CenterState.YCenter),
            new CommonLib.ResultLine()
          };
          break;
        case "Wreckage":
          hList = new List<CommonLib.ResultLine>() {
            new CommonLib.ResultLine(reason, System.Drawing.Brushes.DarkRed, ResultBox.CenterState.YCenter),
            new CommonLib.ResultLine(),
            new CommonLib.ResultLine("Our leaders have surrendered and the Refit Center is wreckage.", System.Drawing.Brushes.Black, ResultBox.CenterState.YCenter),
            new CommonLib.ResultLine(),
            new CommonLib.ResultLine()
          };
          break;
        default:
          hList = new List<CommonLib.ResultLine>() {
            new CommonLib.ResultLine(reason, System.Drawing.Brushes.DarkRed, ResultBox.CenterState.YCenter),
            new CommonLib.ResultLine(),
            new CommonLib.ResultLine("Without at least occasional successes, the war effort has collapsed.", System.Drawing.Brushes.Black, ResultBox.CenterState.YCenter),
            new CommonLib.ResultLine(),
            new CommonLib.ResultLine("Our leaders have surrendered and the Refit Center is wreckage.", System.Drawing.Brushes.Black, ResultBox.CenterState.YCenter),
            new CommonLib.ResultLine(),
            new CommonLib.ResultLine()
          };
          break;
      }
      return hList;
    } // End of EndGameHeaderLines

    private bool OutofBoundsCheckHandler(SquareDisplayBoardUc.ScrollType aStype)
    {
      int xdir = 0;
      int ydir = 0;
      return this.OutofBoundsCheckHandler(aStype, out xdir, out ydir);
    } // End of OutofBoundsCheckHandler

    // Return false if the operation needs to be stopped (the movement is impossible)
    private bool OutofBoundsCheckHandler(SquareDisplayBoardUc.ScrollType aStype, out int xdir, out int ydir)
    {
      // Set common defined length numbers.
      xdir = 0;
      ydir = 0;
      // Short steps are a fifth of the visible columns or rows, and long steps are half. With 3
      // visible, a short step is 0.
      int shortStepCol = this.map1.NumVisibleCols / 5;
      int longStepCol = this.map1.NumVisibleCols / 2; // Thirds was too far, so cut that down
      int shortStepRow = this.map1.NumVisibleRows / 5;
      int longStepRow = this.map1.NumVisibleRows / 2;  // Thirds was too far, so cut that down

      // Determine x direction
      if (aStype == SquareDisplayBoardUc.ScrollType.DOWN_RIGHT_DOUBLE || aStype == SquareDisplayBoardUc.ScrollType.UP_RIGHT_DOUBLE)
        xdir = longStepCol;
      else if (aStype == SquareDisplayBoardUc.ScrollType.DOWN_LEFT_DOUBLE || aStype == SquareDisplayBoardUc.ScrollType.UP_LEFT_DOUBLE)
        xdir = -longStepCol;
      else if (aStype == SquareDisplayBoardUc.ScrollType.RIGHT || aStype == SquareDisplayBoardUc.ScrollType.UP_RIGHT1 || aStype == SquareDisplayBoardUc.ScrollType.UP_RIGHT2 ||
               aStype == SquareDisplayBoardUc.ScrollType.DOWN_RIGHT1 || aStype == SquareDisplayBoardUc.ScrollType.DOWN_RIGHT2)
        xdir = shortStepCol;
      else if (aStype == SquareDisplayBoardUc.ScrollType.LEFT || aStype == SquareDisplayBoardUc.ScrollType.UP_LEFT1 || aStype == SquareDisplayBoardUc.ScrollType.UP_LEFT2 ||
               aStype == SquareDisplayBoardUc.ScrollType.DOWN_LEFT1 || aStype == SquareDisplayBoardUc.ScrollType.DOWN_LEFT2)
        xdir = -shortStepCol;

      // Determine y direction
      if (aStype == SquareDisplayBoardUc.ScrollType.UP_RIGHT_DOUBLE || aStype == SquareDisplayBoardUc.ScrollType.UP_LEFT_DOUBLE)
        ydir = -longStepRow;
      else if (aStype == SquareDisplayBoardUc.ScrollType.DOWN_LEFT_DOUBLE || aStype == SquareDisplayBoardUc.ScrollType.DOWN_RIGHT_DOUBLE)
        ydir = longStepRow;
      else if (aStype == SquareDisplayBoardUc.ScrollType.DOWN || aStype == SquareDisplayBoardUc.ScrollType.DOWN_LEFT1 || aStype == SquareDisplayBoardUc.ScrollType.DOWN_LEFT2 ||
               aStype == SquareDisplayBoardUc.ScrollType.DOWN_RIGHT1 || aStype == SquareDisplayBoardUc.ScrollType.DOWN_RIGHT2)
        ydir = shortStepRow;
      else if (aStype == SquareDisplayBoardUc.ScrollType.UP || aStype == SquareDisplayBoardUc.ScrollType.UP_LEFT1 || aStype == SquareDisplayBoardUc.ScrollType.UP_LEFT2 ||
               aStype == SquareDisplayBoardUc.ScrollType.UP_RIGHT1 || aStype == SquareDisplayBoardUc.ScrollType.UP_RIGHT2)
        ydir = -shortStepRow;

      // Bad?
      if ((xdir > 0 && (this.map1.UpperLeftPosition.X > (this.map1.NumCols - this.map1.NumVisibleCols))) ||
         (xdir < 0 && this.map1.UpperLeftPosition.X < 0) ||
         (ydir > 0 && (this.map1.UpperLeftPosition.Y > (this.map1.NumRows - this.map1.NumVisibleRows))) ||
         (ydir < 0 && this.map1.UpperLeftPosition.Y < 0))
        return false;

      // Good
      return true;
    } // End of OutofBoundsCheckHandler

    /// <summary>
    /// Set up the mouse cursor
    /// do reload
    /// restore mouse cursor
    /// </summary>
    private void WaitCursorReloadSquares()
    {
      System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
      try {
        this.ReloadSquares();
      } finally {
        //... restore the mouse cursor, whatever happened
        System.Windows.Input.Mouse.OverrideCursor = null;
      }
    } // End of WaitCursorReloadSquares

    // Get the Board row, col from the Squares Display 
    private bool SetFromDisplayPos(System.Drawing.Point? aDisplayPos, out int aDisplayRow, out int aDisplayCol, out int aBoardRow, out int aBoardCol, out Square sq)
    {
      aDisplayRow = aBoardRow = -1;
      aDisplayCol = aBoardCol = -1;
      sq = null;
      if (aDisplayPos == null)
        return false; // no position was passed

      // get board position
      aDisplayRow = aDisplayPos.Value.Y;
      aDisplayCol = aDisplayPos.Value.X;

      System.Drawing.Point pt = this.map1.DisplayToBoardCoord(aDisplayRow, aDisplayCol);
      aBoardCol = pt.X;
      aBoardRow = pt.Y;
      sq = Utility.Work.Board.GetSquare(aBoardRow, aBoardCol);
      return sq != null;
    } // End of SetFromDisplayPos

    private string GetSquareLabelName(int aRow, int aCol)
    {
      return "Lbl" + aRow.ToString() + "_" + aCol.ToString();
    } // End of GetSquareLabelName

    private string GetSquareTypeImageName(int aRow, int aCol)
    {
      return "TypeImage" + aRow.ToString() + "_" + aCol.ToString();
    } // End of GetSquareTypeImageName

    // Controls how big the squares are from the zoom level
    private int ZoomLevelToPixSize()
    {
      // Zoom levels 1 to 3 and any other value give the base height. Only level 4 gives 400.
      switch (Utility.ZoomLevel) {
        case 1: return BaseImageHeight;
        case 2: return BaseImageHeight;
        case 3: return BaseImageHeight;
        case 4: return 400;
        default: return BaseImageHeight;
      }
    } // End of ZoomLevelToPixelSize

    // Show the instruction line, colored by the evacuation goal
    private void UpdateEvacuation()
    {
      int goal = Utility.ScenarioList.IslandSizeValue;

      string label3 = "Click and drag a supply to a unit to fill";
      // Once the game is over the line shows GAME OVER. It turns green only when the evacuated
      // count is above the goal.
      if (Utility.Work.mGameOver)
        label3 += " --- GAME OVER";
      System.Windows.Media.Brush brush3 = (Utility.Work.mEvacuated > goal) ? Brushes.Green : Brushes.Black;
      this.SetLargeLine(label3, brush3);
    } // End of UpdateEvacuation

    private void SetLargeLine(string aText, Brush aBrush)
    {
      this.largeLbl.Content = aText;
      this.largeLbl.Foreground = aBrush;
    } // End of SetLargeLine

    private void SetCommandEnable(bool aIsEnabled, bool aIncludePass, System.Windows.Visibility aVisibility)
    {
    } // End of SetCommandEnable


    /// <summary>
    /// Redraws all the board squares
    /// </summary>
    private void ReloadSquares()
    {
      this.map1.RedrawAllSquares(this.DrawSquareGr);
    } // End of ReloadSquares

    public void DrawSquareGr(WpfGameLib.RectCanvas aRc, int aRow, int aCol, int aDrawRow, int aDrawCol, bool aClearExisting)
    {
      int pixSize = this.ZoomLevelToPixSize();
      // Draw cells outside the visible board get a plain placeholder label instead of a unit
      // image.
      if (this.map1.DrawCoordIsOffScreen(aDrawRow, aDrawCol)) {
        Label lbls = this.CreateSquareLabel("hold_" + aDrawRow.ToString() + "_" + aDrawCol.ToString(),
                                            pixSize, FontWeights.Normal, Brushes.DarkSlateBlue, 1.0);
        aRc.Children.Add(lbls);
        Grid.SetColumn(lbls, aDrawCol);
        Grid.SetRow(lbls, aDrawRow);
        return;
      }

      Square sq = Utility.Work.Board.GetSquare(aRow, aCol);
      if (sq == null) 
        return;

      double opacity = 1.0;
      string reason;
      if (sq.mUnit != null) {
        Rectangle imgType = sq.mUnit.CreateLocalUnitRect(aRow, aCol);
        this.ScaleImageToFit(imgType);
        // ScaleImageToFit is called before this null check, so a null image fails there first.
        if (imgType != null) {
          {
            imgType.Opacity = opacity; // This is the image.
            aRc.AddShapeToCanvas(imgType, aDrawCol * this.PixelsPerBoardColumn, aDrawRow * this.PixelsPerBoardRow, 0, out reason);
          }
        }
      } // end of drawing square unit image
    } // End of DrawSquareGr

    private void ScaleImageToFit(Rectangle typeImg)
    {
      // Uses the smaller of the two axis ratios so the image keeps its aspect and fits the square.
      // For example, 300 by 150 pixels gives a scale of 0.5.
      double scaleX = this.PixelsPerBoardColumn * 1.0 / BaseImageWidth;
      double scaleY = this.PixelsPerBoardRow * 1.0 / BaseImageHeight;
      double scale = (scaleX <= scaleY) ? scaleX : scaleY;
      typeImg.LayoutTransform = new ScaleTransform(scale, scale);
    } // End of ScaleImageToFit

    private void SetPixelsPerBoardRowCol()
    {
      // Leaves 80 pixels for margins. The width is divided by NumCols and the height by NumRows.
      this.PixelsPerBoardColumn = (int)((this.map1.ActualWidth - 80.0) / this.map1.NumCols);
      this.PixelsPerBoardRow = (int)((this.map1.ActualHeight - 80.0) / this.map1.NumRows);
    } // End of SetPixelsPerBoardRowCol


    // aArg is the new Size
    private void SizeChangedAction(object arg1)
    {
      if (!(arg1 is SizeChangedEventArgs)) {
        ResultBox.ShowError("SizeChangedAction has bad argument", null, ResultBox.CenterState.YCenter, MessageBoxButtons.OK);
        return;
      }
      this.SetPixelsPerBoardRowCol();
      this.ReloadSquares();
    } // End of SizeChangedAction

    // Draw a board square on a grid
    public void oldDrawSquareGr(Grid aGr, int aRow, int aCol, int aDrawRow, int aDrawCol, bool aClearExisting)
    {
      int pixSize = this.ZoomLevelToPixSize();
      if (this.map1.DrawCoordIsOffScreen(aDrawRow, aDrawCol)) {
        Label lbls = this.CreateSquareLabel("hold_" + aDrawRow.ToString() + "_" + aDrawCol.ToString(),
                                            pixSize, FontWeights.Normal, Brushes.DarkSlateBlue, 1.0);
        aGr.Children.Add(lbls);
        Grid.SetColumn(lbls, aDrawCol);
        Grid.SetRow(lbls, aDrawRow);
        return;
      }

      Square sq = Utility.Work.Board.GetSquare(aRow, aCol);
      if (sq == null) {
        Label lbls = this.CreateSquareLabel("hold_" + aDrawRow.ToString() + "_" + aDrawCol.ToString(),
                                    pixSize, FontWeights.Normal, Brushes.DarkBlue, 1.0);
        aGr.Children.Add(lbls);
        Grid.SetColumn(lbls, aDrawCol);
        Grid.SetRow(lbls, aDrawRow);
        return;
      }
      double opacity = 1.0;
      Rectangle imgType = sq.mUnit.CreateLocalUnitRect(aRow, aCol);
      if (imgType != null) {
        {
          imgType.Opacity = opacity; // This is the image.
          aGr.Children.Add(imgType);
          Grid.SetColumn(imgType, aDrawCol);
          Grid.SetRow(imgType, aDrawRow);
        }
      }
    } // End of oldDrawSquareGr

    private Label CreateSquareLabel(string aName, int pixSize, FontWeight aFontWeight, System.Windows.Media.Brush aBackground, double aOpacity)
    {
      return new Label() {
        Name = aName,
        Content = "",
        FontSize = 8.0,
        Width = pixSize * 2,
        Height = pixSize,
        FontWeight = aFontWeight,
        Padding = new Thickness(0.0, 0.0, 0.0, 0.0),
        Background = aBackground,
        Opacity = aOpacity
      };
    } // End of CreateSquareLabel

    // Display one square on the screen with all the components of right side
    public void DrawSquare(WpfGameLib.RectCanvas aGc, int aRow, int aCol, int aDrawRow, int aDrawCol, bool aClearExisting)
    {
      // Make sure starting in an acceptable place for these constants
      // When the colum is onscreen but the row is offscreen.
      if (this.map1.DrawCoordIsOffScreen(aDrawRow, aDrawCol))
        return;

      // Get the underlying square element
      Square sq = Utility.Work.Board.GetSquare(aRow, aCol);
      if (sq == null)
        return;

      int pixSize = this.ZoomLevelToPixSize();

      if (aClearExisting) {
        string name = this.GetSquareLabelName(aRow, aCol);
        aGc.RemoveLabelByName(name);
        name = this.GetSquareTypeImageName(aRow, aCol);
        aGc.RemoveShapeByName(name);
      }

      int xOfs = aDrawCol * pixSize;
      int yOfs = aDrawRow * pixSize;
      string reason;

      // Name the image to make finding it later easy - also for adding to the canvas
      double opacity;
      Rectangle imgType = sq.GetSquareImage(pixSize, this.GetSquareTypeImageName(aRow, aCol), out opacity);
      if (imgType != null) {
        imgType.Opacity = opacity; // This is the image.
        if (!aGc.AddShapeToCanvas(imgType, xOfs, yOfs, 1, out reason))
          logger.Error("DrawSquare: Failed to add rect='" + imgType.Name + " to gc at x=" + xOfs + ",y=" + yOfs+ ", errmsg=" + reason); 
      }
    } // End of DrawSquare

    private BitmapImage CreateBoardBitmap()
    {
      int wid = (int)this.map1.ActualWidth;
      int hgt = (int)this.map1.ActualHeight;
      System.Drawing.Bitmap b1 = new System.Drawing.Bitmap(wid, hgt);
      b1.SetPixel(110, 110, System.Drawing.Color.Red);
      b1.SetPixel(110, 111, System.Drawing.Color.Red);
      b1.SetPixel(111, 110, System.Drawing.Color.Red);
      b1.SetPixel(111, 111, System.Drawing.Color.Red);

      return ToBitmapImage(b1);
    } // End of CreateBoardBitmap

    private System.Drawing.Bitmap BitmapImage2Bitmap(BitmapImage bitmapImage)
    {
      // The outer Bitmap copies the stream-backed one, so the result no longer depends on the
      // stream that is closed here.
      using (MemoryStream outStream = new MemoryStream()) {
        BmpBitmapEncoder enc = new BmpBitmapEncoder();
        enc.Frames.Add(BitmapFrame.Create(bitmapImage));
        enc.Save(outStream);
        return new System.Drawing.Bitmap(new System.Drawing.Bitmap(outStream));
      } // End of creating in and out memory streams
    } // End of BitmapImage2Bitmap

    public static BitmapImage ToBitmapImage(System.Drawing.Bitmap bitmap)
    {
      // OnLoad caching reads the whole stream during EndInit, so the stream can be disposed here.
      // Freeze lets the image be used from other threads.
      using (MemoryStream ms = new MemoryStream()) {
        bitmap.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
        ms.Position = 0;

        BitmapImage bitmapImage = new BitmapImage();
        bitmapImage.BeginInit();
        bitmapImage.StreamSource = ms;
        bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
        bitmapImage.EndInit();
        bitmapImage.Freeze();

        return bitmapImage;
      } // end of memory stream area
    } // end of ToBitmapImage

    #endregion Handler Actions for try/catch

    #endregion Utility Methods
  } // End of class MainWindow
} // End of namespace
