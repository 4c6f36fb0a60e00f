/*
 * Collects the inner selectors of the multi-selection dialog and funnels their events into one
 * pair, AddToList and SelectionChanged, which the dialog view model listens to. Subscriptions
 * follow the collection: the CollectionChanged handler is attached before the initial selectors
 * are added, so each one is wired on the way in. Removing a selector unwires it. CurrentSelector
 * is reset to the first selector whenever selectors are added.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Dialogs.EntitySelection.Multiple.Selectors;
using Frontend.WPF.ViewModel;
using Infrastructure.Extensions;
using Infrastructure.Notification;
using Infrastructure.ORM;

namespace Desktop.Common.Dialogs.EntitySelection.Multiple
{
    public class SelectorsViewModel<TEntity> : ViewModelBase<SelectorsView>
        where TEntity : DbParametricItem, new()
    {
        public WeakEvent<IList<TEntity>> AddToList = new WeakEvent<IList<TEntity>>();
        private ObservableCollection<IInnerSelectorViewModel<TEntity>> selectors;
        private IInnerSelectorViewModel<TEntity> currentSelector;
        public WeakEvent<IList<TEntity>> SelectionChanged = new WeakEvent<IList<TEntity>>();

        public SelectorsViewModel(IEnumerable<IInnerSelectorViewModel<TEntity>> selectors)
           : base(new SelectorsView())
        {
            Selectors = new ObservableCollection<IInnerSelectorViewModel<TEntity>>();
            // Attached before AddRange so the selectors passed to the constructor are subscribed
            // too.
            Selectors.CollectionChanged += SelectorsOnCollectionChanged;
            Selectors.AddRange(selectors);
        }

        public ObservableCollection<IInnerSelectorViewModel<TEntity>> Selectors
        {
            get => selectors;
            private set
            {
                selectors = value;
                Notify(nameof(Selectors));
            }
        }

        public IInnerSelectorViewModel<TEntity> CurrentSelector
        {
            get => currentSelector;
            set
            {
                currentSelector = value;
                Notify(nameof(CurrentSelector));
            }
        }

        private void OnAddToList(IList<TEntity> entities)
        {
            AddToList.Fire(entities);
        }
        private void OnSelectionChanged(IList<TEntity> entities)
        {
            SelectionChanged.Fire(entities);
        }


        private void SelectorsOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // NewItems is null for actions such as Remove or Reset, so the empty fallback keeps
            // the loop from failing.
            var addedSelectors = e.NewItems?.OfType<IInnerSelectorViewModel<TEntity>>() ?? Enumerable.Empty<IInnerSelectorViewModel<TEntity>>();
            foreach (var selector in addedSelectors)
            {
                selector.AddToList += OnAddToList;
                selector.SelectionChanged += OnSelectionChanged;
                // Set inside the loop, but always to the first item of the collection. For
                // example, adding X then Y to an empty collection leaves X current.
                CurrentSelector = Selectors.FirstOrDefault();
            }

            var removedSelectors = e.OldItems?.OfType<IInnerSelectorViewModel<TEntity>>() ?? Enumerable.Empty<IInnerSelectorViewModel<TEntity>>();
            foreach (var selector in removedSelectors)
            {
                selector.AddToList -= OnAddToList;
                selector.SelectionChanged -= OnSelectionChanged;
            }

            // A Reset carries no OldItems, so handlers are instead removed from each selector
            // still in the collection.
            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                foreach (var selector in Selectors)
                {
                    selector.AddToList -= OnAddToList;
                    selector.SelectionChanged -= OnSelectionChanged;
                }
            }
        }
    }
}
