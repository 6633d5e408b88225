/*
 * Hosts a user control whose constructors only load its XAML layout. SetAmount assigns the given
 * text as the control's tooltip.
 */
using System.Windows;
using System.Windows.Controls;

namespace ProvisioningCenter
{
    /// <summary>
    /// Interaction logic for FrontlineUc.xaml
    /// </summary>
    public partial class FrontlineUc : UserControl
    {
        public FrontlineUc()
        {
            InitializeComponent();
        }

        public FrontlineUc(Image aImage, string aAmount)
        {
            InitializeComponent();
        }

        //-----------------------------
        // public functions

        public void SetIcon(string aImageRelPath)
        {
            var uri = "pack://application:,,,/" + aImageRelPath;
        }

        public void SetAmount(string aAmount, string aToolTip)
        {
            this.ToolTip = aToolTip;
        }
    }
}
