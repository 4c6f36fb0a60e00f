using System.Linq;
using Infrastructure.Framework.Execution;
using Infrastructure.TypeDiscovery;

namespace Infrastructure.Framework.Defaults
{
    /// <summary>
    /// The container's default convention over the provided assemblies: an interface IX that
    /// nothing binds goes to the class X that implements it (the first one found), an open generic
    /// IX&lt;..&gt; to the generic class X&lt;..&gt; that implements it over its own type parameters;
    /// the container keeps one instance of a class marked [Singleton].
    /// </summary>
    public class DefaultConventions : IDefaultConventions
    {
        private readonly IContainer container;
        private readonly IAssemblyProvider assemblyProvider;

        public DefaultConventions(IContainer container, IAssemblyProvider assemblyProvider)
        {
            this.container = container;
            this.assemblyProvider = assemblyProvider;
        }

        public void Initialize()
        {
            var classes = assemblyProvider.GetAll().SelectMany(TypeDiscoverer.TypesOf)
                .Where(t => t.IsClass && !t.IsAbstract);
            foreach (var type in classes)
            {
                var services = type.GetInterfaces().Where(i => i.Name == "I" + type.Name)
                    .Select(i => !type.ContainsGenericParameters ? i
                        : type.IsGenericTypeDefinition && i.GetGenericArguments().SequenceEqual(type.GetGenericArguments()) ? i.GetGenericTypeDefinition() : null);
                foreach (var service in services.Where(i => i != null && !container.HasBindingFor(i)))
                {
                    container.Bind(service, type);
                }
            }
        }
    }
}
