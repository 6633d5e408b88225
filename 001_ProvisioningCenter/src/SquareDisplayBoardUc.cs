using System.Windows.Controls;

namespace ProvisioningCenter
{
    // skeleton, to be written
    public class SquareDisplayBoardUc : UserControl
    {
        public enum ScrollType { UP, DOWN, LEFT, RIGHT, UP_LEFT1, UP_LEFT2, UP_RIGHT1, UP_RIGHT2, DOWN_LEFT1, DOWN_LEFT2, DOWN_RIGHT1, DOWN_RIGHT2, UP_LEFT_DOUBLE, UP_RIGHT_DOUBLE, DOWN_LEFT_DOUBLE, DOWN_RIGHT_DOUBLE }
    }
}
