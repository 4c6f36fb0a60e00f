/*
 * Registers default service bindings into the container binding given to Initialize.
 */
using Infrastructure.Framework.Execution;

namespace Infrastructure.Framework.Defaults
{
    public interface IDefaultBindings
    {
        void Initialize(IContainerBinding container);
    }
}
