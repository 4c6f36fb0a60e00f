using System;
using System.Collections.Generic;
using Frontend.Controls.WPF.Property;
using Frontend.Infrastructure.Notification;

namespace Desktop.Common.Property
{
    /// <summary>
    /// The EventArgs used for the Save event.
    /// Contains all information about the items and the fact 
    /// if the event has been cancelled.
    /// </summary>
    public class PropertyControlViewModelSaveEventArgs : OperationInfo
    {
        /// <summary>
        /// All items present in the dialog
        /// </summary>
        public IEnumerable<IDisplayablePropertiesProvider> Items { get; set; }

        /// <summary>
        /// Callback that performs the actual save of the given items.
        /// </summary>
        public Func<IEnumerable<IDisplayablePropertiesProvider>, bool> SaveCallback { get; set; }
    }
}
