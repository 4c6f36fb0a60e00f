/*
 * Extends IView with a Close call and a settable WeakEvent named Closing.
 */
using Infrastructure.Notification;

namespace Frontend.WPF.View
{
    public interface IClosableView : IView
    {
        WeakEvent Closing { get; set; }
        void Close();
    }
}
