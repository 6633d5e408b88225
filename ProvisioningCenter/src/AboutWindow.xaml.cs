using System.Windows;

namespace ProvisioningCenter
{
    /// <summary>
    /// Interaction logic for AboutWindow.xaml: shows the program's name; OK closes it.
    /// </summary>
    public partial class AboutWindow : Window
    {
        public AboutWindow()
        {
            InitializeComponent();
        }
    }
}
