/*
 * Code-behind for a user control that re-raises the sort changes of its inner List element as its
 * own SortChanged event, with itself as the sender.
 */
using System.ComponentModel;
using System.Windows.Controls;
using Frontend.WPF.View;
using Frontend.Controls.WPF.GridListView;

namespace Frontend.Controls.WPF.AsyncList
{
    public partial class AsyncGridListView : UserControl, IView
    {
        public event System.Action<object, SortDescriptionCollection> SortChanged;

        public AsyncGridListView()
        {
            InitializeComponent();
            // List is created by InitializeComponent, so it can only be subscribed after that
            // call.
            List.SortChanged += ListOnSortChanged;
        }

        private void ListOnSortChanged(SortDescriptionCollection columnDefinition)
        {
            SortChanged?.Invoke(this, columnDefinition);
        }
    }
}
