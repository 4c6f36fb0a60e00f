/*
 * Code-behind for a multi-select edit widget that caps the height of its element list box so a
 * long list cannot grow the widget past that limit; focus requests are ignored.
 */
using System.Windows.Controls;
using System.Windows;
using Frontend.WPF.View;

namespace Torvoza.Galtenix.Settings.View.EditWidgets
{
    public partial class MultiSelectWidgetView : UserControl, IWidgetView, IView
    {
        public MultiSelectWidgetView()
        {
            InitializeComponent();
            // This must follow InitializeComponent because the property writes straight to
            // ElementsListBox, which exists only once the XAML is loaded; 150 is the default cap.
            ElementsListBoxMaxHeight = 150;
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

        public double ElementsListBoxMaxHeight
        {
            get
            {
                return ElementsListBox.MaxHeight;
            }
            set
            {
                ElementsListBox.MaxHeight = value;
            }
        }

        public void FocusOnControl()
        {
        }
    }
}
