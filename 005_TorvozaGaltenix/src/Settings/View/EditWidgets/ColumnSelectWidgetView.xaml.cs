/*
 * Code-behind for a column-select edit widget: a caller can set the label width to line it up with
 * sibling widgets, and FocusOnControl hands keyboard focus to EditControl.
 */
using System.Windows.Controls;
using System.Windows;
using System.Windows.Input;
using Frontend.WPF.View;

namespace Torvoza.Galtenix.Settings.View.EditWidgets
{
    public partial class ColumnSelectWidgetView : UserControl, IWidgetView, IView
    {
        public ColumnSelectWidgetView()
        {
            InitializeComponent();
        }

        public double LabelWidth
        {
            get
            {
                // Reads ActualWidth, so a newly set width shows up here only after the next layout
                // pass.
                return Label.ActualWidth;
            }
            set
            {
                Label.Width = value;
            }
        }

        public void FocusOnControl()
        {
            Keyboard.Focus(EditControl);
        }
    }
}
