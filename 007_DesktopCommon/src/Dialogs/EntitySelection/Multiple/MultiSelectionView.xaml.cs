using Frontend.WPF.Dialogs;
using Frontend.WPF.View;

namespace Desktop.Common.Dialogs.EntitySelection.Multiple
{
    /// <summary>
    /// The multi-selection dialog: the selector tabs beside the collected selection, an optional
    /// dropdown above them, OK and Cancel below.
    /// </summary>
    public partial class MultiSelectionView : DialogWindow, IView
    {
        public MultiSelectionView()
        {
            InitializeComponent();
        }
    }
}
