/*
 * Drives the number input dialog. It creates its own view and holds the title, label, current
 * value and allowed range. Its OK and Cancel commands record the dialog result and close the view,
 * and OK is enabled only while the value lies within the inclusive range.
 */
using System.Windows;
using Frontend.Infrastructure.Commands;
using Frontend.WPF.ViewModel;

namespace Desktop.Common.Dialogs
{
    public class NumberInputViewModel : ViewModelBase<NumberInputView>
    {
        /// <summary>
        /// The range is not checked here, so a minimum above the maximum leaves OK permanently
        /// disabled.
        /// </summary>
        public NumberInputViewModel(Window owner, string title, string inputLabel, int initialInputValue, int minimumInputValue, int maximumInputValue)
            : base(new NumberInputView(owner))
        {
            DialogTitle = title;
            InputLabel = inputLabel;
            InputValue = initialInputValue;
            MinimumInputValue = minimumInputValue;
            MaximumInputValue = maximumInputValue;
            OkCommand = new DelegateCommand(OnOk, CanOk);
            CancelCommand = new DelegateCommand(OnCancel);
        }

        public int MinimumInputValue { get; set; }

        public int MaximumInputValue { get; set; }

        public DelegateCommand CancelCommand { get; private set; }

        public DelegateCommand OkCommand { get; private set; }

        public string DialogTitle { get; private set; }

        public string InputLabel { get; private set; }

        public int InputValue { get; set; }

        private bool CanOk(object param)
        {
            // Both bounds are inclusive. With a minimum of 1 and a maximum of 10, a value of 10
            // enables OK and a value of 11 disables it.
            return (InputValue >= MinimumInputValue) && (InputValue <= MaximumInputValue);
        }

        /// <summary>
        /// DialogResult is set before the view closes, so a caller sees false once the modal call
        /// returns.
        /// </summary>
        private void OnCancel(object param)
        {
            DialogResult = false;
            View.Close();
        }

        private void OnOk(object param)
        {
            // Sets true before closing; SimpleDialogService returns InputValue only when the
            // result is true.
            DialogResult = true;
            View.Close();
        }
    }
}
