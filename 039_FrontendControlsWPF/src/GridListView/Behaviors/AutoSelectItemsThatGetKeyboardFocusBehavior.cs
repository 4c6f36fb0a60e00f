namespace Frontend.Controls.WPF.GridListView.Behaviors
{
    using System.Windows.Controls;
    using System.Windows.Input;

    using Frontend.WPF.Behaviors;

    /// <summary>
    /// XAML Behavior that will automatically select (aka <see cref="ListViewItem.IsSelected"/>) GridListView items that have tab keyboard navigation applied to them.
    /// Behavior:
    ///     if an item that gets focus is not already selected and nothing else is selected, it gets selected
    ///     if an item that gets focus IS currently selected, nothing happens to it
    ///     based off of: http://stackoverflow.com/questions/2087323/wpf-dumb-multiselect-gridview/2087469#2087469
    /// </summary>
    public class AutoSelectItemsThatGetKeyboardFocusBehavior : BlendBehaviorBase<GridListView>
    {
        /// <summary>
        /// Assigns an event handler to ListView.GotKeyboardFocus.
        /// </summary>
        protected override void AssociatedObject_OnAttached()
        {
            // The handler is removed in AssociatedObject_OnUnloaded. Attaching and unloading must
            // stay paired, or a reloaded grid would subscribe twice.
            this.AssociatedObject.GotKeyboardFocus += this.AssociatedObject_GotKeyboardFocus;
        }

        /// <summary>
        /// Unassigned event handler to ListView.GotKeyboardFocus.
        /// </summary>
        protected override void AssociatedObject_OnUnloaded()
        {
            this.AssociatedObject.GotKeyboardFocus -= this.AssociatedObject_GotKeyboardFocus;
        }

        /// <summary>
        /// Select the ListViewItem that has received focus unless it is already selected
        /// </summary>
        /// <param name="sender">Should be a ListView</param>
        /// <param name="e">event args</param>
        private void AssociatedObject_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // The event bubbles from the focused element. When focus lands on a control inside a
            // row, NewFocus is not a ListViewItem and nothing is selected.
            var item = e.NewFocus as ListViewItem;
            var view = sender as ListView;

            // Selection happens only while the list has nothing selected. Tabbing through rows
            // after a selection exists never extends or replaces it.
            if (null == item || item.IsSelected || null == view || view.SelectedItems.Count > 0)
            {
                return;
            }

            item.IsSelected = true;
        }
    }
}
