/*
 * A WPF user control that shows a list box of UserCustomItemControl items and keeps one item
 * marked as selected. Add creates each item and subscribes it to SelectionChange. When an item
 * raises its selection event, the previously selected item is cleared, the sender is marked, and
 * OnListSelectionChange is raised with that item. The indexer and GetById look items up and return
 * null when nothing matches.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using NLog;

namespace ProvisioningCenter
{
    /// <summary>
    /// Interaction logic for CustomListBoxControl.xaml
    /// </summary>
    public partial class CustomListBoxControl : UserControl
    {
        public Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Custom event argument classes
        /// </summary>
        public class CustomListItemEventArgs : EventArgs
        {
            public UserCustomItemControl Lci { get; set; }
        }

        /// <summary>
        /// Custom event handler prototypes
        /// </summary>
        public delegate void ListSelectionEventHandler(object sender, CustomListItemEventArgs e);
        public event ListSelectionEventHandler OnListSelectionChange;

        /// <summary>
        /// Null until the first item reports a selection, so the first change has nothing to clear.
        /// </summary>
        private UserCustomItemControl mLastSelected;

        public UserCustomItemControl this[int index]
        {
            get
            {
                // An out-of-range index returns null instead of throwing.
                if (index < 0 || index >= listBox.Items.Count)
                    return null;
                return listBox.Items[index] as UserCustomItemControl;
            }
        }

        public CustomListBoxControl()
        {
            InitializeComponent();
       }

        private void SelectionChange(object sender, EventArgs e)
        {
            if (mLastSelected != null)
                mLastSelected.SetSelected(false);

            // The handler is subscribed only in Add, so the sender is expected to be one of the
            // added items.
            mLastSelected = ((UserCustomItemControl)sender);
            mLastSelected.SetSelected(true);

            CustomListItemEventArgs lEvent = new CustomListItemEventArgs();
            lEvent.Lci = mLastSelected;
            OnListSelectionChange(this, lEvent);
        }

        internal void Add(long aId, string aTitle, string aDesc)
        {
            UserCustomItemControl lItem = new UserCustomItemControl(aId, aTitle, aDesc, false, Brushes.Gray);
            lItem.Width = 460;
            lItem.OnSelectionChange += SelectionChange;
            listBox.Items.Add(lItem);
        }

        public UserCustomItemControl GetById(int aId)
        {
            // This is a linear scan in list order, and the first item with a matching Id wins.
            // Entries that are not UserCustomItemControl are skipped.
            foreach (var item in listBox.Items)
            {
                UserCustomItemControl lItem = item as UserCustomItemControl;
                if (lItem != null)
                {
                    if (lItem.Id == aId)
                        return lItem;
                }
            }
            return null;
        }
    }
}
