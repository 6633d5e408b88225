using System.Windows;
using ProvisioningCenter;
using ProvisioningLib;
using CommonLib;

namespace ProvisioningCenter {
  /// <summary>
  /// Interaction logic for MainWindow.xaml
  /// </summary>
  public partial class MainWindow : Window {
  } // End of class MainWindow
}
