/*
 * Ties a view model to its view at construction: the view gets this object as DataContext and is
 * kept in View.
 */
namespace Frontend.WPF.ViewModel
{
    using Frontend.WPF.View;

    public abstract class ViewModelBase<TView> : ViewModelBase, IViewModelBase<TView> where TView : IView
    {
        protected ViewModelBase(TView view)
        {
            view.DataContext = this;
            View = view;
        }

        public TView View { get; }
    }
}
