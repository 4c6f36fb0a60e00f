using System.Windows.Controls;
using Frontend.WPF.Dialogs;

namespace Desktop.Articles.ProductDialog
{
    /// <summary>
    /// The product dialog's window (ProductDialogViewModel is its data context): properties, specification, pictures and documents
    /// in tabs; a tab change goes to the view model's SelectionChangedCommand, which loads the tab.
    /// </summary>
    public partial class ProductDialogView : DialogWindow
    {
        public ProductDialogView()
        {
            InitializeComponent();
            Tabs.SelectionChanged += (s, e) => (DataContext as ProductDialogViewModel)?.SelectionChangedCommand.Execute(e);
        }
    }
}
