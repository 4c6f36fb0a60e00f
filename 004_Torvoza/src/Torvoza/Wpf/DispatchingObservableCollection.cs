using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows.Threading;

namespace Torvoza.Wpf
{
    /// <summary>
    /// An ObservableCollection that may be filled from a worker thread: its change notifications
    /// are raised on the thread of the given dispatcher (the creating thread's by default), where the
    /// bound views listen.
    /// </summary>
    public class DispatchingObservableCollection<T> : ObservableCollection<T>
    {
        private readonly Dispatcher dispatcher;

        public DispatchingObservableCollection() : this(Dispatcher.CurrentDispatcher)
        {
        }

        public DispatchingObservableCollection(Dispatcher dispatcher)
        {
            this.dispatcher = dispatcher ?? Dispatcher.CurrentDispatcher;
        }

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            if (this.dispatcher.CheckAccess())
            {
                base.OnCollectionChanged(e);
            }
            else
            {
                this.dispatcher.Invoke(() => base.OnCollectionChanged(e));
            }
        }

        protected override void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (this.dispatcher.CheckAccess())
            {
                base.OnPropertyChanged(e);
            }
            else
            {
                this.dispatcher.Invoke(() => base.OnPropertyChanged(e));
            }
        }
    }
}
