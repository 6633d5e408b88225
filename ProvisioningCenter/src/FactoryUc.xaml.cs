/*
 * Shows one commodity row with its name and per-unit cost, its production count, the supply
 * available and an image. The plus and minus buttons only raise events carrying this control. The
 * handler then calls AdjustAmt, SetPlus and SetMinus to change the count and the button states.
 * AdjustAmt writes the new count back into the shared CommodityItem.
 */
using ProvisioningLib;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace ProvisioningCenter
{
    /// <summary>
    /// Interaction logic for FactoryUc.xaml
    /// </summary>
    public partial class factoryUc : UserControl
    {
        //---------------------------------------------
        // property

        ProvisioningLib.CommodityItem ProdI;

        int SupplyAvailable { get; set; }
        /// <summary>
        /// Starts from the item's Production, and AdjustAmt then changes both together, so the
        /// label and the item stay in step.
        /// </summary>
        int FacAvailable { get; set; }

        //---------------------------------------------
        // event

        public delegate void PlusHandler(object sender, SelectEventArgs e);
        public event PlusHandler OnPlusClicked;

        public event PlusHandler OnMinusClicked;

        //---------------------------------------------
        // constructor

        public factoryUc()
        {
            InitializeComponent();
        }

        public factoryUc(string aName, ProvisioningLib.CommodityItem aProdI, int aSupplyAvailable, BitmapImage aImage)
        {
            InitializeComponent();
            ProdI = aProdI;

            // A null item shows cost and production as 0, for example "Name (0 ea)", but AdjustAmt
            // later expects a non-null item.
            int cost = ProdI?.Cost ?? 0;
            int production = ProdI?.Production ?? 0;
            nameLbl.Content = CommodityItem.ToItemName(aName) + " (" + cost.ToString() + " ea)";
            FacAvailable = production;
            facCountLbl.Content = FacAvailable;

            SupplyAvailable = aSupplyAvailable;
            availLbl.Content = aSupplyAvailable.ToString() + " Available";

            unitImg.Source = aImage;
        }

        //---------------------------------------------
        // user function

        internal void SetPlus(int aAvailable)
        {
            // The caller passes the remaining count, and plus is enabled only while that count is
            // above zero.
            upBtn.IsEnabled = (aAvailable > 0);
        }

        internal void AdjustAmt(int aAmt)
        {
            // aAmt may be negative: with 3 produced, AdjustAmt(-1) gives 2, shows it and stores it
            // as the item's Production.
            FacAvailable += aAmt;
            facCountLbl.Content = FacAvailable;
            ProdI.Production = FacAvailable;
        }

        internal void SetMinus(int aDropped)
        {
            // Minus is enabled only when at least one unit is produced and aDropped is exactly
            // zero.
            downBtn.IsEnabled = (FacAvailable > 0) && (aDropped == 0);
        }

        //---------------------------------------------
        // handler

        private void upBtn_Click(object sender, RoutedEventArgs e)
        {
            // The args carry this control so the handler knows which row to adjust.
            OnPlusClicked?.Invoke(this, new SelectEventArgs(this));
        }

        private void downBtn_Click(object sender, RoutedEventArgs e)
        {
            OnMinusClicked?.Invoke(this, new SelectEventArgs(this));
        }
    }
}
