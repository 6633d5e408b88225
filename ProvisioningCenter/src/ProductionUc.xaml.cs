/*
 * Builds a 4 by 4 grid of commodity tiles from a production list and a supply list, and relays
 * each tile's plus and minus clicks outward. LoadGrid merges and sorts the names from both lists
 * and looks up each name's cell in a shared location table. It then adds one factoryUc per name,
 * using the supplied amount as the produced count. SetAllPluses and SetAllMinuses act only on
 * those tiles, so LoadGrid must run first.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

#endregion //Using Directives

namespace ProvisioningCenter {
    /// <summary>
    /// Interaction logic for ProductionUc.xaml
    /// </summary>
    public partial class ProductionUc:UserControl {
        /// <summary>
        /// Signature shared by both relayed events; the sender is this control and the args come
        /// unchanged from the clicked tile.
        /// </summary>
        public delegate void PPlusHandler(object sender, SelectEventArgs e);

        //###########################################################################
        //
        //                      Event Handlers
        //
        //#############################################################################
        public
        event PPlusHandler  OnPlusClicked;
        
        public
        event PPlusHandler  OnMinusClicked;
        
        public
        ProductionUc()
        {
            this.InitializeComponent();
        }

        //###########################################################################
        //
        //                      LoadGrid
        //
        //###########################################################################
        internal
        void    LoadGrid(
            ProvisioningLib.CommodityList aProductions, 
            ProvisioningLib.CommodityList aSupply
            )
        {
            int maxRows = 4, maxCols = 4;
            int row = 0, col = 0;

            //need to find the full set of options.
            List<String> names = new List<string>();
            // Production names go in first, then any supply names not yet seen, so each name
            // appears once even if it is in both lists.
            foreach (var production in aProductions)
            {
                if (!names.Contains(production.NameValue))
                {
                    names.Add(production.NameValue);
                }
            }

            foreach (var prod in aSupply)
            {
                if (!names.Contains(prod.NameValue))
                {
                    names.Add(prod.NameValue);
                }
            }
            // Sorting makes tile order independent of list order.
            names.Sort();

            // Clearing first lets LoadGrid run again without leaving the previous tiles in the
            // grid.
            this.mainGrid.Children.Clear();

            foreach (var name in names)
            {                //find where to put it
                // The cell is the first Utility.Entries item whose Key equals the name exactly.
                ProvisioningLib.CommodityItem.RowColumnCommodityLocation location = 
                    ProvisioningLib.Utility.Entries.Find(x=>x.Key == name);
               
               // A name with no table entry is placed at row 3, column 0, so several such names
               // share that cell.
               if (location == null)
                {
                    row = 3;
                    col = 0;
                }
                else
                {
                    row = location.Row;
                    col = location.Col;
                }


                double opacity;
                System.Windows.Media.Imaging.BitmapImage img = 
                    ProvisioningLib.CommodityItem.GetSquareBitmap(
                        name, 40, name +row.ToString(), out opacity, false,false );
                

                // A name found only in supply gives a null prod, which is passed to the tile as
                // is; a name missing from supply gives a produced count of 0.
                ProvisioningLib.CommodityItem prod = aProductions.GetName(name);
                ProvisioningLib.CommodityItem supply = aSupply.GetName(name);
                int produced = 0;
                if (supply != null){ produced = supply.AmountValue; }

                // The element name records the cell; for example, row 1 and column 2 give fac1_2.
                factoryUc puc = new factoryUc(name, prod, produced, img)
                {
                    Name = "fac" + row.ToString() +"_" + col.ToString(),
                    HorizontalAlignment =  HorizontalAlignment.Center,
                    HorizontalContentAlignment = HorizontalAlignment.Center,
                    VerticalAlignment = VerticalAlignment.Center,
                    VerticalContentAlignment = VerticalAlignment.Center,
                    Width = 260,
                    Height = 260,
                };

                // Routing each tile's clicks through this control lets a listener subscribe once
                // here instead of to every tile.
                puc.OnPlusClicked += Puc_OnPlusClicked;
                puc.OnMinusClicked += Puc_OnMinusClicked;
                this.mainGrid.Children.Add(puc);
                Grid.SetRow(puc, row);
                Grid.SetColumn(puc, col);

                // Row and col are overwritten at the top of the next pass, so this advance and the
                // wrap below never move a tile.
                col++;

                if (col >= maxCols)
                {
                    col = 0;
                    row++;
                    // Past the last of the 4 rows the counter wraps to the first row, so a tile in
                    // the last cell does not stop the names after it from getting their tiles.
                    if (row >= maxRows)
                    {
                        row = 0;
                    }
                }
            }
        }

        private void Puc_OnMinusClicked(object sender, SelectEventArgs e)
        {
            // With no subscriber the click does nothing; this control replaces the tile as sender.
            OnMinusClicked?.Invoke(this, e);
        }

        private void Puc_OnPlusClicked(object sender, SelectEventArgs e)
        {
            OnPlusClicked?.Invoke(this, e);
        }

        internal
        void    SetAllPluses(int aAvailable)
        {
            // Children that are not factoryUc are skipped, so only tiles built by LoadGrid get the
            // available count.
            foreach (object child in mainGrid.Children)
            {
                factoryUc puc = child as factoryUc;
                if (puc == null) { continue; }
                puc.SetPlus(aAvailable);
            }
        }

        internal
        void    SetAllMinuses(int aDropped)
        {
            foreach (object child in mainGrid.Children)
            {
                factoryUc puc = child as factoryUc;
                if (puc == null) { continue; }
                puc.SetMinus(aDropped);
            }
        }
    }
}
