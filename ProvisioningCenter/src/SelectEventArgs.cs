using System;

namespace ProvisioningCenter
{
    /// <summary>
    /// Carries what a control's event is about: the control itself, a board point, a scroll
    /// direction or a wheel delta.
    /// </summary>
    public class SelectEventArgs : EventArgs
    {
        public object SelectedObject { get; }

        public SelectEventArgs(object aSelectedObject)
        {
            SelectedObject = aSelectedObject;
        }
    }
}
