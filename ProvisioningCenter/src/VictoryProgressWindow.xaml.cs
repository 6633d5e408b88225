/*
 * On construction, this window centers itself on screen and fills a list box from the shared
 * Utility.Work.VictoryProgressL list: first a header row, then one formatted line per entry.
 */
using ProvisioningLib;

using System.Windows;
using System.Windows.Controls;

namespace ProvisioningCenter
{
    public partial class VictoryProgressWindow : Window
    {


        //Constructor
        public VictoryProgressWindow()
        {
            InitializeComponent();
            this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            FillProgressLb(Utility.Work.VictoryProgressL);
        }

        private void FillProgressLb(VictoryProgressList victoryProgressL)
        {
            // Clearing first means a repeated fill does not duplicate the header or the entries.
            this.progressLb.Items.Clear();

            progressLb.Items.Add(VictoryProgressItem.FillHeader());
            foreach (VictoryProgressItem item in victoryProgressL)
            {
                progressLb.Items.Add(item.FillLine());
            }
        }

    }
}
