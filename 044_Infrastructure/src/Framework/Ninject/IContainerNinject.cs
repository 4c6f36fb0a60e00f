/*
 * Exposes the Ninject IKernel behind a container.
 */
using Ninject;

namespace Infrastructure.Framework.Ninject
{
    public interface IContainerNinject
    {
        IKernel Kernel { get; }
    }
}
