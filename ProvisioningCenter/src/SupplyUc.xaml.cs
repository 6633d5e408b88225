/*
 * Shows a row of supply choices as image buttons in supplyGr and lets the player reroll them by
 * right-click or by drag and drop. FillChoices loads the commodity list ChoiceL from names, and
 * Fill redraws the grid from it: a swap button at grid index 0, each choice at its position plus
 * one, and an experience button at index 9. Index n uses column 2n, and choice and experience
 * entries put a label in 2n + 1. Dragging an entry packs a CiIdx under "myFormat". Dropping on the
 * swap button rebuilds every choice and dropping on the experience button replaces one; both then
 * run the callback stored by Init.
 */
using NLog;
using ProvisioningLib;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;

namespace ProvisioningCenter
{
	/// <summary>
	/// Interaction logic for SupplyUc.xaml
	/// </summary>
	public partial class SupplyUc : UserControl
	{
		/// <summary>
		/// Drag payload: the commodity under the dragged button plus that button's grid index,
		/// which is the ChoiceL position plus one for choices and 9 for the experience button.
		/// </summary>
		public class CiIdx
		{
			public CommodityItem Ci { get; set; }
			public int Idx { get; set; }
		}

		/// <summary>
		/// Set by Init and run after a drop changes the choices; if Init is never called it stays
		/// null, and the null-conditional invokes skip it.
		/// </summary>
		public Action mEndTurnActions;
		private static Logger logger = LogManager.GetCurrentClassLogger();

		/// <summary>
		/// Grid index (button Tag) of the last clicked or right-clicked button, so 1 means
		/// ChoiceL[0].
		/// </summary>
		public int CurIdx { get; set; }
		public int NumChoices { get; set; }
		/// <summary>
		/// Current choices in display order; a choice's grid index is its position plus one, which
		/// the drag and right-click handlers rely on when they subtract one.
		/// </summary>
		private List<CommodityItem> ChoiceL;

		public SupplyUc()
		{
			InitializeComponent();
			CurIdx = 0;
			NumChoices = 3;
			ChoiceL = new List<CommodityItem>();
		}

		public void Init(Action aEndTurnActions)
		{
			mEndTurnActions = aEndTurnActions;
		}

		/// <summary>
		/// start comps
		/// </summary>
		/// <param name="aList"></param>
		/// <param name="choices"></param>
		public void FillChoices(CommodityList aList, List<string> choices)
		{
			// Rebuilds the list in the order of choices, skipping names aList cannot resolve, so
			// ChoiceL may end up shorter than choices.
			ChoiceL.Clear();
			for (int i = 0; i < choices.Count; i++)
			{
				CommodityItem ci = aList.GetName(choices[i]);
				if (ci != null)
				{
					ChoiceL.Add(ci);
				}
			}
		}

		internal void ReplaceSupply(int aIdx, CommodityList aList, List<string> chosen)
		{
			// An index past the end leaves ChoiceL unchanged, e.g. index 8 from the experience
			// button when fewer than nine choices exist.
			if (aIdx >= ChoiceL.Count)
			{
				return;
			}

			// clear existing choices from the list
			for (int i = 0; i < ChoiceL.Count; i++)
			{
				// Takes every shown choice out of the caller's list, which is changed in place, so
				// the replacement differs from the shown names unless chosen lists a name twice;
				// Remove drops only the first occurrence.
				chosen.Remove(ChoiceL[i].NameValue);
			}

			// Only in the alternate year does the scenario limit which specialist families may be
			// offered.
			if (Utility.Work.mYear == Utility.mAlternateYear)
			{
				RemoveUnallowedSpecialists(chosen, Utility.Work.mScenarioName);
			}

			// Names that the list cannot resolve are dropped, as FillChoices does.
			chosen.RemoveAll(x => aList.GetName(x) == null);

			// Example: ChoiceL [A,B,C], chosen [A,B,C,D,E] and aIdx 1 leave chosen [D,E], so
			// ChoiceL becomes [A,D,C]. Had chosen held only [A,B,C], slot 1 would be removed,
			// giving [A,C] and shifting later grid indices down by one.
			if (chosen.Count < 1)
			{
				ChoiceL.RemoveAt(aIdx);
			}
			else
			{
				ChoiceL[aIdx] = aList.GetName(chosen[0]);
			}
		}

