/*
 * Shows a date, the production grid and a running available count, and keeps that count in step
 * with tile clicks. Plus takes one from mAvailable, minus gives one back and adds one to mDropped,
 * and both counts are then pushed to every tile.
 */
#region Using Directives

using System.Windows;
using System.Windows.Controls;

#endregion //Using Directives

namespace ProvisioningCenter
{
    /// <summary>
    /// Interaction logic for ProdWindow.xaml
    /// </summary>
    public partial class ProdWindow
        :
        Window
    {
        /// <summary>
        /// Both start at 0 and change only in the click handlers; one plus then one minus takes
        /// mAvailable from 0 to -1 and back to 0, leaving mDropped at 1.
        /// </summary>
        int mAvailable;
        int mDropped;

        public ProdWindow()
        {
            InitializeComponent();
        }

        public
        ProdWindow(string aDate, ProvisioningLib.CommodityList aProductions, ProvisioningLib.CommodityList aSupply)
        {
            InitializeComponent();
            this.prodUc.OnPlusClicked += ProdUc_OnPlusClicked;
            this.prodUc.OnMinusClicked += ProdUc_OnMinusClicked;
            this.dateLbl.Content = aDate;

            // This must come before SetAllPlusesMinuses, which reaches only tiles already in the
            // grid.
            this.prodUc.LoadGrid(aProductions, aSupply);
            this.availLbl.Content = this.mAvailable.ToString();
            SetAllPlusesMinuses();
        }

        private void ProdUc_OnPlusClicked(object sender, SelectEventArgs e)
        {
            // The tile comes from the event args because the sender is the grid control; anything
            // else is ignored.
            factoryUc currSel = e.SelectedObject as factoryUc;
            if(currSel == null) { return; }

            string name = currSel.Name;
            string content = currSel.nameLbl.Content.ToString();
            currSel.AdjustAmt(1);
            this.mAvailable -= 1;
            this.availLbl.Content = mAvailable.ToString();
            SetAllPlusesMinuses();
        }

        private void ProdUc_OnMinusClicked(object sender, SelectEventArgs e)
        {
            factoryUc currSel = e.SelectedObject as factoryUc;
            if (currSel == null) { return; }

            string name = currSel.Name;
            string content = currSel.nameLbl.Content.ToString();
            currSel.AdjustAmt(-1);
            this.mDropped++;
            this.mAvailable++;
            this.availLbl.Content = mAvailable.ToString();
            SetAllPlusesMinuses();
        }

        private
        void    SetAllPlusesMinuses()
        {
            this.prodUc.SetAllPluses(mAvailable);
            this.prodUc.SetAllMinuses(mDropped);
        }
    }
}
