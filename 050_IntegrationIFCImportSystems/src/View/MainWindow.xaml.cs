using System.ComponentModel;
using System.Windows;
using Frontend.WPF.View;
using Frontend.WPF.ViewModel;

namespace Integration.IFCImport.Systems.View
{
    /// <summary>
    /// The window of the systems import; it shows the import view and closes only when its view
    /// model allows it.
    /// </summary>
    public partial class MainWindow : Window, IView
    {
        public MainWindow(Window owner)
        {
            InitializeComponent();
            Owner = owner;
            Title = Languages.Language.GetLang("LANG_OPEN_MIDAFEN_IFC_IMPORT");
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            if (DataContext is IViewModelBase viewModel && !viewModel.CanClose())
            {
                e.Cancel = true;
            }

            base.OnClosing(e);
        }
    }
}
