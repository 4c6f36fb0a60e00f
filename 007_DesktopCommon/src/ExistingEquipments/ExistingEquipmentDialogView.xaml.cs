using System.Windows.Controls;
using Frontend.WPF.Dialogs;

namespace Desktop.Common.ExistingEquipments
{
    /// <summary>
    /// The existing equipment dialog (ExistingEquipmentDialogViewModel): its properties and its
    /// specification in two tabs, save and close; a tab change goes to the view model's
    /// SelectionChangedCommand.
    /// </summary>
    public partial class ExistingEquipmentDialogView : DialogWindow
    {
        public ExistingEquipmentDialogView()
        {
            InitializeComponent();
            Tabs.SelectionChanged += OnTabSelectionChanged;
        }

        private void OnTabSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            (DataContext as ExistingEquipmentDialogViewModel)?.SelectionChangedCommand.Execute(e);
        }
    }
}
