/*
 * Defers actions until ArchiCAD next signals a context entry, using one shared queue behind a
 * private singleton that is exposed through two interfaces. Each queued action is wrapped in
 * DotNetDispatcher.ExecuteSafely, with its error message discarded. Creating an
 * ArchiCADContextSubscriber clears the queue, and its NotifyContextEntry drains it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Frontend.Infrastructure;
using Torvoza.Galtenix.ArchiCAD.Classes;
using Torvoza.Galtenix.View;
using Torvoza.Galtenix.ViewModel;

namespace Torvoza.Galtenix.ArchiCAD
{
    internal class ArchiCADContext : IArchiCADContextProxy, INotificationListener
    {
        private readonly Queue<Action> pendingActions = new Queue<Action>();

        private static readonly ArchiCADContext Instance = new ArchiCADContext();

        private ArchiCADContext()
        {
        }

        public static IArchiCADContextProxy Proxy => Instance;
        public static INotificationListener NotificationListener => Instance;

        void IArchiCADContextProxy.ExecuteOnNextContextEntry(Action action)
        {
            lock (pendingActions)
            {
                pendingActions.Enqueue(() => DotNetDispatcher.ExecuteSafely(action, out _));
            }
        }


        void INotificationListener.EnterContext()
        {
            // Actions run while the lock is held, so enqueuing from another thread waits until the
            // drain finishes. The same thread can re-enter the lock, and its new actions land
            // after the counted snapshot.
            lock (pendingActions)
            {
                // Every action queued before this context entry runs now; actions queued while
                // they run wait for later entries.
                for (var count = pendingActions.Count; count > 0 && pendingActions.Any(); count--)
                    pendingActions.Dequeue().Invoke();
            }
        }


        void INotificationListener.RemoveSubscribers()
        {
            lock (pendingActions)
            {
                pendingActions.Clear();
            }
        }
    }

    public class ArchiCADContextSubscriber : IArchiCADContextSubscriber
    {
        public ArchiCADContextSubscriber()
        {
            ArchiCADContext.NotificationListener.RemoveSubscribers();
        }

        public void NotifyContextEntry()
            => ArchiCADContext.NotificationListener.EnterContext();
    }
}
