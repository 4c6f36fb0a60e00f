/*
 * Sets up the desktop frontend's container bindings: requests for ICommandFor<> are built by
 * ICommandForProxies around a resolved instance, and a Castle proxy builder and generic invocation
 * handler are registered.
 */
using Castle.DynamicProxy;
using Frontend.WPF.Framework;
using Infrastructure.DI;
using Infrastructure.Framework.Commands;
using Infrastructure.Framework.Configuration;
using Infrastructure.Framework.Execution;
using Infrastructure.Framework.Reflection;

namespace Frontend.WPF.Framework.Configuration
{
	public class DesktopConfiguration : IFrontendTargetConfiguration, IConfigurationElement {
		public void Initialize(IContainer container) {
			container.Bind(typeof(ICommandFor<>), type => {
				var instance = container.Resolve(type);
				var manager = container.Resolve<ICommandForProxies>();
				// The dynamic cast makes overload resolution pick GetFor<T>(T) from the instance's
				// runtime type.
				return manager.GetFor((dynamic)instance);
			});

			var generator = new ProxyGenerator();
			Container.Instance.Bind(generator.ProxyBuilder);

			Container.Instance.Bind(typeof(ICanHandleInvocationsFor<,>), typeof(InvocationHandler<,>));
		}
	}
}
