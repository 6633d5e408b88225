/*
 * Shows the player's chosen game attributes in two list boxes: advantages in dark green in advLb
 * and disadvantages in dark red in disLb, each with its description as a tooltip. The constructor
 * centres the window and fills both lists.
 */
using ProvisioningLib;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ProvisioningCenter
{
	/// <summary>
	/// Interaction logic for AttributesWindow.xaml
	/// </summary>
	public partial class AttributesWindow : Window
	{
		public AttributesWindow()
		{
			InitializeComponent();
			this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
			Load();
		}

		public void Load()
		{
			// Clearing first lets Load be called again to refresh without duplicating entries.
			advLb.Items.Clear();
			disLb.Items.Clear();
			foreach (GameAttributeComplexItem tl in Utility.Work.Gacl.TheListValue)
			{
				foreach (GameAttributeItem ti in tl.AttributesValue)
				{
					if (ti.IsChosenValue)
					{
						if (ti.IsAdvantageValue)
						{
							var li = new ListBoxItem() { Content = ti.ShortNameValue, FontSize = 24, Foreground = Brushes.DarkGreen };
							li.ToolTip = ti.DescriptionValue;
							advLb.Items.Add(li);
						}
						else
						{
							var li = new ListBoxItem() { Content = ti.ShortNameValue, FontSize = 24, Foreground = Brushes.DarkRed };
							li.ToolTip = ti.DescriptionValue;
							disLb.Items.Add(li);
						}
					}
				}
			}
		}
	}
}
