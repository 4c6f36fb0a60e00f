using Frontend.WPF.View;

namespace Desktop.Common.Dialogs.ClassificationSelection
{
    /// <summary>
    /// The window of SelectClassificationDialogViewModel: the classification type, its entries to
    /// tick, OK and Close.
    /// </summary>
    public partial class SelectClassificationDialogView : IView
    {
        public SelectClassificationDialogView()
        {
            InitializeComponent();
        }
    }
}
