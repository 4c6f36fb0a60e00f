/*
 * Base for list view models that keep an item collection in step with a view's selection;
 * subclasses supply that collection through ListItems. When the view raises its selection event,
 * OnSelectionChanged stores the items of the item type and passes them on to SelectionChangedEvent
 * subscribers. Add, Remove and Clear return the same instance, so calls can be chained.
 */
using Frontend.WPF.ViewModel;
using Torvoza.Galtenix.Revit.Systems.View;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Torvoza.Galtenix.Revit.ViewModel
{
    public abstract partial class GenericListViewModel<TListItemViewModel, TView> : ViewModelBase<TView> where TView : IListView
    {
        private List<TListItemViewModel> selectedItems;

        protected GenericListViewModel(TView view) : base(view)
        {
            selectedItems = new List<TListItemViewModel>();
            View.SelectionChangedEvent += OnSelectionChanged;
        }

        public event Action<IEnumerable<TListItemViewModel>> SelectionChangedEvent;
        public IEnumerable<TListItemViewModel> Selection { get { return selectedItems; } }
        public TListItemViewModel SelectedModelItem { get; set; }

        public abstract ObservableCollection<TListItemViewModel> ListItems { get; set; }

        public GenericListViewModel<TListItemViewModel, TView> Add(TListItemViewModel listItem)
        {
            ListItems.Add(listItem);

            return this;
        }

        public GenericListViewModel<TListItemViewModel, TView> Remove(TListItemViewModel listItem)
        {
            ListItems.Remove(listItem);

            return this;
        }

        public GenericListViewModel<TListItemViewModel, TView> Clear()
        {
            ListItems.Clear();

            return this;
        }
        
        protected virtual void OnSelectionChanged(IList selection)
        {
            // Entries in the view's selection that are not of the item type are dropped, and the
            // stored list is replaced rather than merged.
            selectedItems = selection.OfType<TListItemViewModel>().ToList();

            var handler = SelectionChangedEvent;
            // Subscribers receive a lazy query over the view's list, not the stored copy.
            if (handler != null) handler(selection.OfType<TListItemViewModel>());
        }
    }
}
