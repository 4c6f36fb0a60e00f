/*
 * A minimal view contract: a write-only DataContext and its WPF Dispatcher.
 */
using System.Windows.Threading;

namespace Frontend.WPF.View
{
    public interface IView
    {
        object DataContext { set; }
        Dispatcher Dispatcher { get;}
    }
}
