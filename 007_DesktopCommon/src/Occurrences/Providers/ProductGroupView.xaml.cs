/*
 * Code-behind for the product group view, which only loads its XAML markup.
 */
using Frontend.WPF.View;
using System.Windows.Controls;

namespace Desktop.Common.Occurrences.Providers
{
    public partial class ProductGroupView : IView
    {
        public ProductGroupView()
        {
            InitializeComponent();
        }
    }
}
