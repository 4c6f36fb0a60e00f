/*
 * Code-behind for a view whose toolbar resize handler shows the template's overflow area only
 * while the toolbar has overflow items.
 */
using System.Windows;
using System.Windows.Controls;
using Frontend.WPF.View;

namespace Desktop.Rooms.EquipmentList.Finishes
{
    /// <summary>
    /// Interaction logic for FinishesEquipmentListView.xaml
    /// </summary>
    public partial class FinishesEquipmentListView : UserControl, IView
    {
        public FinishesEquipmentListView()
        {
            InitializeComponent();
        }

        private void ToolBar_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            var toolBar = sender as ToolBar;

            // FindName returns null when the template has no part with that name, so each of the
            // two adjustments is skipped on its own.
            var overflowGrid = toolBar?.Template.FindName("OverflowGrid", toolBar) as FrameworkElement;
            if (overflowGrid != null)
            {
                overflowGrid.Visibility = toolBar.HasOverflowItems ? Visibility.Visible : Visibility.Collapsed;
            }

            var mainPanelBorder = toolBar?.Template.FindName("MainPanelBorder", toolBar) as FrameworkElement;
            if (mainPanelBorder != null)
            {
                // When there is overflow, the main panel border gets an 11-unit right margin;
                // otherwise its margin is reset to zero.
                var compensationThickness = new Thickness(0, 0, 11, 0);
                mainPanelBorder.Margin = toolBar.HasOverflowItems ? compensationThickness : new Thickness(0);
            }
        }
    }
}
