using System.Windows;

namespace ProvisioningCenter
{
    /// <summary>
    /// Interaction logic for Tutor2.xaml: the tutorial shown when a game starts in 1937.
    /// </summary>
    public partial class Tutor2 : Window
    {
        public Tutor2()
        {
            InitializeComponent();
        }
    }
}
