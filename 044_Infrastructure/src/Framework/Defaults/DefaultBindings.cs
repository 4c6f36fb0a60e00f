using Infrastructure.Framework.Execution;
using Infrastructure.TypeDiscovery;

namespace Infrastructure.Framework.Defaults
{
    /// <summary>
    /// The bindings every program's container has: the assembly provider, the type discoverer
    /// and IInstancesOf&lt;&gt; over them; a container over a Ninject kernel as IContainerNinject.
    /// </summary>
    public class DefaultBindings : IDefaultBindings
    {
        private readonly IAssemblyProvider assemblyProvider;
        private readonly ITypeDiscoverer typeDiscoverer;

        public DefaultBindings(IAssemblyProvider assemblyProvider, ITypeDiscoverer typeDiscoverer)
        {
            this.assemblyProvider = assemblyProvider;
            this.typeDiscoverer = typeDiscoverer;
        }

        public void Initialize(IContainerBinding container)
        {
            container.Bind<IAssemblyProvider>(assemblyProvider);
            container.Bind<ITypeDiscoverer>(typeDiscoverer);
            container.Bind(typeof(IInstancesOf<>), typeof(InstancesOf<>));
            if (container is Ninject.IContainerNinject ninject)
                container.Bind(ninject);
        }
    }
}
