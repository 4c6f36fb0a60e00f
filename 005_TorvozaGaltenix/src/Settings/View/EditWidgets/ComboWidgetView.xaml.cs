/*
 * Code-behind for a combo edit widget: setting LabelWidth fixes the label's width, reading it
 * returns the laid-out width, and FocusOnControl focuses the edit control.
 */
using System.Windows.Controls;
using System.Windows;
using System.Windows.Input;
using Frontend.WPF.View;

namespace Torvoza.Galtenix.Settings.View.EditWidgets
{
    public partial class ComboWidgetView : UserControl, IWidgetView, IView
    {
        public ComboWidgetView()
        {
            InitializeComponent();
        }

        public double LabelWidth
        {
            get
            {
                return label.ActualWidth;
            }
            set
            {
                label.Width = value;
            }
        }

        public void FocusOnControl()
        {
            Keyboard.Focus(editControl);
        }
    }
}
