using System;
using System.Windows;
using Frontend.WPF.View;

namespace Desktop.Common.Views
{
    /// <summary>
    /// The pick-one-item dialog of ItemSelectViewModel: a search box over the item list; OK or a
    /// double-click chooses the selected item (ItemSelected), Cancel closes (Cancel).
    /// </summary>
    public partial class ItemSelectView : IView
    {
        public ItemSelectView(Window owner) : base(owner)
        {
            InitializeComponent();
        }

        public event Action ItemSelected;

        public event Action Cancel;

        /// <summary>
        /// Shows the view model's selected item as the list's selection.
        /// </summary>
        public void SelectionChanged(object item)
        {
            List.SelectedItem = item;
            if (item != null)
            {
                List.ScrollIntoView(item);
            }
        }

        private void OnOk(object sender, RoutedEventArgs e)
        {
            ItemSelected?.Invoke();
        }

        private void OnCancel(object sender, RoutedEventArgs e)
        {
            Cancel?.Invoke();
        }
    }
}
