/*
 * Holds the title, label and integer input of a modal number dialog and creates its own view for
 * the given owner. OK is enabled only while InputValue is at least MinimumInputValue, so 0 against
 * a minimum of 1 keeps it disabled. OK and Cancel set DialogResult and close the view, and callers
 * read DialogResult and InputValue after the dialog returns.
 */
using System.Windows;

using Frontend.Infrastructure.Commands;
using Frontend.WPF.ViewModel;

namespace SYVARO.Systems.NumberInputDialog
{
	public class NumberInputViewModel : ViewModelBase<NumberInputView>
	{
		public NumberInputViewModel(Window owner, string title, string inputLabel, int initialInputValue, int minimumInputValue) : base(new NumberInputView(owner))
        {
            DialogTitle = title;
		    InputLabel = inputLabel;
            InputValue = initialInputValue;
            MinimumInputValue = minimumInputValue;

            OkCommand       = new DelegateCommand(OnOk, CanOk);
            CancelCommand   = new DelegateCommand(OnCancel);
        }

        public int MinimumInputValue { get; set; }
        public DelegateCommand CancelCommand { get; private set; }
        public DelegateCommand OkCommand { get; private set; }
        public string DialogTitle { get; private set; }
        public string InputLabel { get; private set; }
        public int InputValue { get; set; }

        private bool CanOk ( object param )
        {
			return InputValue >= MinimumInputValue;
        }

        private void OnCancel ( object param )
        {
			DialogResult = false;
			View.Close ();
		}

		private void OnOk ( object param )
		{
			DialogResult = true;
			View.Close ();
		}
	}
}
