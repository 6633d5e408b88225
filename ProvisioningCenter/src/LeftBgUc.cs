using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using ProvisioningLib;

namespace ProvisioningCenter
{
    /// <summary>
    /// A side's panel beside the battle grid (BattleGrid leftBg for the player, rightBg for the
    /// enemy): the battle's title lines, the side's bonuses and the player's chosen attributes.
    /// </summary>
    public class LeftBgUc : UserControl
    {
        private readonly TextBlock titleTb = new TextBlock() { FontSize = 28, FontWeight = FontWeights.Bold, TextWrapping = TextWrapping.Wrap };
        private readonly TextBlock effectTb = new TextBlock() { FontSize = 22, TextWrapping = TextWrapping.Wrap };
        private readonly TextBlock exchangeTb = new TextBlock() { FontSize = 18, TextWrapping = TextWrapping.Wrap, Foreground = Brushes.DarkBlue,
            Text = "Drag one of your units onto another to exchange them: one exchange a round.", Visibility = Visibility.Collapsed };
        private readonly ListBox bonusLb = new ListBox();
        private readonly Label attrLbl = new Label() { Content = "Attributes", FontSize = 24, FontWeight = FontWeights.Bold, Visibility = Visibility.Collapsed };
        private readonly ListBox attrLb = new ListBox() { Visibility = Visibility.Collapsed };
        private bool mIsFriendly;
        private Func<bool> mIsExchangeAvailable;

        public LeftBgUc()
        {
            Grid grid = new Grid() { Margin = new Thickness(8) };
            UIElement[] parts = { titleTb, effectTb, exchangeTb,
                new Label() { Content = "Bonuses", FontSize = 24, FontWeight = FontWeights.Bold }, bonusLb, attrLbl, attrLb };
            for (int i = 0; i < parts.Length; i++)
            {
                // the two lists share the height left over
                bool isList = parts[i] is ListBox;
                grid.RowDefinitions.Add(new RowDefinition() { Height = isList ? new GridLength(1, GridUnitType.Star) : GridLength.Auto });
                Grid.SetRow(parts[i], i);
                grid.Children.Add(parts[i]);
            }
            Content = grid;
        }

        /// <summary>
        /// aTitle and aEffect are the title lines (the year, scenario and side; the scenario's
        /// effect, none when empty). The player's side (aIsFriendly) also says when
        /// aIsExchangeAvailable allows exchanging units.
        /// </summary>
        public void Init(string aTitle, string aEffect, bool aIsFriendly, Func<bool> aIsExchangeAvailable)
        {
            mIsFriendly = aIsFriendly;
            mIsExchangeAvailable = aIsExchangeAvailable;
            titleTb.Text = aTitle;
            titleTb.Foreground = aIsFriendly ? Brushes.DarkGreen : Brushes.DarkRed;
            effectTb.Text = aEffect;
            effectTb.Visibility = string.IsNullOrEmpty(aEffect) ? Visibility.Collapsed : Visibility.Visible;
            ShowExchange();
        }

        /// <summary>
        /// Lists the bonuses (BonusItem.LoadBonusList: name, with the description as tooltip).
        /// BattleGrid calls this whenever the armies are redrawn, so the exchange line follows too.
        /// </summary>
        public void LoadBonusList(List<BonusItem> aBonuses)
        {
            bonusLb.Items.Clear();
            foreach (ListBoxItem item in BonusItem.LoadBonusList(aBonuses))
            {
                bonusLb.Items.Add(item);
            }
            ShowExchange();
        }

        /// <summary>
        /// Lists the chosen attributes as AttributesWindow does: advantages green, disadvantages
        /// red, the description as tooltip. The heading and list show only when there are some.
        /// </summary>
        public void LoadGaclList(GameAttributeComplexList aGacl)
        {
            attrLb.Items.Clear();
            foreach (GameAttributeComplexItem gaci in aGacl.TheListValue)
            {
                foreach (GameAttributeItem gai in gaci.AttributesValue.TheListValue)
                {
                    if (gai.IsChosenValue)
                    {
                        attrLb.Items.Add(new ListBoxItem() { Content = gai.ShortNameValue, ToolTip = gai.DescriptionValue, FontSize = 24,
                            Foreground = gai.IsAdvantageValue ? Brushes.DarkGreen : Brushes.DarkRed });
                    }
                }
            }
            Visibility shown = (attrLb.Items.Count > 0) ? Visibility.Visible : Visibility.Collapsed;
            attrLbl.Visibility = shown;
            attrLb.Visibility = shown;
        }

        private void ShowExchange()
        {
            bool canExchange = mIsFriendly && mIsExchangeAvailable != null && mIsExchangeAvailable();
            exchangeTb.Visibility = canExchange ? Visibility.Visible : Visibility.Collapsed;
        }
    }
}
