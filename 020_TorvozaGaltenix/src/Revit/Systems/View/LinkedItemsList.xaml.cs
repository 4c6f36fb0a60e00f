/*
 * Code-behind for a list control that forwards each selection change as SelectionChangedEvent,
 * passing the current SelectedItems.
 */
using System;
using System.Collections;
using System.Windows.Controls;
using Frontend.WPF.View;

namespace Torvoza.Galtenix.Revit.Systems.View
{
    public partial class LinkedItemsList : UserControl, IListView
    {
        public LinkedItemsList()
        {
            this.InitializeComponent();
        }

        public event Action<IList> SelectionChangedEvent;

        private void ListItems_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The selection change is dropped when nothing has subscribed.
            if (this.SelectionChangedEvent != null)
                this.SelectionChangedEvent(this.ListItems.SelectedItems);
        }
    }
}
