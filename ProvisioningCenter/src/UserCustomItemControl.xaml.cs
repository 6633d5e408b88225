/*
 * A list-item control shows a title, a description and a checkbox for one record keyed by a
 * numeric Id. Mouse-up on the title or the ID label raises OnSelectionChange, with the control
 * itself as sender. SetSelected swaps the background between the brush captured at construction
 * and the given selection brush, and keeps Selected in step. Only the five-argument constructor
 * captures these brushes and wires the click handlers.
 */
using ProvisioningLib;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;

using NLog;

namespace ProvisioningCenter
{
    public partial class UserCustomItemControl : System.Windows.Controls.UserControl
    {
        public bool IsChecked
        {
            // GetValueOrDefault turns an indeterminate (null) checkbox state into false.
            get { return this.checkBox1.IsChecked.GetValueOrDefault(); }
        }

        //for logging purpose.
        public NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();

        protected System.Windows.Media.Brush mUnselectedBackground;
        protected System.Windows.Media.Brush mSelectedBackground;

        public bool Selected { get; set; }

        public long Id { get; set; }

        public delegate void SelectionEventHandler(object sender, EventArgs e);
        public event SelectionEventHandler OnSelectionChange;

        public UserCustomItemControl()
        {
            this.InitializeComponent();
        }

        public UserCustomItemControl(long aId, string aTitle, string aDesc, bool aIsChecked, System.Windows.Media.Brush aSelectedBrush)
        {
            InitializeComponent();
            // Keeps the background left by InitializeComponent so that SetSelected(false) can
            // restore it later.
            mUnselectedBackground = this.Background;
            mSelectedBackground = aSelectedBrush;
            Id = aId;
            Selected = false;

            this.userIdLbl.MouseUp += UserCustomItemControl_Click;
            this.titleLbl.MouseUp += UserCustomItemControl_Click;

            this.userIdLbl.Content = "ID " + aId.ToString();
            this.userIdLbl.Visibility = Visibility.Hidden;
            this.titleLbl.Content = aTitle;
            this.descLbl.Content = aDesc;
            this.checkBox1.IsChecked = aIsChecked;
        }

        public override string ToString()
        {
            return "Id>" + Id.ToString() + ", Selected=" + Selected.ToString();
        }

        private void UserCustomItemControl_Click(object sender, EventArgs e)
        {
            // Passes this instead of the clicked label, so subscribers always receive the item
            // control.
            Caller_Click(this);
        }

        public void Caller_Click(object sender)
        {
            // The event is invoked without a null check, so a handler must be attached before any
            // click reaches here.
            OnSelectionChange(sender, EventArgs.Empty);
        }

        public void SetSelected(bool aSet)
        {
            if (aSet)
            {
                this.Background = mSelectedBackground;
                this.Selected = true;
            }
            else
            {
                this.Background = mUnselectedBackground;
                this.Selected = false;
            }
        }
    }
}
