/*
 * Code-behind for a list control that raises SelectionChangedEvent with the list's selected items
 * each time the selection changes.
 */
using System;
using System.Collections;
using System.Windows.Controls;
using Frontend.WPF.View;

namespace Torvoza.Galtenix.Revit.Systems.View
{
    public partial class GaltenixItemsList : UserControl, IListView
    {
        public GaltenixItemsList()
        {
            this.InitializeComponent();
        }

        public event Action<IList> SelectionChangedEvent;

        private void ListOfItems_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // When nothing has subscribed, the handler does nothing.
            if (this.SelectionChangedEvent != null)
                this.SelectionChangedEvent(this.ListOfItems.SelectedItems);
        }
    }
}
