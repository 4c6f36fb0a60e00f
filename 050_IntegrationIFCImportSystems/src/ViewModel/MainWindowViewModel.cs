/*
 * Hosts the import dialog view inside the main window and lets that view's view model veto
 * closing; the window closes freely when the inner data context is not an IViewModelBase.
 */
using Frontend.Infrastructure.Commands;
using Frontend.WPF.ViewModel;
using Frontend.Infrastructure;
using Integration.IFCImport.Systems.View;

namespace Integration.IFCImport.Systems.ViewModel
{
    public class MainWindowViewModel : ViewModelBase<MainWindow>
    {
        public MainWindowViewModel(MainWindow view, MidafenImportView innerView)
            : base(view)
        {
            InnerDialogView = innerView;
        }

        public MidafenImportView InnerDialogView { get; private set; }

        public override bool CanClose()
        {
            var innerDataContext = InnerDialogView.DataContext as IViewModelBase;
            return innerDataContext == null || innerDataContext.CanClose();
        }
    }
}
