/*
 * Shows a sorted, asynchronously loaded list in its view. Each sort change from the view discards
 * the current loading pipeline and builds a new one with the new sort. A pipeline is a
 * virtualizing collection fetched from the provider, a wrapper that appends its pages in order,
 * and a controller view model that drives further page loads. Each loaded page re-notifies Model,
 * which returns a new Collection over the items loaded so far.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Frontend.Controls.WPF.GridListView.AddRemoveColumns;
using Frontend.Controls.WPF.Lists;
using Frontend.WPF.ViewModel;

namespace Frontend.Controls.WPF.AsyncList
{
    public class AsyncGridListViewModel<T> : ViewModelBase<AsyncGridListView> where T : class 
    {
        private readonly IItemsProvider<T> provider;
        private AsyncListWrapper<T> asyncList;
        private SortDescriptionCollection sortDescription;

        public AsyncGridListViewModel(AsyncGridListView view, IItemsProvider<T> provider, IColumnManager columnDefinitions) : base(view)
        {
            this.provider = provider;
            ColumnDefinitions = columnDefinitions;
            View.SortChanged += ViewSortChanged;
            CreateAsyncList();
        }

        public AsyncListControllerViewModel<T> ListController { get; private set; }

        public IList<T> Model
        {
            // The Collection is built over the wrapper's list rather than copied from it; each
            // read gives a new instance.
            get { return new Collection<T>(asyncList.List); }
        }

        public IColumnManager ColumnDefinitions { get; private set; }

        private void ItemCollectionPageLoaded(IEnumerable<T> newItems)
        {
            Notify(() => Model);
        }

        private void CreateAsyncList()
        {
            // On a rebuild the old controller stops requesting pages and the old wrapper is
            // unhooked, so its late pages no longer re-notify Model.
            if (asyncList != null)
            {
                ListController.Stop();
                asyncList.PageLoaded -= ItemCollectionPageLoaded;
            }

            // sortDescription stays null until the view reports its first sort change.
            asyncList = new AsyncListWrapper<T>(new AsyncVirtualizingCollection<T>(provider, sortDescription));
            asyncList.PageLoaded += ItemCollectionPageLoaded;
            ListController = new AsyncListControllerViewModel<T>(new AsyncListControllerView(), asyncList);
            Notify(() => ListController);
        }

        private void ViewSortChanged(object o, SortDescriptionCollection sortDescriptionCollection)
        {
            sortDescription = sortDescriptionCollection;
            CreateAsyncList();
        }
    }
}
