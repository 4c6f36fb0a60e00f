/*
 * Progress notifier that also reports whether the operation was canceled.
 */
namespace Infrastructure
{
    public interface ICancelableProgressNotifier : IProgressNotifier
    {
        bool IsCanceled { get; }
    }
}
