using System.Windows.Controls;

namespace ProvisioningCenter
{
    // skeleton, to be written
    public class FieldArmyUc : UserControl
    {
        public enum LayoutDirection { TOP_DOWN, BOTTOM_UP }
    }
}
