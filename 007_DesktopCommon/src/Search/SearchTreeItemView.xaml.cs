/*
 * Code-behind for a single search tree item that raises a DoubleClick weak event when the control
 * is double-clicked. A listener can then act on that item.
 */
namespace Desktop.Common.Search
{
    using System.Windows.Controls;
    using System.Windows.Input;
    using Frontend.WPF.View;
    using Infrastructure.Notification;

    /// <summary>
    /// Interaktionslogik für SearchTreeItemView.xaml
    /// </summary>
    public partial class SearchTreeItemView : UserControl, IView
    {
        public SearchTreeItemView()
        {
            InitializeComponent();

            // Created before any input arrives, so the mouse handler can fire it directly.
            DoubleClick = new WeakEvent();
        }

        public WeakEvent DoubleClick { get; set; }

        private void SearchTreeItemView_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            DoubleClick.Fire();
        }
    }
}
