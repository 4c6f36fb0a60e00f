/*
 * Static accessors that return the shared container from Infrastructure.DI.Container.BypassIoC,
 * typed as three different interfaces.
 */
using Infrastructure.DI;
using Infrastructure.Framework.Execution;
using Infrastructure.Framework.Ninject;

namespace Frontend.Infrastructure.DI
{
    public static class Container
    {
        public static IContainerGet Instance
        {
            get
            {
                return global::Infrastructure.DI.Container.BypassIoC();
            }
        }

        public static IContainerBinding InstanceWithBinding
        {
            get
            {
                // The "as" cast gives null when the container does not implement
                // IContainerBinding; the same holds for IContainerNinject below.
                return global::Infrastructure.DI.Container.BypassIoC() as IContainerBinding;
            }
        }

        public static IContainerNinject NinjectInstance
        {
            get
            {
                return global::Infrastructure.DI.Container.BypassIoC() as IContainerNinject;
            }
        }
    }
}
