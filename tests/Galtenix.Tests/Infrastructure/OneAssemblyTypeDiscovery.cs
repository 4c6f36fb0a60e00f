using System.Collections.Generic;
using System.Reflection;
using Infrastructure.Framework.Defaults;
using Infrastructure.Framework.Execution;
using Infrastructure.TypeDiscovery;
using Ninject;

namespace Galtenix.Tests.Infrastructure
{
    /// <summary>
    /// 044's type discovery over one assembly only: the types a test's kernel finds its handlers,
    /// rules and mappers among.
    /// </summary>
    internal static class OneAssemblyTypeDiscovery
    {
        public static ITypeDiscoverer Over(Assembly assembly)
        {
            var provider = new OneAssembly(assembly);
            return new TypeDiscoverer(new Assemblies(provider), new TypeFinder(), provider.ContractToImplementorsMap);
        }

        /// <summary>The container's default convention over one assembly, on a test's kernel, as Configure runs it.</summary>
        public static void BindByConvention(IKernel kernel, Assembly assembly) =>
            new DefaultConventions(global::Infrastructure.Framework.Ninject.ContainerFactory.Create(kernel), new OneAssembly(assembly)).Initialize();

        private sealed class OneAssembly : IAssemblyProvider
        {
            private readonly Assembly assembly;

            public OneAssembly(Assembly assembly) => this.assembly = assembly;

            public IEnumerable<Assembly> GetAll() => new[] { assembly };

            public ContractToImplementorsMap ContractToImplementorsMap { get; } = new ContractToImplementorsMap();
        }
    }
}
