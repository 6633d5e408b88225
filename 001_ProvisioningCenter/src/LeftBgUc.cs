using System.Windows.Controls;

namespace ProvisioningCenter
{
    // skeleton, to be written
    public class LeftBgUc : UserControl
    {
    }
}
