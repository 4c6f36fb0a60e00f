/*
 * Presents data from an items provider as a read-only list and WPF collection view that fetches
 * items page by page, only when they are read. The indexer splits an index into a page and an
 * offset, RequestPage reserves a slot and stamps its access time, and LoadPage fetches that range
 * with the current sort order before PopulatePage stores it. Count is fetched lazily from the
 * provider and cached until Refresh clears it along with every cached page. Sort-description
 * changes and provider updates both go through RefreshOrDefer, which either refreshes at once or,
 * while DeferRefresh handles are open, flags one refresh for when the last is disposed.
 * Current-item state is changed only through SetCurrent, which updates all fields before raising
 * any event.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using Infrastructure.Extensions;

namespace Frontend.Controls.WPF.Lists
{
    /// <summary>
    ///     Represents a virtualized collection of items.
    /// </summary>
    public class VirtualizingCollection<T> : IList<T>, IList, INotifyCollectionChanged, ICollectionView, ICollectionViewFactory, INotifyPropertyChanged
        where T : class
    {
        /// <summary>
        /// Used by the single-argument constructor.
        /// </summary>
        private const int DEFAULT_PAGE_SIZE = 100;

        // Events
        public event NotifyCollectionChangedEventHandler CollectionChanged;
        public event PropertyChangedEventHandler PropertyChanged;

        private readonly IItemsProvider<T> itemsProvider;
        private readonly int pageSize;
        /// <summary>
        /// CleanUpPages compares this against the milliseconds elapsed since a page was last
        /// touched; the two shorter constructors pass zero, and the indexer runs cleanup only when
        /// the value is positive.
        /// </summary>
        private readonly long pageTimeout;

        /// <summary>
        ///     Contains the stored pages of items.
        /// </summary>
        public readonly Dictionary<int, IList<T>> Pages = new Dictionary<int, IList<T>>();

        /// <summary>
        /// Holds the last access time for each cached page key; RequestPage, CleanUpPages and
        /// Refresh keep its keys in step with Pages.
        /// </summary>
        protected readonly Dictionary<int, DateTime> PageTouchTimes = new Dictionary<int, DateTime>();
        /// <summary>
        /// Stays null until the SortDescriptions getter first creates it; every provider fetch
        /// passes it, so pages come back in the current sort order.
        /// </summary>
        protected SortDescriptionCollection SortDescriptionCollection;

        /// <param name="itemsProvider">Used to fetch required data.</param>
        /// <param name="pageSize">The size of each page.</param>
        /// <param name="pageTimeout">Will release items after number of ticks has passed since they were accessed.</param>
        public VirtualizingCollection(IItemsProvider<T> itemsProvider, int pageSize, int pageTimeout)
        {
            this.itemsProvider = itemsProvider;
            // A provider update during DeferRefresh is deferred like a sort change. The handler
            // keeps this collection reachable for as long as the provider is.
            this.itemsProvider.Updated += (sender, args) => RefreshOrDefer();
            this.pageSize = pageSize;
            this.pageTimeout = pageTimeout;
        }

        /// <param name="itemsProvider">Used to fetch required data.</param>
        /// <param name="pageSize">The size of each page.</param>
        public VirtualizingCollection(IItemsProvider<T> itemsProvider, int pageSize) : this(itemsProvider, pageSize, 0)
        {
        }

        /// <summary>
        ///     Constructor that uses a default page size of 100.
        /// </summary>
        /// <param name="itemsProvider">Used to fetch required data.</param>
        public VirtualizingCollection(IItemsProvider<T> itemsProvider) : this(itemsProvider, DEFAULT_PAGE_SIZE, 0)
        {
        }

        public IItemsProvider<T> ItemsProvider => this.itemsProvider;
        public int PageSize => this.pageSize;
        public long PageTimeout => this.pageTimeout;

        /// <summary>
        /// A stored value of -1 means the count is not loaded yet; the first read asks the provider
        /// through LoadCount, and Refresh puts -1 back so the next read fetches again.
        /// </summary>
        public virtual int Count
        {
            get
            {
                if (this.count == -1)
                    LoadCount();

                return this.count;
            }
            
            // Lets LoadCount store the fetched value directly into the backing field, without
            // re-entering the lazy getter.
            protected set => this.count = value;
        }

        public object SyncRoot => this;

        public bool IsSynchronized => false;

        public bool IsFixedSize => false;

        bool IList.Contains(object value)
        {
            return Contains((T) value);
        }

        public bool Contains(T item)
        {
            return false;
        }

        public void Clear()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Every mutator below throws NotSupportedException; the contents change only through the
        /// provider followed by a refresh.
        /// </summary>
        public bool IsReadOnly => true;

        int IList.IndexOf(object value) => IndexOf((T) value);

        public int IndexOf(T item)
        {
            return -1;
        }

        void IList.Insert(int index, object value) => Insert(index, (T) value);

        public void Insert(int index, T item) => throw new NotSupportedException();

        void IList.Remove(object value) => throw new NotSupportedException();

        public void RemoveAt(int index) => throw new NotSupportedException();
        public bool Remove(T item) => throw new NotSupportedException();

        int IList.Add(object value) => throw new NotSupportedException();

        public void Add(T item) => throw new NotSupportedException();

        object IList.this[int index]
        {
            // Reads through the non-generic indexer go to the typed indexer, so they also trigger
            // paging.
            get => this[index];
            set => throw new NotSupportedException();
        }

        void ICollection.CopyTo(Array array, int index) => throw new NotSupportedException();

        public void CopyTo(T[] array, int arrayIndex) => throw new NotSupportedException();

        public T this[int index]
        {
            get
            {
                // determine which page and offset within page
                var pageIndex = index / PageSize;
                // For example, with a page size of 100, index 250 gives page 2 and offset 50.
                var pageOffset = index % PageSize;

                // request primary page
                this.RequestPage(pageIndex);

                // Cleanup runs after RequestPage has stamped the requested page, so that page has
                // just been touched when the timeouts are checked.
                if (this.pageTimeout > 0)
                    this.CleanUpPages();

                // A slot reserved by RequestPage stays null until PopulatePage stores a page for
                // it; while it is null the item reads as null.
                if (this.Pages[pageIndex] == null)
                    return null;

                // retrieve item
                return this.Pages[pageIndex][pageOffset];
            }
            set => throw new NotSupportedException();
        }

        public virtual IEnumerator<T> GetEnumerator()
        {
            // Asks the provider for the range starting at 0 with a count of 0, in the current sort
            // order; nothing is cached in Pages.
            return FetchAllPages().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            // Yields Count placeholders without fetching any page; Count is read on every step of
            // the loop.
            for (var i = 0; i < Count; i++)
                yield return null;
        }

        /// <summary>
        ///     Removes any pages that have timed out.
        /// </summary>
        public void CleanUpPages()
        {
            // The keys are copied first because entries are removed inside the loop, and removing
            // while enumerating the dictionary's own key collection would throw.
            var keys = new List<int>(PageTouchTimes.Keys);
            foreach (var i in keys)
            {
                // Don't remove the page 0, which contain our count
                if (i == 0) continue;

                // Remove pages that have timed out
                if ((DateTime.Now - PageTouchTimes[i]).TotalMilliseconds > PageTimeout)
                {
                    // With a timeout of 5000, a page last touched 6 seconds ago gives 6000 > 5000
                    // and is dropped from both dictionaries; the next read of it goes through
                    // RequestPage and fetches it again.
                    Pages.Remove(i);
                    PageTouchTimes.Remove(i);
                }
            }
        }

        /// <summary>
        ///     Fills the given page with data.
        /// </summary>
        /// <param name="pageIndex">The index of the page to fill.</param>
        /// <param name="page">The list to fill with data.</param>
        protected virtual void PopulatePage(int pageIndex, IList<T> page)
        {
            // The page is stored when Pages has no entry for pageIndex or only a null one; an
            // entry that already holds data is left as it is.
            if (!Pages.TryGetValue(pageIndex, out var existing) || existing == null)
                Pages[pageIndex] = page;
        }

        /// <summary>
        ///     Ensures the given page has be allocated.
        /// </summary>
        /// <param name="pageIndex">The index of the page to request.</param>
        protected virtual void RequestPage(int pageIndex)
        {
            // The null placeholder and timestamp are added before LoadPage runs, so a nested
            // request for the same page during the load finds the key and does not fetch a second
            // time.
            if (!Pages.ContainsKey(pageIndex))
            {
                Pages.Add(pageIndex, null);
                PageTouchTimes.Add(pageIndex, DateTime.Now);
                LoadPage(pageIndex);
            }
            else
            {
                // A repeat access only renews the timestamp, which pushes back removal by
                // CleanUpPages.
                PageTouchTimes[pageIndex] = DateTime.Now;
            }
        }

        /// <summary>
        ///     Loads the count of items.
        /// </summary>
        protected virtual void LoadCount()
        {
            // Goes through the protected setter, then raises PropertyChanged for Count, which can
            // happen from inside the Count getter on the first read.
            Count = FetchCount();
            OnPropertyChanged(nameof(Count));
        }

        /// <summary>
        ///     Loads the given page.
        /// </summary>
        /// <param name="pageIndex"></param>
        protected virtual void LoadPage(int pageIndex)
        {
            // The fetch is synchronous; the fetched page replaces the null placeholder that
            // RequestPage left.
            PopulatePage(pageIndex, FetchPage(pageIndex));
        }

        protected IList<T> FetchPage(int pageIndex)
        {
            // The range starts at pageIndex times PageSize, so page 3 of size 100 asks for 100
            // items from index 300.
            return this.ItemsProvider.FetchRange(pageIndex*PageSize, PageSize, this.SortDescriptionCollection).AsList();
        }

        protected IList<T> FetchAllPages()
        {
            return this.ItemsProvider.FetchRange(0, 0, this.SortDescriptionCollection).AsList();
        }

        protected int FetchCount()
        {
            // Read each time LoadCount runs; the Count property caches the result.
            return this.ItemsProvider.Count;
        }

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected virtual void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            CollectionChanged?.Invoke(this, e);
        }

        #region ICollectionView

        /// <summary>
        /// These private events back the explicit interface events below, so they are raised only
        /// by OnCurrentChanged and OnCurrentChanging.
        /// </summary>
        private event EventHandler CurrentChanged;

        private event CurrentChangingEventHandler CurrentChanging;

        event EventHandler ICollectionView.CurrentChanged
        {
            add => this.CurrentChanged += value;
            remove => this.CurrentChanged -= value;
        }

        event CurrentChangingEventHandler ICollectionView.CurrentChanging
        {
            add => this.CurrentChanging += value;
            remove => this.CurrentChanging -= value;
        }

        /// <summary>
        /// Reads of the current state throw while a DeferRefresh handle is open.
        /// </summary>
        private object CurrentItem
        {
            get
            {
                this.ThrowIfDeferred();
                return this.currentItem;
            }
        }

        private int CurrentPosition
        {
            get
            {
                this.ThrowIfDeferred();
                return this.currentPosition;
            }
        }

        /// <summary>
        /// Filtering and grouping are not offered; CanFilter and CanGroup report false to match.
        /// </summary>
        System.Predicate<object> ICollectionView.Filter
        {
            get => null;
            set => throw new System.NotSupportedException();
        }

        ObservableCollection<GroupDescription> ICollectionView.GroupDescriptions => null;
        ReadOnlyObservableCollection<object> ICollectionView.Groups => null;

        object ICollectionView.CurrentItem => this.CurrentItem;

        bool ICollectionView.CanFilter => false;

        bool ICollectionView.CanGroup => false;

        /// <summary>
        /// Because this is true, the SortDescriptions getter creates and returns a collection.
        /// </summary>
        bool ICollectionView.CanSort => true;

        int ICollectionView.CurrentPosition => this.CurrentPosition;

        SortDescriptionCollection ICollectionView.SortDescriptions => this.SortDescriptions;

        /// <summary>
        /// Reading Count here may trigger the provider count fetch.
        /// </summary>
        private bool IsEmpty => this.Count == 0;

        IEnumerable ICollectionView.SourceCollection => this;

        private bool IsRefreshDeferred => deferRefreshCount > 0;

        bool ICollectionView.IsCurrentAfterLast
        {
            get
            {
                this.ThrowIfDeferred();
                return this.isCurrentAfterLast;
            }
        }

        bool ICollectionView.IsCurrentBeforeFirst
        {
            get
            {
                this.ThrowIfDeferred();
                return this.isCurrentBeforeFirst;
            }
        }

        bool ICollectionView.IsEmpty => this.IsEmpty;

        /// <summary>
        /// The culture is stored and its change is announced, but the fetches in this class do not
        /// pass it to the provider.
        /// </summary>
        CultureInfo ICollectionView.Culture
        {
            get { return cultureInfo; }

            set
            {
                if (value == null)
                    throw new ArgumentNullException(nameof(value));

                if (!object.Equals(cultureInfo, value))
                {
                    this.cultureInfo = value;
                    this.OnPropertyChanged(nameof(ICollectionView.Culture));
                }
            }
        }

        /// <summary>
        /// Current is reset to before-first, the page cache and timestamps are emptied, and count
        /// goes back to -1, so the Reset event makes bound controls request count and pages anew.
        /// ThrowIfDeferred runs first, so callers must wait for the last DeferRefresh handle to
        /// close.
        /// </summary>
        public virtual void Refresh()
        {
            this.ThrowIfDeferred();
            this.SetCurrent(null, -1);

            Pages.Clear();
            PageTouchTimes.Clear();
            this.count = -1;

            this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        bool ICollectionView.Contains(object item)
        {
            return this.Contains(item);
        }

        ICollectionView ICollectionViewFactory.CreateView() => this;

        IDisposable ICollectionView.DeferRefresh()
        {
           // The counter supports nested handles; each RefreshDeferrer decrements it once when
           // disposed.
           this.deferRefreshCount++;
           return new RefreshDeferrer(this);
        }

        bool ICollectionView.MoveCurrentTo(object item)
        {
            this.ThrowIfDeferred();

            var position = this.IndexOf(item as T);
            return this.MoveCurrentToPosition(position);
        }

        bool ICollectionView.MoveCurrentToFirst()
        {
            this.ThrowIfDeferred();
            // On an empty collection, position 0 equals Count, so SetCurrent(null, 0) marks
            // current as after-last and this returns false.
            return this.MoveCurrentToPosition(0);
        }

        bool ICollectionView.MoveCurrentToLast()
        {
            this.ThrowIfDeferred();
            // On an empty collection this asks for position -1, which sets before-first and
            // returns false.
            return this.MoveCurrentToPosition(Count - 1);
        }

        bool ICollectionView.MoveCurrentToNext()
        {
            this.ThrowIfDeferred();

            var position = this.currentPosition + 1;
            // Moving past the last item is allowed: with Count 3 and current 2, position 3 becomes
            // after-last and the call returns false; from after-last, position 4 exceeds Count and
            // returns false without moving.
            return position <= this.Count && this.MoveCurrentToPosition(position);
        }

        bool ICollectionView.MoveCurrentToPosition(int position)
        {
            return this.MoveCurrentToPosition(position);
        }

        bool ICollectionView.MoveCurrentToPrevious()
        {
            this.ThrowIfDeferred();

            var position = this.currentPosition - 1;
            // Position -1 is allowed and sets before-first; from before-first the call returns
            // false without moving.
            return position >= -1 && this.MoveCurrentToPosition(position);
        }

        private bool Contains(object item)
        {
            return this.Contains(item as T);
        }

        /// <summary>
        ///     Gets the SortDescription for this view.
        /// </summary>
        private SortDescriptionCollection SortDescriptions
        {
            get
            {
                if (!((ICollectionView) this).CanSort)
                    return null;
                // The collection is created and subscribed once; any later change to it reaches
                // RefreshOrDefer.
                if (this.SortDescriptionCollection == null)
                {
                    this.SortDescriptionCollection = new SortDescriptionCollection();
                    ((INotifyCollectionChanged) this.SortDescriptionCollection).CollectionChanged += this.SortDescriptionsChanged;
                }
                return this.SortDescriptionCollection;
            }
        }

        /// <summary>
        ///     Decrements the refresh deferral count. If count reaches zero, then it refreshes view if needed.
        /// </summary>
        private void EndDeferRefresh()
        {
            // Only disposal of the outermost handle can refresh, and only if a change arrived
            // meanwhile. With two nested handles and a sort change between them, the first Dispose
            // leaves 1 and the second reaches 0 and refreshes. The counter is already 0 here, so
            // the ThrowIfDeferred check in Refresh passes.
            if (--this.deferRefreshCount == 0 && this.needsRefresh)
            {
                this.needsRefresh = false;
                this.Refresh();
            }
        }

        private bool MoveCurrentToPosition(int position)
        {
            this.ThrowIfDeferred();

            // Valid positions run from -1 (before first) to Count (after last), both inclusive.
            if (position < -1 || position > this.Count)
                throw new ArgumentOutOfRangeException("position");

            // Nothing changes when the position is the same, or when a CurrentChanging handler
            // cancels; the return value then reflects the position that stayed.
            if (position != this.currentPosition && this.OnCurrentChanging())
            {
                if (position == -1 || position == this.Count)
                    this.SetCurrent(null, position);
                else
                    this.SetCurrent(this[position], position);
            }

            // True only when current now sits on a real item, not on either boundary.
            return this.currentPosition == position && position >= 0 && position < this.Count;
        }

        private void OnCurrentChanged()
        {
            this.CurrentChanged?.Invoke(this, EventArgs.Empty);
        }

        private bool OnCurrentChanging()
        {
            // With no handlers subscribed, the change goes ahead.
            if (this.CurrentChanging == null)
                return true;

            var e = new System.ComponentModel.CurrentChangingEventArgs();
            this.CurrentChanging(this, e);
            return !e.Cancel;
        }

        private void RefreshOrDefer()
        {
            // Any number of changes during a deferral collapse into a single flag and therefore a
            // single Refresh.
            if (this.IsRefreshDeferred)
            {
                this.needsRefresh = true;
                return;
            }

            this.Refresh();
        }

        private void SetCurrent(T newItem, int newPosition)
        {
            var wasBeforeFirst = this.isCurrentBeforeFirst;
            var wasAfterLast = this.isCurrentAfterLast;
            var oldItem = this.currentItem;
            var oldPosition = this.currentPosition;

            // Position -1 gives before-first, and a position of Count gives after-last; on an
            // empty collection position 0 sets after-last only.
            this.isCurrentBeforeFirst = newPosition < 0;
            this.isCurrentAfterLast = newPosition >= this.Count;

            this.currentItem = newItem;
            this.currentPosition = newPosition;

            // current property changes should happen after all internal state is changed because they can have user code called in response.
            // we can't raise these as a result of calling the public move methods because thats counter to the model that says
            // current doesn't change just because the collection did (see DevDiv bug 69234)
            if (oldItem != this.currentItem)
                this.OnCurrentChanged();

            // Notifications fire only for values that actually changed; the item comparison uses
            // reference equality.
            if (wasBeforeFirst != this.isCurrentBeforeFirst)
                this.OnPropertyChanged(nameof(ICollectionView.IsCurrentBeforeFirst));

            if (wasAfterLast != this.isCurrentAfterLast)
                this.OnPropertyChanged(nameof(ICollectionView.IsCurrentAfterLast));
            if (oldItem != this.currentItem)
                this.OnPropertyChanged(nameof(ICollectionView.CurrentItem));
            if (oldPosition != this.currentPosition)
                this.OnPropertyChanged(nameof(ICollectionView.CurrentPosition));
        }

        /// <summary>
        ///     Triggered when SortDescriptions collection changes. Will reset view to initial status.
        ///     See IBM article
        ///     https://www.ibm.com/developerworks/library/wa-gridcomp/
        /// </summary>
        private void SortDescriptionsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            this.RefreshOrDefer();
        }

        private void ThrowIfDeferred()
        {
            // Used by all current-item reads and moves, so none of them act on state that a
            // pending refresh is about to reset.
            if (IsRefreshDeferred)
                throw new Exception("Can't do this while CollectionView refresh is deferred.");
        }

        /// <summary>
        /// The handle returned by DeferRefresh; disposing it ends one level of deferral.
        /// </summary>
        private sealed class RefreshDeferrer : IDisposable
        {
            private VirtualizingCollection<T> list;

            internal RefreshDeferrer(VirtualizingCollection<T> list)
            {
                this.list = list;
            }

            public void Dispose()
            {
                // The reference is cleared after the first call, so disposing the same handle
                // again does not decrement the counter a second time.
                this.list?.EndDeferRefresh();
                this.list = null;
            }
        }

        #endregion

        #region Internals

        /// <summary>
        /// Starts at -1, so the first Count read loads it from the provider.
        /// </summary>
        private int count = -1;
        private System.Globalization.CultureInfo cultureInfo;
        /// <summary>
        /// The initial values describe a before-first state at position -1, the same state Refresh
        /// restores through SetCurrent(null, -1).
        /// </summary>
        private int currentPosition = -1;
        private bool isCurrentAfterLast;
        private bool isCurrentBeforeFirst = true;
        /// <summary>
        /// Greater than zero while any DeferRefresh handle is still open.
        /// </summary>
        private int deferRefreshCount = 0;
        /// <summary>
        /// Set by RefreshOrDefer during a deferral, and cleared by EndDeferRefresh just before it
        /// refreshes.
        /// </summary>
        private bool needsRefresh = false;
        private T currentItem;

        #endregion
    }
}
