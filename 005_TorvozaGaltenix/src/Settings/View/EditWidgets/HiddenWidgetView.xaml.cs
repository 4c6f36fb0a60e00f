/*
 * Code-behind for a widget that touches no child controls: LabelWidth is a plain stored value with
 * no layout effect, and FocusOnControl does nothing.
 */
using System.Windows.Controls;
using System.Windows;
using Frontend.WPF.View;

namespace Torvoza.Galtenix.Settings.View.EditWidgets
{
    public partial class HiddenWidgetView : UserControl, IWidgetView, IView
    {
        public HiddenWidgetView()
        {
            InitializeComponent();
        }

        public double LabelWidth { get; set; }

        public void FocusOnControl()
        {
        }
    }
}
