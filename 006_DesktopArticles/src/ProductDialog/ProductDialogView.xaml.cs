using Frontend.WPF.Dialogs;

namespace Desktop.Articles.ProductDialog
{
    /// <summary>
    /// The product dialog's window (ProductDialogViewModel is its data context).
    /// </summary>
    public partial class ProductDialogView : DialogWindow
    {
        public ProductDialogView()
        {
            InitializeComponent();
        }
    }
}
