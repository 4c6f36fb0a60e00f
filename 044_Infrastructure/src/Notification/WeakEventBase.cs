/*
 * Shared base for the weak events: a subscriber count and a hook called for collected targets.
 */
using System.Diagnostics;
using System.Reflection;

namespace Infrastructure.Notification
{
    public abstract class WeakEventBase
    {
        public abstract int NumberOfSubscribers { get; }

        /// <summary>
        /// Calls to this vanish outside DEBUG builds.
        /// </summary>
        [Conditional("DEBUG")]
        protected static void LogLostMethodCall(MethodInfo methodLost)
        {
        }
    }
}
