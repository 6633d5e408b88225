using System.Windows;
using ProvisioningCenter;

namespace ProvisioningCenter {
  /// <summary>
  /// Interaction logic for MainWindow.xaml
  /// </summary>
  public partial class MainWindow : Window {  
  } // End of MainWindow methods (XAML is the same)
} // End of namespace
