/*
 * Declares marshalling an action at a Dispatcher priority, with Send as the default.
 */
using System;
using System.Windows.Threading;

namespace Frontend.WPF.Utils
{
    public interface IUiThreadMarshaller
    {
        void MarshallMethod(Action action, DispatcherPriority priority = DispatcherPriority.Send);
    }
}
