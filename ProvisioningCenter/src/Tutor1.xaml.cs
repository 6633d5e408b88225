using System.Windows;

namespace ProvisioningCenter
{
    /// <summary>
    /// Interaction logic for Tutor1.xaml: the tutorial shown when a game starts in 1936.
    /// </summary>
    public partial class Tutor1 : Window
    {
        public Tutor1()
        {
            InitializeComponent();
        }
    }
}
