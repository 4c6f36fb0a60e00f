/*
 * Collection that notifies changes and exposes IsLoading, so bindings can follow the loading
 * state.
 */
using System.Collections.Specialized;
using System.ComponentModel;

namespace Frontend.Controls.WPF.Lists {
    public interface IAsyncVirtualizingCollection : INotifyCollectionChanged, INotifyPropertyChanged {
        bool IsLoading { get; }
    }
}
