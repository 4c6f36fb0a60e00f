/*
 * Backs a single text input dialog. It has a notifying title and subtitle, an InputText that is
 * filled by the view, and OK and Cancel commands that set DialogResult before closing.
 */
using Frontend.Infrastructure.Commands;
using Frontend.WPF.ViewModel;

namespace Desktop.Common.Dialogs
{
    public class TextInputDialogViewModel : ViewModelBase
    {
        private string title;
        private string subtitle;

        public TextInputDialogViewModel()
        {
            OkCommand = new DelegateCommand(Ok);
            CancelCommand = new DelegateCommand(Cancel);
        }

        public string Title
        {
            get { return title; }
            set
            {
                title = value;
                Notify("Title");
            }
        }

        public string SubTitle
        {
            get { return subtitle; }
            set
            {
                subtitle = value;
                Notify("SubTitle");
            }
        }

        /// <summary>
        /// Has no change notification. SimpleDialogService reads it after the dialog closes and
        /// turns null into an empty string.
        /// </summary>
        public string InputText { get; set; }

        public DelegateCommand OkCommand { get; }
        public DelegateCommand CancelCommand { get; }

        /// <summary>
        /// DialogResult is set before Close, so the caller reads false once the modal call returns.
        /// </summary>
        private void Cancel()
        {
            DialogResult = false;
            Close();
        }

        private void Ok()
        {
            DialogResult = true;
            Close();
        }
    }
}
