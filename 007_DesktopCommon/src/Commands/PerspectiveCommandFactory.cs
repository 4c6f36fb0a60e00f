/*
 * Resolves commands from the Ninject kernel, passing the current perspective as an inherited
 * parameter named "module". The command, and dependencies resolved for it, can then receive the
 * perspective this factory was created with.
 */
using Infrastructure.Framework.Ninject;
using Ninject;
using Ninject.Parameters;
using Desktop.Common.Perspective;

namespace Desktop.Common.Commands
{
    public sealed class PerspectiveCommandFactory : CommandFactoryBase
    {
        private readonly IContainerNinject ninject;
        private readonly ModuleType currentPerspective;

        public PerspectiveCommandFactory(IContainerNinject ninject, ModuleType currentPerspective)
        {
            this.ninject = ninject;
            this.currentPerspective = currentPerspective;
        }

        protected override TCommand OnCreate<TCommand>()
        {
            return ninject.Kernel.Get<TCommand>(new Parameter("module", currentPerspective, true));
        }
    }
}