		/// <summary>
		/// Strips two of the three specialist families from chosen so one remains: the air scenario
		/// keeps the Air names, the navy scenario keeps the Ship names, and any other scenario
		/// keeps the Spy names. Names not in the list are ignored.
		/// </summary>
		public static void RemoveUnallowedSpecialists(List<string> chosen, string aScenarioName)
		{
			if (aScenarioName == Utility.SCEN_AIR)
			{
				chosen.Remove("Spy1");
				chosen.Remove("Spy2");
				chosen.Remove("Spy3");
				chosen.Remove("Spy4");
				chosen.Remove("Ship1");
				chosen.Remove("Ship2");
				chosen.Remove("Ship3");
				chosen.Remove("Ship4");
			}
			else if (aScenarioName == Utility.SCEN_NAVY)
			{
				chosen.Remove("Spy1");
				chosen.Remove("Spy2");
				chosen.Remove("Spy3");
				chosen.Remove("Spy4");
				chosen.Remove("Air1");
				chosen.Remove("Air2");
				chosen.Remove("Air3");
				chosen.Remove("Air4");
			}
			else // any other scenario
			{
				chosen.Remove("Ship1");
				chosen.Remove("Ship2");
				chosen.Remove("Ship3");
				chosen.Remove("Ship4");
				chosen.Remove("Air1");
				chosen.Remove("Air2");
				chosen.Remove("Air3");
				chosen.Remove("Air4");
			}
		}

		public void Fill(CommodityList aHqList, TechList aTechL)
		{
			// Rebuilds the whole row on each call, so the handlers that change ChoiceL call Fill
			// afterwards to keep the buttons in step.
			supplyGr.Children.Clear();

			AddSwapGridEntry(0);
			AddExpGridEntry(9);

			// A choice whose tech is missing from aTechL or has no positive cost gets no button.
			// Its grid index stays i + 1, so its columns stay empty and later Tags still map to
			// the right ChoiceL entry.
			for (int i = 0; i < ChoiceL.Count; i++)
			{
				var ti = aTechL.GetName(ChoiceL[i].NameValue);
				if ((ti != null) && (ti.CostValue > 0))
				{
					CommodityItem ci = ChoiceL[i];
					AddGridEntry(ci, i + 1, aHqList);
				}
			}
		}

		private void AddGridEntry(CommodityItem ci, int i, CommodityList aHqList)
		{
			double opacity;
			// Each entry takes two columns, the button at 2i and its label at 2i + 1, so grid
			// index 3 lands in columns 6 and 7.
			int col = i * 2;
			BitmapImage bm = CommodityItem.GetSquareBitmap(ci.NameValue, 40, "commod_" + i.ToString(), out opacity, false, false);
			// A commodity without a square bitmap gets neither a button nor a label.
			if (bm == null)
			{
				return;
			}
			var rt = WpfGameLib.RectCanvas.CreateImageRectangle(bm, "comrt_" + i.ToString(), "comrt_" + i.ToString());

			// This commodity's entry in the HQ list, found by name, supplies the stock amount that
			// colours the button.
			CommodityItem c = aHqList.GetName(ci.NameValue);
			string name = ci.GetHumanNameByKey(Utility.Entries);
			List<string> conJunctL = ci.GetRelatedList();
			var img = BuildRectangleGrid(conJunctL);
			ToolTip tt = Utility.CreateToolTip(18, name + " - goes on: ", System.Windows.Media.Brushes.LightSkyBlue, null, img, 5000);
			rt.ToolTip = tt;

			Brush fc;
			// Background by HQ stock: missing or below 1 is dark grey, 1 to 9 is goldenrod (e.g.
			// 5), and 10 or more is dark green.
			if ((c == null) || (c.AmountValue < 1))
			{
				fc = Brushes.DarkGray;
			}
			else if (c.AmountValue < 10)
			{
				fc = Brushes.Goldenrod;
			}
			else
			{
				fc = Brushes.DarkGreen;
			}

			// put the picture on a button
			var bt = new Button() { Content = rt, Tag = i, Background = fc };
			// The handlers read the grid index back from Tag. A right-click replaces this choice,
			// and a left-button press followed by a move starts a drag.
			bt.Click += ComBt_Click;
			bt.DragLeave += comBt_DragLeave;
			bt.PreviewMouseLeftButtonDown += comBt_PreviewMouseLeftButtonDown;
			bt.PreviewMouseMove += comBt_PreviewMouseMove; // drag the item
			bt.MouseRightButtonUp += ComBt_MouseRightButtonUp;
			bt.MouseRightButtonDown += ComBt_MouseRightButtonDown; // replace the item
			bt.MouseUp += comBt_MouseUp;

			// put the button in the grid
			supplyGr.Children.Add(bt);
			Grid.SetColumn(bt, col);
			Grid.SetColumnSpan(bt, 1);
			Grid.SetRow(bt, 0);
			Grid.SetRowSpan(bt, 1);

			// put the count on a label
			string cnt = "";
			Label lb = new Label() { Height = 80, Width = 100, Content = cnt, FontSize = 24, FontWeight = FontWeights.Bold };
			supplyGr.Children.Add(lb);
			Grid.SetColumn(lb, col + 1);
			Grid.SetColumnSpan(lb, 1);
			Grid.SetRow(lb, 0);
			Grid.SetRowSpan(lb, 1);
		}

