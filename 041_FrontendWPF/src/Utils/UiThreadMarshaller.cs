/*
 * Runs an action on the application's dispatcher thread. It runs directly when already on that
 * thread; otherwise it waits on Dispatcher.Invoke at the given priority.
 */
namespace Frontend.WPF.Utils
{
    using Frontend.Infrastructure;
    using global::Infrastructure.Framework.Execution;
    using System;
    using System.Windows.Threading;

    [SingletonAttribute]
    public class UiThreadMarshaller : IUiThreadMarshaller
    {
        private readonly Dispatcher applicationDispatcher;

        public UiThreadMarshaller()
        {
            // The dispatcher is read once, so the application object must exist when this is
            // constructed.
            this.applicationDispatcher = GaltenixClient.Current.Dispatcher;
        }

        public void MarshallMethod(Action action, DispatcherPriority priority = DispatcherPriority.Send)
        {
            if (!this.applicationDispatcher.CheckAccess())
            {
                // Invoke blocks the caller until the action finishes; Send is the highest
                // dispatcher priority.
                this.applicationDispatcher.Invoke(action, priority);
            }
            else
            {
                // Runs inline on the dispatcher thread, so the priority argument has no effect
                // there.
                action.Invoke();
            }
        }
    }
}
