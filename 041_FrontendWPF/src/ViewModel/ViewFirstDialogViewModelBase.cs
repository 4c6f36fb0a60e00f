/*
 * Forwards the internal UserClickedX call to the overridable OnUserClickedX, which does nothing by
 * default.
 */
namespace Frontend.WPF.ViewModel
{
    public abstract class ViewFirstDialogViewModelBase : ViewModelBase
    {
        internal void UserClickedX()
        {
            OnUserClickedX();
        }

        protected virtual void OnUserClickedX()
        {
        }
    }
}
