using System.Windows;

namespace ProvisioningCenter
{
    /// <summary>
    /// Interaction logic for App.xaml: the program starts by opening MainWindow.
    /// </summary>
    public partial class App : Application
    {
    }
}
