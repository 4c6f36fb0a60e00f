/*
 * Tells whether the running thread is the one recorded in UiThreadId, which stays 0 and so matches
 * no managed thread until set.
 */
namespace Frontend.WPF.Utils
{
    using System.Threading;

    public static class ThreadUtil
    {
        public static int UiThreadId { get; set; }

        public static bool IsCurrentThreadMainUiThread => Thread.CurrentThread.ManagedThreadId == UiThreadId;
    }
}
