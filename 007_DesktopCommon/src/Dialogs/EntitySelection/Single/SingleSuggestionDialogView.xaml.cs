using System.Windows;
using Frontend.WPF.View;

namespace Desktop.Common.Dialogs.EntitySelection.Single
{
    /// <summary>
    /// The window of SingleSuggestionDialogViewModel: its searchable list above OK and Cancel.
    /// </summary>
    public partial class SingleSuggestionDialogView : IView
    {
        public SingleSuggestionDialogView(Window owner) : base(owner)
        {
            InitializeComponent();
        }
    }
}
