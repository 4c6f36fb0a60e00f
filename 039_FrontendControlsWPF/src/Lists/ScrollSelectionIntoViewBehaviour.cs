/*
 * Keeps a ListBox's selected item visible by scrolling to it after each selection change. The
 * scroll is queued on the dispatcher, the layout is refreshed first, and the selection is checked
 * again because it may have been cleared by the time the queued call runs.
 */
using System.Windows.Controls;
using Microsoft.Xaml.Behaviors;

namespace Frontend.Controls.WPF.Lists
{
    public class ScrollSelectionIntoViewBehaviour : Behavior<ListBox>
    {
        protected override void OnAttached()
        {
            base.OnAttached();
            this.AssociatedObject.SelectionChanged += AssociatedObject_SelectionChanged;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            // Unsubscribing here stops the list box from holding on to this behaviour's handler
            // after it is detached.
            this.AssociatedObject.SelectionChanged -= AssociatedObject_SelectionChanged;
        }

        private void AssociatedObject_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var listBox = (ListBox)sender;
            if (listBox?.SelectedItem != null)
            {
                // Deferring the call lets the selection change and any pending layout finish
                // before scrolling.
                listBox.Dispatcher.BeginInvoke((System.Action)(() =>
                {
                    listBox.UpdateLayout();
                    if (listBox.SelectedItem != null)
                    {
                        listBox.ScrollIntoView(listBox.SelectedItem);
                    }
                }));
            }
        }
    }
}
