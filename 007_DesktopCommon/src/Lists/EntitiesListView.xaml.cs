/*
 * Code-behind for a WPF user control that serves as an IView and only builds its XAML content.
 */
using System.Windows.Controls;
using Frontend.WPF.View;

namespace Desktop.Common.Lists
{
    public partial class EntitiesListView : UserControl, IView
    {
        public EntitiesListView()
        {
            InitializeComponent();
        }
    }
}
