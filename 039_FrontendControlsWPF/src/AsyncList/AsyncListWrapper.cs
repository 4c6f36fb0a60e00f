using System;
using System.Collections.Generic;
using System.Linq;
using Frontend.Controls.WPF.Lists;


namespace Frontend.Controls.WPF.AsyncList
{
    /// <summary>
    /// Collects pages from AsyncVirtualizingCollection into one list in page order and reports the
    /// items added by each load.
    /// </summary>
    public class AsyncListWrapper<T> where T : class 
    {
        private readonly AsyncVirtualizingCollection<T> asyncList;
        private readonly List<T> list = new List<T>();
        private readonly List<int> loadedPages = new List<int>();
        /// <summary>
        /// -1 means no page has been requested, so Complete stays false before the first request.
        /// </summary>
        private int currentPage = -1; 

        /// <summary>
        /// Pages loaded event. Called after each page is loaded containing only the newly loaded items.
        /// </summary>
        public event Action<IEnumerable<T>> PageLoaded;

        /// <summary>
        /// Count loaded event. Forwarded from the underlying collection.
        /// </summary>
        public event Action CountLoaded
        {
            add { asyncList.CountLoaded += value; }
            remove { asyncList.CountLoaded -= value; }
        }

        public IList<T> List { get { return list; } }
        public int TotalCount { get { return asyncList.Count; } }        
        public int CurrentPage { get { return currentPage; } }
        /// <summary>
        /// True once a page was requested and the list holds at least as many items as the reported
        /// total.
        /// </summary>
        public bool Complete { get { return currentPage != - 1 && (asyncList.Count <= List.Count); } }

        public AsyncListWrapper(AsyncVirtualizingCollection<T> asyncList)
        {
            this.asyncList = asyncList;
            this.asyncList.PageLoaded += OnPageLoaded;
        }

        public void LoadNextPage()
        {
            // Pages are requested in sequence starting at 0.
            currentPage++;
            asyncList.StartLoadPageWork(currentPage);
        }

        private void OnPageLoaded()
        {
            var loadedItems = UpdateList();
            if (PageLoaded != null) { PageLoaded(loadedItems); }
        }

        private IEnumerable<T> UpdateList()
        {
            // Only pages not yet added are taken, in ascending page number.
            var pagesToLoad = asyncList.Pages.Keys.Where(x => !loadedPages.Contains(x)).OrderBy(x => x);
            var loadedItems = new List<T>();

            foreach(var pageId in pagesToLoad)
            {
                // A page is added only if every earlier page is already in the list; with a page
                // size of 50, page 2 needs exactly 100 items. On a gap no further page is added and
                // only the pages gathered before it are reported.
                if (list.Count + loadedItems.Count != pageId * asyncList.PageSize) { break; }

                loadedPages.Add(pageId);
                loadedItems.AddRange(asyncList.Pages[pageId]);
            }

            list.AddRange(loadedItems);
            
            return loadedItems;
        }
    }
 }
