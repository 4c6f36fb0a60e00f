/*
 * Wraps a FileViewModel in a modal window and turns its outcomes into a DialogResult. The inner
 * view model's CloseDialog event sets true and its CancelDialog event sets false, and both close
 * the view. When the window is closing, or the close command runs, the inner view model is
 * unloaded and its handlers are removed from the module's views.
 */
using System.Windows.Input;
using Desktop.Common.MainViews;
using Domain;
using Frontend.Infrastructure.Commands;
using Frontend.WPF.ViewModel;
using Languages;

namespace Desktop.Common.Files
{
    public class FileDialogViewModel : ViewModelBase<FileDialogView>
    {
        private readonly IPerspectiveModule module;

        public FileDialogViewModel(FileDialogView view, File file, FileViewModelFactory fileViewModelFactory, IPerspectiveModule module) : base(view)
        {
            this.module = module;
            // The inner view model is created in the modal context, and its Title feeds this
            // window's Title, so the Notify below refreshes the binding once Dialog exists.
            Dialog = fileViewModelFactory.Create(file, DialogContext.Modal);
            View.DialogClosing += OnDialogClosing;
            Dialog.CloseDialog += OnClose;
            Dialog.CancelDialog += OnCancel;
            CloseCommand = new DelegateCommand(ExecuteClose);
            Notify(nameof(Title));
        }

        public FileViewModel Dialog { get; private set; }

        public ICommand CloseCommand { get; private set; }

        /// <summary>
        /// Falls back to the localized file label while Dialog is null.
        /// </summary>
        public string Title => Dialog?.Title ?? Language.GetLang("LANG_FILE");

        /// <summary>
        /// The close command does the same cleanup as a closing window, then closes with a result
        /// of true.
        /// </summary>
        void ExecuteClose(object o)
        {
            OnDialogClosing();
            OnClose();
        }

        void OnDialogClosing()
        {
            Dialog?.Unload();
            module?.Views?.RemoveHandlersFor(Dialog);
        }

        void OnClose()
        {
            DialogResult = true;
            View.Close();
        }

        void OnCancel()
        {
            DialogResult = false;
            View.Close();
        }
    }
}
