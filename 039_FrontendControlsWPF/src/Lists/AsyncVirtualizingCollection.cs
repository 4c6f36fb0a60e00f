/*
 * Loads the item count and pages of a virtualizing list in the background and applies the results
 * on the synchronization context captured at construction. Count loading runs as a thread-pool
 * work item. Page loading runs one page at a time through a task, while further requested page
 * indices wait on a stack. Each completion is sent back to the captured context, updates the
 * collection, then raises PageLoaded or CountLoaded or, when that event has no subscriber, a Reset
 * collection change. IsLoading is cleared only when no page task is running and no page index is
 * waiting.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Frontend.Controls.WPF.Lists
{

  public class AsyncVirtualizingCollection<T> : VirtualizingCollection<T>, IAsyncVirtualizingCollection where T : class
  {
    private readonly object lockObject = new object();
    private readonly object lockObjectStack = new object();
    /// <summary>
    /// Pending page indices, guarded by lockObjectStack; the stack is rebuilt on each push so the
    /// smallest index sits on top and is loaded next.
    /// </summary>
    private Stack<int> stack;
    private bool isLoading;
    /// <summary>
    /// Delegate of the page load in progress, or null when none runs; it acts as the flag that
    /// keeps page loads one at a time and is guarded by lockObject.
    /// </summary>
    private Action runningTask;

    public AsyncVirtualizingCollection(IItemsProvider<T> itemsProvider, SortDescriptionCollection sort) : base(itemsProvider)
    {
      stack = new Stack<int>();
      SortDescriptionCollection = sort;
      // Captured from the thread that constructs the collection; both completion handlers are sent
      // to this context, so they run wherever it dispatches.
      SynchronizationContext = System.Threading.SynchronizationContext.Current;
    }

    public AsyncVirtualizingCollection(IItemsProvider<T> itemsProvider, SortDescriptionCollection sort, int pageSize) : base(itemsProvider, pageSize)
    {
      stack = new Stack<int>();
      SortDescriptionCollection = sort;
      SynchronizationContext = System.Threading.SynchronizationContext.Current;
    }

    public AsyncVirtualizingCollection(IItemsProvider<T> itemsProvider, int pageSize) : base(itemsProvider, pageSize)
    {
      stack = new Stack<int>();
      SynchronizationContext = System.Threading.SynchronizationContext.Current;
    }

    public AsyncVirtualizingCollection(IItemsProvider<T> itemsProvider, int pageSize, int pageTimeout) : base(itemsProvider, pageSize, pageTimeout)
    {
      stack = new Stack<int>();
      SynchronizationContext = System.Threading.SynchronizationContext.Current;
    }

    public bool IsLoading
    {
      get
      {
        return isLoading;
      }
      set
      {
        if (value != isLoading)
        {
          isLoading = value;
          OnPropertyChanged("IsLoading");
        }
      }
    }

    public event Action PageLoaded;

    public event Action CountLoaded;

    protected SynchronizationContext SynchronizationContext
    {
      get; private set;
    }

    /// <summary>
    /// After the base refresh both events fire at once, so subscribers are notified without waiting
    /// for a background load.
    /// </summary>
    public override void Refresh()
    {
      base.Refresh();
      PageLoaded?.Invoke();
      CountLoaded?.Invoke();
    }

    public void StartLoadPageWork(int index)
    {
      lock (lockObject)
      {
        lock (lockObjectStack)
        {
          stack.Push(index);
          // A Stack built from a sequence pushes its elements in order, so the descending sort
          // leaves the smallest index on top: pending 7 and 2 plus a new 4 are pushed as 7, 4, 2,
          // and Pop returns 2. Duplicate indices stay as separate entries.
          stack = new Stack<int>(stack.OrderByDescending(x => x));
          // While a page load runs, the new index only waits on the stack, and LoadPageCompleted
          // starts the next load.
          if (runningTask != null)
          {
            return;
          }

          // The task pops the top index itself instead of using index, so a smaller index pushed
          // before it starts is served first.
          var taskDelegate = new Action(() =>
          {
            int pageIndex;
            lock (lockObjectStack)
            {
              pageIndex = this.stack.Pop();
            }
            this.LoadPageWork(pageIndex);
          });
          this.runningTask = taskDelegate;
          Task.Run(taskDelegate);
        }
      }
    }

    protected override void LoadCount()
    {
      // Count reads zero until LoadCountCompleted applies the fetched value.
      Count = 0;
      IsLoading = true;
      ThreadPool.QueueUserWorkItem(LoadCountWork);
    }

    protected override void LoadPage(int pageIndex)
    {
      IsLoading = true;
      StartLoadPageWork(pageIndex);
    }

    private void LoadCountWork(object args)
    {
      int count = FetchCount();
      // Send blocks this worker until LoadCountCompleted has run on the captured context.
      SynchronizationContext.Send(LoadCountCompleted, count);
    }

    private void LoadCountCompleted(object args)
    {
      Count = (int)args;
      // A CountLoaded subscriber replaces the Reset notification; the two are never raised
      // together here.
      if (CountLoaded != null)
      {
        CountLoaded?.Invoke();
      }
      else
      {
        var eventArgs = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset);
        this.OnCollectionChanged(eventArgs);
      }

      // If a page load is running, it clears IsLoading itself once its queue is empty.
      lock (lockObject)
      {
        if (runningTask == null)
        {
          IsLoading = false;
        }
      }
    }

    private void LoadPageWork(int pageIndex)
    {
      IList<T> page = FetchPage(pageIndex);
      // The index and the page travel as one object array because SendOrPostCallback takes a
      // single state argument.
      SynchronizationContext.Send(LoadPageCompleted, new object[] { pageIndex, page });
    }

    private void LoadPageCompleted(object args)
    {
      int pageIndex = (int)((object[])args)[0];
      IList<T> page = (IList<T>)((object[])args)[1];
      PopulatePage(pageIndex, page);
      if (PageLoaded != null)
      {
        PageLoaded.Invoke();
      }
      else
      {
        var eventArgs = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset);
        OnCollectionChanged(eventArgs);
      }

      // Both locks are taken in the same order as in StartLoadPageWork. The nested call re-enters
      // them on the same thread, which Monitor locks allow.
      lock (lockObject)
      {
        runningTask = null;
        lock (lockObjectStack)
        {
          if (stack.Any() == true)
          {
            // The popped index is pushed again by StartLoadPageWork, which re-sorts the stack and
            // starts a new task that pops the smallest pending index. runningTask was cleared just
            // above, so this start is not skipped.
            StartLoadPageWork(stack.Pop());
          }
          else
          {
            IsLoading = false;
          }
        }
      }
    }
  }
}