		/// <summary>
		/// build one image showing the related items side by side
		/// </summary>
		/// <param name="aList"></param>
		/// <returns></returns>
		private Rectangle BuildRectangleGrid(List<string> aList)
		{
			// Six 82-pixel cells sit at even columns with 3-pixel spacers between them; the grid
			// is 6 * 82 + 18 = 510 pixels wide.
			int w = 82;
			int h = 48;
			int width = (w * 6) + 18;

			var grid = new Grid()
			{
				Height = h,
				Width = width,
				HorizontalAlignment = HorizontalAlignment.Left,
				VerticalAlignment = VerticalAlignment.Top
			};
			grid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(h) });
			grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(w) });
			grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(3) });
			grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(w) });
			grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(3) });
			grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(w) });
			grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(3) });
			grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(w) });
			grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(3) });
			grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(w) });
			grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(3) });
			grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(w) });

			// The grid is drawn through a brush with no stretch or tiling and an absolute viewport
			// equal to the grid's size, so the icons keep their pixel size inside the returned
			// rectangle.
			var br = WpfGameLib.RectCanvas.CreateVisualBrush(grid);

			br.Stretch = Stretch.None;
			br.Viewport = new Rect(0, 0, grid.Width, grid.Height);
			br.ViewportUnits = BrushMappingMode.Absolute;
			br.TileMode = TileMode.None;

			for (int i = 0; i < aList.Count; i++)
			{
				double opacity;
				BitmapImage bm = CommodityItem.GetSquareBitmap(aList[i], 40, "commod_" + i.ToString(), out opacity, false, false);
				// Only the first six related items (indices 0 to 5) are placed, item i in column
				// 2i to skip the spacers; an item without a bitmap leaves its cell empty.
				if ((bm != null) && (i <= 5))
				{
					var rt = WpfGameLib.RectCanvas.CreateImageRectangle(bm, "comrt2_" + i.ToString(), "comrt2_" + i.ToString());

					// put the picture in the grid
					grid.Children.Add(rt);
					Grid.SetColumn(rt, i * 2);
					Grid.SetColumnSpan(rt, 1);
					Grid.SetRow(rt, 0);
					Grid.SetRowSpan(rt, 1);
				}
			}

			string tag = "bmapname_1";
			string name = "bmaptag_1";
			return WpfGameLib.RectCanvas.CreateImageRectangle(br, (int)grid.Width, (int)grid.Height, name, tag);

		}

		private void AddExpGridEntry(int i)
		{
			// Fill passes 9, so this button goes in column 18 and the experience count in column
			// 19.
			int col = i * 2;

			var bm = new BitmapImage(new Uri("pack://application:,,,/Images/expUp.png"));
			if (bm == null)
			{
				return;
			}
			var rt = WpfGameLib.RectCanvas.CreateImageRectangle(bm, "expuprt_" + i.ToString(), "expuprt_" + i.ToString());

			// put the picture on a button
			var bt = new Button() { Content = rt, Tag = i };
			bt.Click += ComBt_Click;
			bt.DragLeave += comBt_DragLeave;
			bt.PreviewMouseLeftButtonDown += comBt_PreviewMouseLeftButtonDown;
			bt.PreviewMouseMove += comBt_PreviewMouseMove; // drag the item
			bt.MouseRightButtonUp += ComBt_MouseRightButtonUp;
			bt.MouseRightButtonDown += ComBt_MouseRightButtonDown; // replace the item
			bt.MouseUp += comBt_MouseUp;
			// Only this button and the swap button accept drops; the other handlers also let the
			// experience entry be clicked, right-clicked or dragged.
			bt.Drop += expupImg_OnDrop;
			bt.AllowDrop = true;

			// put the count on a label
			string cnt = Utility.ExperienceLevel.ToString();
			Label lb = new Label() { Height = 80, Width = 100, Content = cnt, FontSize = 24, FontWeight = FontWeights.Bold };
			supplyGr.Children.Add(lb);
			Grid.SetColumn(lb, col + 1);
			Grid.SetColumnSpan(lb, 1);
			Grid.SetRow(lb, 0);
			Grid.SetRowSpan(lb, 1);

			// Below experience 1 both are hidden rather than collapsed, so they still take up
			// their layout space.
			if (Utility.ExperienceLevel < 1)
			{
				bt.Visibility = Visibility.Hidden;
				lb.Visibility = Visibility.Hidden;
			}
			else
			{
				bt.Visibility = Visibility.Visible;
				lb.Visibility = Visibility.Visible;
			}

			// put the button in the grid
			supplyGr.Children.Add(bt);
			Grid.SetColumn(bt, col);
			Grid.SetColumnSpan(bt, 1);
			Grid.SetRow(bt, 0);
			Grid.SetRowSpan(bt, 1);
		}

		private void expupImg_OnDrop(object sender, DragEventArgs e)
		{
			WpfGameLib.WglUtility.Arg1ExceptionLogging(OnExpUpAction, e, "expupImg_OnDrop", "Experience Upgrade");
		}

		private void OnExpUpAction(object arg1)
		{
			DragEventArgs e = arg1 as DragEventArgs;
			if (e == null)
			{
				return;
			}

			if (e.Data.GetDataPresent("myFormat"))
			{
				// Idx is the dragged button's grid index, so subtracting one gives the ChoiceL
				// slot to replace; dragging the experience button itself targets slot 8.
				var ciSa = e.Data.GetData("myFormat") as CiIdx;
				List<string> chosen = Utility.Work.CurrentTechL.GetChosenTechs(false);
				ReplaceSupply(ciSa.Idx - 1, Utility.Work.SupplyCl, chosen);
				Fill(Utility.Work.SupplyCl, Utility.Work.CurrentTechL);
				// Unlike a right-click replacement, a drop here runs the end-of-turn callback.
				mEndTurnActions?.Invoke();
			}
		}

		private void AddSwapGridEntry(int i)
		{
			int col = i * 2;

			var bm = new BitmapImage(new Uri("pack://application:,,,/Images/swapb.png"));
			if (bm == null)
			{
				return;
			}
			var rt = WpfGameLib.RectCanvas.CreateImageRectangle(bm, "swaprt_" + i.ToString(), "swaprt_" + i.ToString());

			// put the picture on a button
			var bt = new Button() { Content = rt, Tag = i };
			// The swap button has only a drop handler and no label, so it cannot be dragged, and
			// clicking it does not set CurIdx.
			bt.Drop += swapImg_OnDrop;
			bt.AllowDrop = true;

			// put the button in the grid
			supplyGr.Children.Add(bt);
			Grid.SetColumn(bt, col);
			Grid.SetColumnSpan(bt, 1);
			Grid.SetRow(bt, 0);
			Grid.SetRowSpan(bt, 1);
		}

		private void swapImg_OnDrop(object sender, DragEventArgs e)
		{
			WpfGameLib.WglUtility.Arg1ExceptionLogging(OnSwapDropAction, e, "swapImg_OnDrop", "Item dropped");
		}

		private void OnSwapDropAction(object arg1)
		{
			DragEventArgs e = arg1 as DragEventArgs;
			if (e == null)
			{
				return;
			}

			if (e.Data.GetDataPresent("myFormat"))
			{
				// The dropped item does not steer the result: every choice is rebuilt from
				// GetChosenTechs(true) and redrawn.
				e.Data.GetData("myFormat");
				List<string> regular = Utility.Work.CurrentTechL.GetChosenTechs(true);
				FillChoices(Utility.Work.SupplyCl, regular);
				Fill(Utility.Work.SupplyCl, Utility.Work.CurrentTechL);
				mEndTurnActions?.Invoke();
			}
		}

		/// <summary>
		/// replace a single choice
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void ComBt_MouseRightButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			DateTime sd = DateTime.Now;
			Button bt = sender as Button;
			if (bt == null)
			{
				return;
			}

			int? sa = bt.Tag as int?;
			if (!sa.HasValue)
			{
				return;
			}
			// A right-click on grid index n replaces ChoiceL[n - 1] with the first chosen tech not
			// already shown, then redraws. It plays a sound but does not run the end-of-turn
			// callback.
			CurIdx = sa.Value;

			List<string> chosen = Utility.Work.CurrentTechL.GetChosenTechs(false);
			ReplaceSupply(CurIdx - 1, Utility.Work.SupplyCl, chosen);

			Fill(Utility.Work.SupplyCl, Utility.Work.CurrentTechL);
			Utility.SoundManager.StartSound(Utility.SOUND_CHOP);
			Utility.LogTime("SupplyUc.ComBt_MouseRightButtonDown", sd);
		}

		private void ComBt_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
		{
		}

		/// <summary>
		/// Mouse position when the left button went down on a choice or experience button. It is
		/// cleared on mouse up, and moves are ignored while it is null.
		/// </summary>
		private Point? startPoint;

		private void comBt_MouseUp(object sender, MouseButtonEventArgs e)
		{
			logger.Info("MainWindowSupt.comBt_MouseUp");
			startPoint = null;
		}

		private void comBt_PreviewMouseMove(object sender, MouseEventArgs e)
		{
			if (startPoint == null)
			{
				return;
			}

			DateTime sd = DateTime.Now;
			Point curPoint = e.GetPosition(null);
			Vector diff = startPoint.Value - curPoint;

			// A drag starts only while the left button is held and the pointer has moved beyond
			// the system minimum drag distance on either axis since the press.
			if ((e.LeftButton == MouseButtonState.Pressed) &&
				((Math.Abs(diff.X) > SystemParameters.MinimumHorizontalDragDistance) ||
				(Math.Abs(diff.Y) > SystemParameters.MinimumVerticalDragDistance))
				)
			{
				var button = sender as Button;
				int? dragIdx = button.Tag as int?;

				if (!dragIdx.HasValue)
				{
					Utility.DragIdx = null;
				}
				else if (dragIdx != Utility.DragIdx)
				{
					// Utility.DragIdx records the index being dragged. A qualifying move on the
					// same index again clears it instead of starting a second drag, so the move
					// after that can start one.
					Utility.DragIdx = dragIdx;

					CommodityItem c;
					// Grid index 9 is the experience button, which has no ChoiceL entry, so a new
					// Experience commodity is sent as the payload.
					if (dragIdx != 9)
					{
						c = ChoiceL[dragIdx.Value - 1];
					}
					else
					{
						c = new CommodityItem("Experience", 1, 1, 1, 1, "Experience");
					}
					var sa = new CiIdx() { Ci = c, Idx = dragIdx.Value };
					DataObject da = new DataObject("myFormat", sa);
					// DoDragDrop blocks until the drop completes or is cancelled, so the time
					// logged next covers the whole drag.
					DragDrop.DoDragDrop(button, da, DragDropEffects.Move);

					Utility.LogTime("SupplyUc.comBt_PreviewMouseMove: DoDragDrop", sd);
				}
				else
				{
					Utility.DragIdx = null;
				}
			}

			Utility.LogTime("SupplyUc.comBt_PreviewMouseMove", sd);
		}

		public CommodityItem GetItem( string aName)
		{
			// Returns the first current choice with that name, or null if none matches.
			CommodityItem found = ChoiceL.Find(x => x.NameValue == aName);
			return found;
		}

		private void comBt_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			startPoint = e.GetPosition(null);
		}

		private void comBt_DragLeave(object sender, DragEventArgs e)
		{
		}

		private void ComBt_Click(object sender, RoutedEventArgs e)
		{
			DateTime sd = DateTime.Now;
			Button bt = sender as Button;
			if (bt == null)
			{
				return;
			}

			int? sa = bt.Tag as int?;
			if (!sa.HasValue)
			{
				return;
			}
			// A left click only records the grid index; it does not change the choices.
			CurIdx = sa.Value;
			Utility.LogTime("SupplyUc.ComBt_Click", sd);
		}
	}

}
