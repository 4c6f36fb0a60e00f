/*
 * Backs a dialog with a title, a subtitle, a text input and a labelled checkbox. Each display
 * property raises a change notification when it is set. The OK and Cancel commands record
 * DialogResult and then close, and callers read the result and the inputs once the modal call
 * returns.
 */
using Frontend.Infrastructure.Commands;
using Frontend.WPF.ViewModel;

namespace Desktop.Common.Dialogs
{
    public class TextInputAndCheckBoxDialogViewModel : ViewModelBase
    {
        private string title;
        private string subtitle;
        private bool isCheckBoxChecked;
        private string markTitle;

        public TextInputAndCheckBoxDialogViewModel()
        {
            // The checkbox starts checked, so a caller reading it after the user leaves it alone
            // gets true.
            isCheckBoxChecked = true;
            OkCommand = new DelegateCommand(Ok);
            CancelCommand = new DelegateCommand(Cancel);
        }

        public string Title
        {
            get { return title; }
            set
            {
                title = value;
                // The notified name must match the property name exactly, or bound controls do not
                // refresh.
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

        public bool IsCheckBoxChecked
        {
            get { return isCheckBoxChecked; }
            set
            {
                isCheckBoxChecked = value;
                Notify("IsCheckBoxChecked");
            }
        }

        public string MarkTitle
        {
            get { return markTitle; }
            set
            {
                markTitle = value;
                Notify("MarkTitle");
            }
        }

        /// <summary>
        /// Raises no notification, so values assigned from code after binding are not pushed to the
        /// view.
        /// </summary>
        public string InputText { get; set; }

        public DelegateCommand OkCommand { get; }
        public DelegateCommand CancelCommand { get; }

        /// <summary>
        /// Setting DialogResult before Close makes the result available as soon as the modal call
        /// returns.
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
