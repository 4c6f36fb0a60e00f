/*
 * Code-behind for a text edit widget that sizes its label on request, focuses its text box when
 * asked, and selects all of its text whenever the box gains focus.
 */
using System.Linq;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Input;
using Frontend.WPF.View;

namespace Torvoza.Galtenix.Settings.View.EditWidgets
{
    public partial class TextWidgetView : UserControl, IWidgetView, IView
    {
        public TextWidgetView()
        {
            InitializeComponent();
        }

        public double LabelWidth {
            get {
                return label.ActualWidth;
            }
            set {
                label.Width = value;
            }
        }

        public void FocusOnControl()
        {
            Keyboard.Focus(editControl);
        }

        private void UIElement_OnGotFocus(object sender, RoutedEventArgs e)
        {
            // The selection runs from 0 over the full length, so typing replaces the old value;
            // for example, "abc" gives Select(0, 3).
            editControl.Select(0, editControl.Text.Length); //Select all
        }
    }
}
