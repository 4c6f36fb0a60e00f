/*
 * Builds a fresh Ninject-backed container and binds test doubles for handling, validation and
 * security. It runs DesktopConfiguration.Initialize, then checks that ICommandFor<Save> wraps the
 * bound Save and passes it to the handler manager on Execute.
 */
using System.Collections.Generic;
using System.Linq;
using Frontend.WPF.Framework.Configuration;
using Galtenix.Tests.Infrastructure;
using Infrastructure.Framework.Commands;
using Infrastructure.Framework.Reflection;
using Infrastructure.Framework.Security;
using Ninject;
using Xunit;
using Container = Infrastructure.DI.Container;
using ContainerFactory = Infrastructure.Framework.Ninject.ContainerFactory;

namespace Galtenix.Tests.Frontend
{
    // The desktop target (configure.Frontend.Desktop() of the client and the Revit plug-in): once
    // initialised, a command asked for as ICommandFor<T> is the command from the container in its
    // proxy, and running the proxy hands the command to the handlers.
    [Collection(ConfigureCollection.Name)]
    public class DesktopConfigurationTests
    {
        public class Save : ICommand
        {
        }

        private class Handlers : ICommandHandlerManager
        {
            public readonly List<ICommand> Handled = new List<ICommand>();

            public void Handle(ICommand command) => Handled.Add(command);
        }

        private class NoValidation : ICommandValidators
        {
            public CommandValidationResult Validate(ICommand command) => new CommandValidationResult(Enumerable.Empty<string>());
        }

        private class Allowed : ICommandSecurityManager
        {
            public IEnumerable<string> Authorize(ICommand command) => Enumerable.Empty<string>();
        }

        [Fact]
        public void Commands_come_in_their_proxies_and_run_through_the_handlers()
        {
            var container = ContainerFactory.Create(new StandardKernel());
            // Container.Instance is static. The test installs its own container and restores the
            // previous one in finally, so other tests see the container they expect.
            var previous = Container.Instance;
            Container.InitContainer(container);
            try
            {
                var handlers = new Handlers();
                var save = new Save();
                // The doubles are bound before Initialize runs. With no validation messages and no
                // authorization refusals, the proxy reports that it can run.
                container.Bind<ICommandHandlerManager>(handlers);
                container.Bind<ICommandValidators>(new NoValidation());
                container.Bind<ICommandSecurityManager>(new Allowed());
                container.Bind<ICommandForProxies>(typeof(CommandForProxies));
                container.Bind<Save>(save);

                new DesktopConfiguration().Initialize(container);

                var command = container.Get<ICommandFor<Save>>();
                // The proxy exposes the very Save instance bound above, and Execute hands it
                // unchanged to Handle.
                Assert.Same(save, command.Instance);
                Assert.True(command.CanExecute(null));
                command.Execute(null);
                Assert.Equal(new ICommand[] { save }, handlers.Handled);
                // Initialize also resolves the invocation handler for Save with this handler
                // manager type to InvocationHandler.
                Assert.IsType<InvocationHandler<Save, Handlers>>(container.Get<ICanHandleInvocationsFor<Save, Handlers>>());
            }
            finally
            {
                Container.InitContainer(previous);
            }
        }
    }
}
