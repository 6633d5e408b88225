using System;
using System.Windows;
using System.Windows.Controls;
using WpfGameLib;

namespace ProvisioningCenter
{
    /// <summary>
    /// The title overlay of MainWindow: one button per scenario NewGame knows. A click hands the
    /// button's Tag, the scenario name, to the action given to Init.
    /// </summary>
    public partial class GameSelector : UserControl
    {
        private Action<object> mGameAction;

        public GameSelector()
        {
            InitializeComponent();
        }

        public void Init(Action<object> aGameAction)
        {
            mGameAction = aGameAction;
        } // End of Init

        private void scenarioBtn_Click(object sender, RoutedEventArgs e)
        {
            WglUtility.Arg1ExceptionLogging(mGameAction, ((Button)sender).Tag, "scenarioBtn_Click", "game start");
        } // End of scenarioBtn_Click
    }
}
