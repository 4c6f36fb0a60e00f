/*
 * Shows a FileViewModel inside a modal window. It maps the inner model's close and cancel events
 * onto the window's dialog result. It also detaches the inner model's mediator handlers when the
 * window closes. The title is read through from the inner model.
 */
using System.Windows.Input;
using Frontend.Infrastructure.Commands;
using Frontend.WPF.Utils;
using Frontend.WPF.ViewModel;
using Infrastructure.FileService;
using Infrastructure.Data;
using SYVARO.Files.Views.Dialog;
using Domain;

namespace SYVARO.Files.ViewModels.Dialog
{
    public class FileDialogViewModel : ViewModelBase<FileDialogView>
    {
        public FileViewModel Dialog { get; private set; }
        public ICommand CloseCommand { get; private set; }

        public FileDialogViewModel(FileDialogView view, Domain.File file, Desktop.Common.Notification.Mediator scope,
            IFileServicePreferences preferences, ISqlExecuter executer, IProject project) : base(view)
        {
            Dialog = new FileViewModel(new Views.New.FileDialogView(), file, scope, DialogContext.Modal, new UiThreadMarshaller(),
                preferences, executer, project);
            view.DialogClosing += OnDialogClosing;
            Dialog.CloseDialog += OnClose;
            Dialog.CancelDialog += OnCancel;
            CloseCommand = new DelegateCommand(ExecuteClose);
        }

        public string Title
        {
            get { return Dialog.Title; }
        }

        private void ExecuteClose(object o)
        {
            // The close command runs the same handler cleanup as the window's closing event before
            // closing with a positive result.
            OnDialogClosing();
            OnClose();
        }

        /// <summary>
        /// Removing every handler registered for the inner model stops the mediator from notifying
        /// it after the window is gone.
        /// </summary>
        private void OnDialogClosing()
        {
            Dialog.Scope.RemoveAllHandlersFor(Dialog);
        }

        private void OnClose()
        {
            // Close reports true and cancel reports false to whoever opened the window.
            DialogResult = true;
            View.Close();
        }

        private void OnCancel()
        {
            DialogResult = false;
            View.Close();
        }
    }
}
