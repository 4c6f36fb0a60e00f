using System.Collections.Concurrent;
using Desktop.Common.MainViews;
using Frontend.Infrastructure.Notification;
using Ninject;
using Ninject.Activation;

namespace Desktop.Common.Perspective
{
    /// <summary>
    /// One messenger per perspective, so a message published in one perspective reaches only the
    /// subscribers of that perspective (the global messenger reaches all).
    /// </summary>
    public sealed class MessengerList
    {
        private readonly ConcurrentDictionary<ModuleType, IMessenger> map = new ConcurrentDictionary<ModuleType, IMessenger>();

        private MessengerList()
        {
        }

        public static MessengerList Instance { get; } = new MessengerList();

        public IMessenger GetOrAddForPerspective(ModuleType perspective)
        {
            return map.GetOrAdd(perspective, type => Messenger.Create($"Messenger for {type}"));
        }

        /// <summary>
        /// The messenger of the perspective the object being created belongs to.
        /// </summary>
        public IMessenger GetOrAddForCurrentPerspective(IContext context)
        {
            return GetOrAddForPerspective(context.Kernel.Get<IPerspectiveNinjectHelper>().GetPerspectiveFromContext(context));
        }

        /// <summary>
        /// The messenger of the perspective the user is in (none: that of Undefined).
        /// </summary>
        public IMessenger GetOrAddForCurrentPerspective()
        {
            var current = Frontend.Infrastructure.DI.Container.Instance.Get<IModuleManager>().CurrentModule as IPerspectiveModule;
            return GetOrAddForPerspective(current?.ModuleType ?? ModuleType.Undefined);
        }
    }
}
