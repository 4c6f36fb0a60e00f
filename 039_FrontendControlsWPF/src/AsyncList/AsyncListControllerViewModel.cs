/*
 * Reports the loading progress of an AsyncListWrapper through counts, a percentage, a label and
 * loading flags, all re-notified together by Refresh. Construction requests the first page.
 * Further pages load one after another only once Start sets loadMore: each PageLoaded handler asks
 * for the next page until the wrapper is complete or Stop clears the flag. Clear and
 * ClearAndSpecifyListCount switch the display to a fixed cleared state.
 */
using System;
using System.Globalization;
using System.Linq;
using Frontend.WPF.ViewModel;
using Infrastructure.Notification;
using Language = Languages.Language;

namespace Frontend.Controls.WPF.AsyncList
{
    public class AsyncListControllerViewModel<TItem> : ViewModelBase<AsyncListControllerView> where TItem : class 
    {
        private readonly AsyncListWrapper<TItem> list;
        private bool loadMore;
        private bool cleared;
        private bool firstPageLoaded;
        private int listCountAfterClearing;
        public WeakEvent CollectionChanged = new WeakEvent();

        public AsyncListControllerViewModel(AsyncListControllerView view, AsyncListWrapper<TItem> list) : base(view)
        {            
            View.Start += ViewStart;
            this.list = list;

            firstPageLoaded = false;

            this.list.PageLoaded += ListPageLoaded;
            this.list.CountLoaded += () => { Refresh(); };

            this.list.LoadNextPage();
        }

        /// <summary>
        /// True while pages remain and continuous loading is off; it is false in the cleared state.
        /// </summary>
        public bool IsNotCompleted
        {
            get
            {
                if (cleared) { return false; }
                return !list.Complete && !loadMore;
            }
        }

        public bool IsLoading
        {
            get
            {
                // The loading state holds until the first page with items arrives, or until any
                // page arrives while the total is zero.
                if (!firstPageLoaded) { return true; }
                if (cleared) { return false; }
                return loadMore && !list.Complete;
            }
        }

        public string TotalCount
        {
            get
            {
                if (cleared) { return 0.ToString(CultureInfo.InvariantCulture); }
                return list.TotalCount.ToString(CultureInfo.InvariantCulture);
            }
        }

        public string CurrentCount
        {
            get { return list.List.Count.ToString(CultureInfo.InvariantCulture); }
        }

        public string Percentage { get { return Progress.ToString() + "%"; } }

        public double ProgressOpacity { get { return loadMore ? 1.0 : 0.4;  } }
        public int Progress
        {
            // Rounded share of loaded items in the total. With 37 of 120 loaded, 37 / 120 * 100 =
            // 30.83, which gives 31. A zero total yields 0 instead of dividing by zero.
            get { return list.TotalCount == 0 ? 0 : Convert.ToInt32(Math.Round(Convert.ToDouble(list.List.Count) / Convert.ToDouble(list.TotalCount) * 100, 0)); }
        }

        public string Label
        {
            get
            {
                // After clearing, the stored count fills both sides of the label: for 25, it is
                // 25, then the localized "of" text, then 25.
                if (cleared) { return String.Format("{0} {1} {2}", listCountAfterClearing, Language.GetLang("LANG_OF"), listCountAfterClearing); }
                if (IsLoading) { return Language.GetLang("LANG_LOADING"); }
                return CurrentCount + " " + Language.GetLang("LANG_OF") + " " + TotalCount;
            }
        }

        public void Stop()
        {
            loadMore = false;
        }

        public void Clear()
        {
            cleared = true;
            Refresh();
        }

        public void ClearAndSpecifyListCount(int count)
        {
            listCountAfterClearing = count;
            Clear();
        }

        private void ViewStart()
        {
            loadMore = true;
            ResumeLoading();
        }

        private void ListPageLoaded(System.Collections.Generic.IEnumerable<TItem> newItems)
        {
            // An empty page ends the initial loading state only when the total count is zero, so
            // an empty result does not show loading forever.
            if (newItems.Any() || list.TotalCount == 0) { firstPageLoaded = true; }
            Refresh();
            CollectionChanged.Fire();
            // Each page arrival requests the next page while loadMore is set, which chains the
            // loading of the whole list.
            ResumeLoading();
        }

        private void ResumeLoading()
        {
            if (loadMore && !list.Complete)
            {
                list.LoadNextPage();
            }
        }

        private void Refresh()
        {
            Notify(() => Percentage);
            Notify(() => Progress);
            Notify(() => TotalCount);
            Notify(() => ProgressOpacity);
            Notify(() => CurrentCount);
            Notify(() => IsLoading);
            Notify(() => IsNotCompleted);
            Notify(() => Label);
        }

    }
}
