/*
 * Base for dialog view models whose OK and Cancel commands set DialogResult to true or false, then
 * call Close to raise the close request.
 */
namespace Frontend.WPF.ViewModel
{
    using Infrastructure.Commands;

    public abstract class DialogViewModel : ViewModelBase
    {
        protected DialogViewModel()
        {
            OKCommand = new DelegateCommand(() =>
            {
                // DialogResult is set before Close, so close handlers see the final value.
                DialogResult = true;
                Close();
            });
            CancelCommand = new DelegateCommand(() =>
            {
                DialogResult = false;
                Close();
            });
        }

        public DelegateCommand OKCommand { get; }

        public DelegateCommand CancelCommand { get; }
    }
}
